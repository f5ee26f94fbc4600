namespace FentaVan.Bindings
{
    /// <summary>
    /// Binding node whose mode can be changed; a new mode applies to the next change.
    /// </summary>
    public interface IAdvancedBindingNode : IBindingNode
    {
        /// <summary>
        /// Gets or sets the transfer direction.
        /// </summary>
        new BindingMode Mode { get; set; }
    }
}
