using System.ComponentModel;

namespace SellaVia.Common
{
    /// <summary>
    /// Observer of the current model of a view controller.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// Called when the current model or one of its properties changed. The signature matches
        /// <see cref="PropertyChangedEventHandler"/>, so it can be subscribed directly.
        /// </summary>
        void ModelPropertyChanged(object sender, PropertyChangedEventArgs e);
    }
}
