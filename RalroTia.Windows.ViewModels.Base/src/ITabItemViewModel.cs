using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
    /// <summary>
    /// This is the contract for a tab item view model
    /// </summary>
    public interface ITabItemViewModel : IControlViewModel
    {
        #region Header

        /// <summary>
        /// Gets the header.
        /// </summary>
        string Header { get; }

        #endregion
    }
}
