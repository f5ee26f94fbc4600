using System;
using System.Linq.Expressions;

namespace FentaVan.Bindings
{
    /// <summary>
    /// Describes a binding between two member paths given as lambdas, for example
    /// <c>() =&gt; viewController.Model</c> and <c>() =&gt; this.Model</c>, with the converters
    /// for both directions.
    /// </summary>
    public class LambdaBindingDescriptor<TSource, TTarget>
    {
        /// <summary>
        /// Creates a descriptor.
        /// </summary>
        /// <param name="source">Member path that is read (and written back by two-way bindings).</param>
        /// <param name="target">Member path that is written; its last step must be a field or property.</param>
        /// <param name="useDefaultValue">True to write <paramref name="defaultValue"/> into the target
        /// when the source cannot be read; false to leave the target unchanged then.</param>
        /// <param name="defaultValue">Value for the target when the source cannot be read.</param>
        /// <param name="convertToTarget">Source to target conversion; null casts the value.</param>
        /// <param name="convertToSource">Target to source conversion; null means the binding never
        /// writes back.</param>
        public LambdaBindingDescriptor(Expression<Func<TSource>> source,
                                       Expression<Func<TTarget>> target,
                                       bool useDefaultValue,
                                       TTarget defaultValue,
                                       Func<TSource, TTarget> convertToTarget,
                                       Func<TTarget, TSource> convertToSource)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            Source = source;
            Target = target;
            UseDefaultValue = useDefaultValue;
            DefaultValue = defaultValue;
            ConvertToTarget = convertToTarget;
            ConvertToSource = convertToSource;
        }

        /// <summary>Source member path.</summary>
        internal Expression<Func<TSource>> Source { get; private set; }

        /// <summary>Target member path.</summary>
        internal Expression<Func<TTarget>> Target { get; private set; }

        /// <summary>Whether an unreadable source writes <see cref="DefaultValue"/> into the target.</summary>
        internal bool UseDefaultValue { get; private set; }

        /// <summary>Value for the target when the source cannot be read.</summary>
        internal TTarget DefaultValue { get; private set; }

        /// <summary>Source to target conversion, or null.</summary>
        internal Func<TSource, TTarget> ConvertToTarget { get; private set; }

        /// <summary>Target to source conversion, or null when the binding cannot write back.</summary>
        internal Func<TTarget, TSource> ConvertToSource { get; private set; }
    }
}
