namespace FentaVan.Windows.ViewModels
{
    /// <summary>
    /// View model of a control that shows one piece of content (a check box, a radio button, a
    /// drop-down item, a labelled input).
    /// </summary>
    public interface IContentViewModel
    {
        /// <summary>
        /// Gets the content.
        /// </summary>
        object Content { get; }
    }

    /// <summary>
    /// <see cref="IContentViewModel"/> whose content has a known type.
    /// </summary>
    public interface IContentViewModel<T> : IContentViewModel
    {
        /// <summary>
        /// Gets the content.
        /// </summary>
        new T Content { get; }
    }
}
