/*
 * Declares a tab control view model contract that exposes its tab items as an observable
 * collection, alongside a separate ICollectionView for binding the control's view of them.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
    public interface ITabControlViewModel : IControlViewModel
    {
        #region Items

        /// <summary>
        /// Gets the items.
        /// </summary>
        ObservableCollection<ITabItemViewModel> Items { get; }
        
        #endregion

        #region View

        /// <summary>
        /// Gets the view.
        /// </summary>
        ICollectionView View { get; }

        #endregion
    }
}
