using System;
using System.Diagnostics;
using System.Linq.Expressions;
using FentaVan.Extensions;

namespace FentaVan.Bindings.Nodes
{
    /// <summary>
    /// Binding node built from a <see cref="LambdaBindingDescriptor{TSource, TTarget}"/>. It
    /// listens to PropertyChanged of every object along the source path, and in OneWay, TwoWay and
    /// TargetToSource mode writes the converted source value into the target when the source or an
    /// object on its way changes. In TwoWay, OneWayToSource and TargetToSource mode, and in OneWay
    /// mode when the node is made two-way, a change of the target member is converted back and
    /// written into the source. Creating the node transfers nothing; call
    /// <see cref="ForceTargetUpdate"/> for the first transfer.
    /// </summary>
    public class LambdaBindingNode<TSource, TTarget> : IAdvancedBindingNode
    {
        private readonly LambdaBindingDescriptor<TSource, TTarget> m_descriptor;
        private readonly Func<TSource, TTarget> m_convertToTarget;
        private readonly MemberPath m_source;
        private readonly MemberPath m_target;
        private bool m_isTransferring;
        private bool m_isDisposed;

        /// <summary>
        /// Creates the node in OneWay mode and starts listening to both paths. The target lambda
        /// must end in a field or property.
        /// </summary>
        public LambdaBindingNode(LambdaBindingDescriptor<TSource, TTarget> descriptor)
        {
            m_descriptor = descriptor.ThrowIfNull("descriptor");
            m_convertToTarget = descriptor.ConvertToTarget ?? CreateCast<TSource, TTarget>();
            m_source = new MemberPath(descriptor.Source, OnSourceChanged);
            m_target = new MemberPath(descriptor.Target, OnTargetChanged);
            if (!m_target.IsMemberPath)
            {
                throw new ArgumentException(string.Format("The binding target '{0}' is not a field or property access.", descriptor.Target), "descriptor");
            }

            Mode = BindingMode.OneWay;
            m_source.Attach();
            m_target.Attach();
        }

        /// <summary>
        /// Gets or sets the transfer direction; a new mode applies to the next change.
        /// </summary>
        public BindingMode Mode { get; set; }

        /// <summary>
        /// True for a node made two-way (AddTwoWay), which writes its target's changes back in
        /// OneWay mode too.
        /// </summary>
        internal bool IsTwoWay { get; set; }

        /// <summary>
        /// Reads the source now and writes it to the target, whatever the mode. When the source
        /// cannot be read, the target receives the descriptor's default value if it asks for one.
        /// Does nothing after <see cref="Dispose"/>.
        /// </summary>
        public void ForceTargetUpdate()
        {
            if (!m_isDisposed)
            {
                UpdateTarget();
            }
        }

        /// <summary>
        /// Removes every listener; the node transfers nothing afterwards.
        /// </summary>
        public void Dispose()
        {
            if (!m_isDisposed)
            {
                m_isDisposed = true;
                m_source.Dispose();
                m_target.Dispose();
            }
        }

        private bool WritesTarget
        {
            get { return Mode == BindingMode.OneWay || Mode == BindingMode.TwoWay || Mode == BindingMode.TargetToSource; }
        }

        private bool WritesSource
        {
            get { return Mode == BindingMode.TwoWay || Mode == BindingMode.OneWayToSource || Mode == BindingMode.TargetToSource || (Mode == BindingMode.OneWay && IsTwoWay); }
        }

        private void OnSourceChanged(bool isLast)
        {
            if (m_isDisposed)
            {
                return;
            }

            if (!isLast)
            {
                m_source.Attach();
            }

            // Changes caused by this node's own transfer are not sent back.
            if (!m_isTransferring && WritesTarget)
            {
                UpdateTarget();
            }
        }

        private void OnTargetChanged(bool isLast)
        {
            if (m_isDisposed)
            {
                return;
            }

            // A re-pointed object on the target path is only followed; the next transfer writes
            // into the new object.
            if (!isLast)
            {
                m_target.Attach();
                return;
            }

            if (!m_isTransferring && WritesSource)
            {
                UpdateSource();
            }
        }

        private void UpdateTarget()
        {
            TTarget value;
            object sourceValue;
            if (m_source.TryRead(out sourceValue))
            {
                try
                {
                    value = m_convertToTarget(Cast<TSource>(sourceValue));
                }
                catch (Exception ex) when (!MemberPath.IsCritical(ex))
                {
                    Trace.TraceWarning("FentaVan binding: the value of '{0}' cannot be converted: {1}", m_descriptor.Source, ex.Message);
                    if (!m_descriptor.UseDefaultValue)
                    {
                        return;
                    }

                    value = m_descriptor.DefaultValue;
                }
            }
            else
            {
                if (!m_descriptor.UseDefaultValue)
                {
                    return;
                }

                value = m_descriptor.DefaultValue;
            }

            var wasTransferring = m_isTransferring;
            m_isTransferring = true;
            try
            {
                m_target.TryWrite(value);
            }
            finally
            {
                m_isTransferring = wasTransferring;
            }
        }

        private void UpdateSource()
        {
            var convertToSource = m_descriptor.ConvertToSource;
            if (convertToSource == null || !m_source.CanWrite)
            {
                return;
            }

            object targetValue;
            if (!m_target.TryRead(out targetValue))
            {
                return;
            }

            TSource value;
            try
            {
                value = convertToSource(Cast<TTarget>(targetValue));
            }
            catch (Exception ex) when (!MemberPath.IsCritical(ex))
            {
                // As with an input that fails validation, the source keeps its value.
                Trace.TraceWarning("FentaVan binding: the value of '{0}' cannot be converted back: {1}", m_descriptor.Target, ex.Message);
                return;
            }

            var wasTransferring = m_isTransferring;
            m_isTransferring = true;
            try
            {
                m_source.TryWrite(value);
            }
            finally
            {
                m_isTransferring = wasTransferring;
            }
        }

        private static T Cast<T>(object value)
        {
            return value == null ? default(T) : (T)value;
        }

        /// <summary>
        /// Conversion used when the descriptor has no converter: a reference or boxing cast, or
        /// the language conversion between the two types (e.g. int to double).
        /// </summary>
        private static Func<TIn, TOut> CreateCast<TIn, TOut>()
        {
            if (typeof(TOut).IsAssignableFrom(typeof(TIn)))
            {
                return value => (TOut)(object)value;
            }

            try
            {
                var parameter = Expression.Parameter(typeof(TIn), "value");
                return Expression.Lambda<Func<TIn, TOut>>(Expression.Convert(parameter, typeof(TOut)), parameter).Compile();
            }
            catch (InvalidOperationException)
            {
                return value => (TOut)(object)value;
            }
        }
    }
}
