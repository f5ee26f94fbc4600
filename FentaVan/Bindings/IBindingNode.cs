using System;

namespace FentaVan.Bindings
{
    /// <summary>
    /// One binding between a source member path and a target member path. Disposing the node
    /// detaches all of its listeners.
    /// </summary>
    public interface IBindingNode : IDisposable
    {
        /// <summary>
        /// Current transfer direction.
        /// </summary>
        BindingMode Mode { get; }

        /// <summary>
        /// Reads the source now and writes it to the target, whatever the mode.
        /// </summary>
        void ForceTargetUpdate();
    }
}
