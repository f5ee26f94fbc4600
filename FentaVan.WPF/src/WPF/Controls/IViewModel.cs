using System.ComponentModel;

namespace FentaVan.WPF.Controls
{
    /// <summary>
    /// A view model: an object a WPF view binds to, which reports its changes.
    /// </summary>
    public interface IViewModel : INotifyPropertyChanged
    {
    }
}
