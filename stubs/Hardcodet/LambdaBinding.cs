// Stand-in for hardcodet.net Lambda Dependencies (Hardcodet.Util.Dependencies, third party that can't
// be had), written from RalroTia's callers (RalroTia.Validation): only LambdaBinding.BindOneWay.
using System;
using System.Linq.Expressions;
using FentaVan.Bindings;
using FentaVan.Bindings.Storage;

namespace Hardcodet.Util.Dependencies
{
    /// <summary>
    /// A binding between the members at the end of two lambdas: each change along the source's
    /// member chain (through INotifyPropertyChanged) writes the source value into the target
    /// member. Nothing is written when the binding is created. It lives until it is disposed.
    /// </summary>
    public abstract class LambdaBinding : IDisposable
    {
        /// <summary>
        /// Binds the target member to the source member one way; a broken source chain writes
        /// default(T).
        /// </summary>
        public static LambdaBinding BindOneWay<T>(Expression<Func<T>> source, Expression<Func<T>> target)
        {
            return new NodeBinding(new BindingCollection().AddOneWay(source, target));
        }

        /// <summary>
        /// Detaches the binding from source and target.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// The binding as the FentaVan binding node that carries it.
        /// </summary>
        private sealed class NodeBinding : LambdaBinding
        {
            private readonly IBindingNode m_node;

            public NodeBinding(IBindingNode node)
            {
                m_node = node;
            }

            public override void Dispose()
            {
                m_node.Dispose();
            }
        }
    }
}
