using System;

namespace FentaVan.Converter
{
    /// <summary>
    /// A pair of conversions between a model value and its presented form, for example metres
    /// and millimetres.
    /// </summary>
    public sealed class TwoWayConverter<TSource, TTarget>
    {
        private readonly Func<TSource, TTarget> m_convertToTarget;
        private readonly Func<TTarget, TSource> m_convertToSource;

        /// <summary>
        /// Creates the converter; <paramref name="convertToSource"/> may be null for a one-way
        /// conversion.
        /// </summary>
        public TwoWayConverter(Func<TSource, TTarget> convertToTarget, Func<TTarget, TSource> convertToSource)
        {
            if (convertToTarget == null)
            {
                throw new ArgumentNullException("convertToTarget");
            }

            m_convertToTarget = convertToTarget;
            m_convertToSource = convertToSource;
        }

        /// <summary>
        /// True when the converter can convert back.
        /// </summary>
        public bool CanConvertToSource
        {
            get { return m_convertToSource != null; }
        }

        /// <summary>
        /// Converts a source value to the target form.
        /// </summary>
        public TTarget ConvertToTarget(TSource value)
        {
            return m_convertToTarget(value);
        }

        /// <summary>
        /// Converts a target value back; throws <see cref="InvalidOperationException"/> for a
        /// one-way converter.
        /// </summary>
        public TSource ConvertToSource(TTarget value)
        {
            if (m_convertToSource == null)
            {
                throw new InvalidOperationException("This converter cannot convert back.");
            }

            return m_convertToSource(value);
        }
    }
}
