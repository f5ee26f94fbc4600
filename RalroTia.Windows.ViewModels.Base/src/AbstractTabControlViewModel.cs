/*
 * Tab control view model whose View shows only those entries of Items that report IsVisible as
 * true. The constructor listens weakly to Items. Each added item gets a weak handler for its
 * IsVisible changes, and each removed item loses it. Any such change refreshes the view so the
 * filter runs again. Weak managers keep the items from holding this view model alive.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
    public abstract class AbstractTabControlViewModel : AbstractControlViewModel, ITabControlViewModel
    {
        private const string ItemVisibilityPropertyName = "IsVisible";

        public ObservableCollection<ITabItemViewModel> Items { get; } = new ObservableCollection<ITabItemViewModel>();

        public AbstractTabControlViewModel()
        {
            System.Collections.Specialized.CollectionChangedEventManager.AddHandler(Items, OnItemsChanged);

            m_collectionViewSource = new CollectionViewSource {Source = Items};
            // The filter needs every item to also implement IControlViewModel, and the cast throws
            // otherwise.
            View.Filter = item => ((IControlViewModel) (ITabItemViewModel) item).IsVisible;
        }

        public ICollectionView View => m_collectionViewSource.View;

        protected virtual void OnItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            if (args.NewItems != null)
            {
                foreach (var item in args.NewItems.Cast<ITabItemViewModel>())
                {
                    // The handler listens only to IsVisible, so other property changes on an item
                    // don't refresh the view.
                    PropertyChangedEventManager.AddHandler(item, OnItemVisibilityChanged, ItemVisibilityPropertyName);
                }
            }

            if (args.OldItems != null)
            {
                foreach (var item in args.OldItems.Cast<ITabItemViewModel>())
                {
                    PropertyChangedEventManager.RemoveHandler(item, OnItemVisibilityChanged, ItemVisibilityPropertyName);
                }
            }
        }

        protected virtual void OnItemVisibilityChanged(object sender, PropertyChangedEventArgs args)
        {
            m_collectionViewSource.View.Refresh();
        }

        private readonly CollectionViewSource m_collectionViewSource;
    }
}
