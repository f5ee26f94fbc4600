using System.ComponentModel;

namespace FentaVan.Windows.ViewModels.ElementViewModels
{
    /// <summary>
    /// View model that presents one model element.
    /// </summary>
    public interface IElementViewModel<out TElement> : INotifyPropertyChanged
    {
        /// <summary>
        /// The presented element.
        /// </summary>
        TElement Element { get; }
    }
}
