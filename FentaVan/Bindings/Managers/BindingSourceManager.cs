using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using FentaVan.Bindings.Storage;
using FentaVan.Extensions;

namespace FentaVan.Bindings.Managers
{
    /// <summary>
    /// Owns bindings whose source lambdas start at an exchangeable <see cref="Source"/> object,
    /// for example <c>p =&gt; p.Reinforcement.InputMode</c>. Each binding watches "Source" like
    /// any other step of its path, so a derived class that raises PropertyChanged for "Source"
    /// after assigning it re-points every binding to the new object.
    /// </summary>
    public abstract class BindingSourceManager<T> : INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// Event args for a change of <see cref="Source"/>, before the change.
        /// </summary>
        protected static readonly PropertyChangingEventArgs m_sourceChangingArgs = new PropertyChangingEventArgs("Source");

        /// <summary>
        /// Event args for a change of <see cref="Source"/>, after the change.
        /// </summary>
        protected static readonly PropertyChangedEventArgs m_sourceChangedArgs = EventExtensions.CreatePropertyChangedArgs<BindingSourceManager<T>>(o => o.Source);

        private readonly BindingCollection m_bindings = new BindingCollection();
        private readonly BindingsView m_bindingsView;

        /// <summary>
        /// Creates a manager without bindings.
        /// </summary>
        protected BindingSourceManager()
        {
            m_bindingsView = new BindingsView(m_bindings);
        }

        /// <summary>
        /// Raised after a property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised before a property changes.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// The object all source lambdas start at; may be null, in which case the bindings cannot
        /// read their source.
        /// </summary>
        public abstract T Source { get; set; }

        /// <summary>
        /// The nodes created by AddOneWay and AddTwoWay, in creation order.
        /// </summary>
        public IEnumerable<IBindingNode> Bindings
        {
            get { return m_bindingsView; }
        }

        /// <summary>
        /// Binds the target to a path below <see cref="Source"/> through <paramref name="convert"/>.
        /// <paramref name="defaultValue"/> is written when the path cannot be read.
        /// </summary>
        public IAdvancedBindingNode AddOneWay<TSource, TTarget>(Expression<Func<T, TSource>> source, Expression<Func<TTarget>> target, Func<TSource, TTarget> convert, TTarget defaultValue = default(TTarget))
        {
            return m_bindings.AddOneWay(FromSource(source), target, convert, defaultValue);
        }

        /// <summary>
        /// Binds a path below <see cref="Source"/> and the target both ways through the two
        /// converters. <paramref name="defaultValue"/> is written into the target when the path
        /// cannot be read.
        /// </summary>
        public IAdvancedBindingNode AddTwoWay<TSource, TTarget>(Expression<Func<T, TSource>> source, Expression<Func<TTarget>> target, Func<TSource, TTarget> convertToTarget, Func<TTarget, TSource> convertToSource, TTarget defaultValue = default(TTarget))
        {
            return m_bindings.AddTwoWay(FromSource(source), target, convertToTarget, convertToSource, defaultValue);
        }

        /// <summary>
        /// Raises <see cref="PropertyChanging"/> with this manager as sender.
        /// </summary>
        protected void firePropertyChangingEvent(PropertyChangingEventArgs args)
        {
            var handler = PropertyChanging;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> with this manager as sender.
        /// </summary>
        protected void firePropertyChangedEvent(PropertyChangedEventArgs args)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Turns <c>p =&gt; p.A.B</c> into <c>() =&gt; this.Source.A.B</c>.
        /// </summary>
        private Expression<Func<TSource>> FromSource<TSource>(Expression<Func<T, TSource>> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            var sourceProperty = typeof(BindingSourceManager<T>).GetProperty("Source");
            var root = Expression.Property(Expression.Constant(this, typeof(BindingSourceManager<T>)), sourceProperty);
            var body = new ParameterReplacer(source.Parameters[0], root).Visit(source.Body);
            return Expression.Lambda<Func<TSource>>(body);
        }

        /// <summary>
        /// Replaces one parameter of a lambda body with another expression.
        /// </summary>
        private sealed class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression m_parameter;
            private readonly Expression m_replacement;

            public ParameterReplacer(ParameterExpression parameter, Expression replacement)
            {
                m_parameter = parameter;
                m_replacement = replacement;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                return node == m_parameter ? m_replacement : base.VisitParameter(node);
            }
        }

        /// <summary>
        /// Read-only view of the binding collection, so callers cannot cast it back and add or
        /// remove nodes.
        /// </summary>
        private sealed class BindingsView : IEnumerable<IBindingNode>
        {
            private readonly BindingCollection m_inner;

            public BindingsView(BindingCollection inner)
            {
                m_inner = inner;
            }

            public IEnumerator<IBindingNode> GetEnumerator()
            {
                return m_inner.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
