using System.ComponentModel;

namespace FentaVan.Windows.ViewModels
{
    /// <summary>
    /// View model of a control that can be hidden and disabled. Implementations raise
    /// PropertyChanged for "IsVisible" and "IsEnabled".
    /// </summary>
    public interface IControlViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets whether the control is shown.
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets whether the control accepts input.
        /// </summary>
        bool IsEnabled { get; set; }
    }
}
