using System.ComponentModel;

namespace SellaVia.Common
{
    /// <summary>
    /// Model shown by the view controller; it reports its own property changes.
    /// </summary>
    public interface IModel : INotifyPropertyChanged
    {
    }
}
