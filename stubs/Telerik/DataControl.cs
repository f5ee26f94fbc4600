// Stand-in for Telerik UI for WPF (third party that can't be had): DataControl, the base of the
// data-bound controls, and its SelectionChangeEventArgs, which RalroTia.Windows's MultiSelectionBehavior uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A routed event's arguments as Telerik's events carry them.
    /// </summary>
    public class RadRoutedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>
    /// The items that left and joined a selection.
    /// </summary>
    public class SelectionChangeEventArgs : RadRoutedEventArgs
    {
        public SelectionChangeEventArgs(IList<object> removedItems, IList<object> addedItems)
        {
            RemovedItems = new ReadOnlyCollection<object>(removedItems);
            AddedItems = new ReadOnlyCollection<object>(addedItems);
        }

        public ReadOnlyCollection<object> AddedItems { get; }

        public ReadOnlyCollection<object> RemovedItems { get; }
    }

    /// <summary>
    /// An ItemsControl with a selection of several items: every change of SelectedItems raises
    /// SelectionChanged with the items removed and added.
    /// </summary>
    public class DataControl : ItemsControl
    {
        private readonly ObservableCollection<object> m_selectedItems = new ObservableCollection<object>();

        public DataControl()
        {
            m_selectedItems.CollectionChanged += OnSelectedItemsChanged;
        }

        public event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        public ObservableCollection<object> SelectedItems => m_selectedItems;

        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset carries no old items; the selection is then reported as emptied.
            var removed = e.OldItems?.Cast<object>().ToList() ?? new List<object>();
            var added = e.NewItems?.Cast<object>().ToList() ?? new List<object>();
            SelectionChanged?.Invoke(this, new SelectionChangeEventArgs(removed, added));
        }
    }
}
