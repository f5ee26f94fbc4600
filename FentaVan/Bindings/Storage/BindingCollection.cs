using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using FentaVan.Bindings.Nodes;

namespace FentaVan.Bindings.Storage
{
    /// <summary>
    /// Creates and keeps the binding nodes of one owner. Adding a binding transfers nothing; call
    /// ForceTargetUpdate on the returned node for the first transfer.
    /// </summary>
    public class BindingCollection : IEnumerable<IBindingNode>
    {
        private readonly List<IBindingNode> m_nodes = new List<IBindingNode>();
        private BindingMode? m_newBindingMode;

        /// <summary>
        /// Mode of every node created after it is set, by AddOneWay and AddTwoWay alike. Until it
        /// is set, AddOneWay creates OneWay nodes and AddTwoWay creates TwoWay nodes; the getter
        /// then returns OneWay.
        /// </summary>
        public BindingMode NewBindingMode
        {
            get { return m_newBindingMode ?? BindingMode.OneWay; }
            set { m_newBindingMode = value; }
        }

        /// <summary>
        /// Binds the target to the source without conversion. <paramref name="defaultValue"/> is
        /// written when the source cannot be read. If the node is switched to a mode that writes
        /// back, the target value is written to the source unchanged.
        /// </summary>
        public IAdvancedBindingNode AddOneWay<T>(Expression<Func<T>> source, Expression<Func<T>> target, T defaultValue = default(T))
        {
            return Add(source, target, value => value, value => value, defaultValue, BindingMode.OneWay);
        }

        /// <summary>
        /// Binds the target to the source through <paramref name="convert"/>.
        /// <paramref name="defaultValue"/> is written when the source cannot be read or converted.
        /// The node can never write back.
        /// </summary>
        public IAdvancedBindingNode AddOneWay<TSource, TTarget>(Expression<Func<TSource>> source, Expression<Func<TTarget>> target, Func<TSource, TTarget> convert, TTarget defaultValue = default(TTarget))
        {
            if (convert == null)
            {
                throw new ArgumentNullException("convert");
            }

            return Add(source, target, convert, null, defaultValue, BindingMode.OneWay);
        }

        /// <summary>
        /// Binds source and target both ways without conversion. <paramref name="defaultValue"/> is
        /// written into the target when the source cannot be read.
        /// </summary>
        public IAdvancedBindingNode AddTwoWay<T>(Expression<Func<T>> source, Expression<Func<T>> target, T defaultValue = default(T))
        {
            return Add(source, target, value => value, value => value, defaultValue, BindingMode.TwoWay);
        }

        /// <summary>
        /// Binds source and target both ways through the two converters.
        /// <paramref name="defaultValue"/> (of the target type) is written into the target when the
        /// source cannot be read or converted.
        /// </summary>
        public IAdvancedBindingNode AddTwoWay<TSource, TTarget>(Expression<Func<TSource>> source, Expression<Func<TTarget>> target, Func<TSource, TTarget> convertToTarget, Func<TTarget, TSource> convertToSource, TTarget defaultValue = default(TTarget))
        {
            if (convertToTarget == null)
            {
                throw new ArgumentNullException("convertToTarget");
            }

            if (convertToSource == null)
            {
                throw new ArgumentNullException("convertToSource");
            }

            return Add(source, target, convertToTarget, convertToSource, defaultValue, BindingMode.TwoWay);
        }

        /// <summary>
        /// Removes the node from the collection without disposing it. Returns false when the node
        /// was not held.
        /// </summary>
        public bool Remove(IBindingNode node)
        {
            return m_nodes.Remove(node);
        }

        /// <summary>
        /// Disposes every node and empties the collection, so that none of the removed bindings
        /// transfers anything afterwards. Nodes already disposed by the caller are not affected.
        /// </summary>
        public void Clear()
        {
            var nodes = m_nodes.ToArray();
            m_nodes.Clear();
            foreach (var node in nodes)
            {
                node.Dispose();
            }
        }

        /// <summary>
        /// Enumerates the nodes in the order they were added.
        /// </summary>
        public IEnumerator<IBindingNode> GetEnumerator()
        {
            return m_nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IAdvancedBindingNode Add<TSource, TTarget>(Expression<Func<TSource>> source,
                                                           Expression<Func<TTarget>> target,
                                                           Func<TSource, TTarget> convertToTarget,
                                                           Func<TTarget, TSource> convertToSource,
                                                           TTarget defaultValue,
                                                           BindingMode mode)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            var descriptor = new LambdaBindingDescriptor<TSource, TTarget>(source, target, true, defaultValue, convertToTarget, convertToSource);
            var node = new LambdaBindingNode<TSource, TTarget>(descriptor)
            {
                Mode = m_newBindingMode ?? mode,
                IsTwoWay = mode == BindingMode.TwoWay
            };
            m_nodes.Add(node);
            return node;
        }
    }
}
