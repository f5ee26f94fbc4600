/*
 * Combo box view model over a sequence of T. Setting Items wraps each value in a
 * ComboBoxItemViewModel<T> with its text and foreground. It then builds a new collection view that
 * keeps the current selection where it still appears. A sequence that raises collection changes is
 * listened to weakly and rebuilds the view on each change. Selection flows both ways: moving the
 * view's current item sets SelectedItem, and setting SelectedItem moves the view to the wrapper
 * with equal content.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;
using FentaVan.Extensions;
using FentaVan.WPF.Controls;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
    public class ComboBoxViewModel<T> : AbstractComboBoxViewModel, IWeakEventListener, IControlViewModel
    {
        private bool m_isAutoSelectFirstOnInvalid;

        public ComboBoxViewModel()
        {
        }

        public ComboBoxViewModel(Func<T, string> itemTextProvider)
        {
            // This constructor requires the text provider. Without one, labels fall back to
            // string.Format of each value.
            m_itemTextProvider = GuardExtensions.ThrowIfNull(() => itemTextProvider);
        }
        
        public bool IsVisible
        {
            get { return m_isVisible; }
            set
            {
                if (!object.Equals(m_isVisible, value))
                {
                    m_isVisible = value;
                    firePropertyChangedEvent(m_isVisibleArgs);
                }
            }
        }

        public IEnumerable<T> Items
        {
            get
            {
                return m_items;
            }
            set
            {
                if (m_items != value)
                {
                    // Only collections that raise change events get a listener. The old listener
                    // is detached first, so a replaced collection no longer rebuilds this view.
                    if (m_items != null && typeof(INotifyCollectionChanged).IsAssignableFrom(m_items.GetType()))
                    {
                        System.Collections.Specialized.CollectionChangedEventManager.RemoveListener((INotifyCollectionChanged) m_items, this);
                    }
                    
                    m_items = value;
                    
                    if (m_items != null && typeof(INotifyCollectionChanged).IsAssignableFrom(m_items.GetType()))
                    {
                        System.Collections.Specialized.CollectionChangedEventManager.AddListener((INotifyCollectionChanged) m_items, this);
                    }
                    
                    
                    // The view is rebuilt before Items is announced, so listeners reacting to the
                    // notification already see the new view.
                    createView();
                    firePropertyChangedEvent(m_itemsArgs);
                }
            }
        }

        

        public T SelectedItem
        {
            get
            {
                return m_selectedItem;
            }
            set
            {
                // This compares references. For a value type T both sides are boxed into new
                // objects, so every assignment counts as a change and runs OnSelectedItemChanged.
                if ((object) m_selectedItem != (object) value)
                {
                    m_selectedItem = value;

                    OnSelectedItemChanged();
                }
            }
        }

        public bool IsAutoSelectFirstOnInvalid
        {
            get { return m_isAutoSelectFirstOnInvalid; }
            set
            {
                if (!object.Equals(m_isAutoSelectFirstOnInvalid, value))
                {
                    m_isAutoSelectFirstOnInvalid = value;
                    firePropertyChangedEvent(m_isAutoSelectFirstOnInvalidArgs);
                }
            }
        }

        /// <summary>
        /// Dispatches weak events by manager type. Returning false tells the manager the event was
        /// not handled.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (typeof (CurrentChangedEventManager).IsAssignableFrom(managerType))
            {
                OnViewCurrentChanged(sender, e);

                return true;
            }
            
            if (typeof (CollectionChangedEventManager).IsAssignableFrom(managerType))
            {
                OnItemsChanged((IEnumerable<T>) sender, (NotifyCollectionChangedEventArgs) e);

                return true;
            }

            return false;
        }

        protected override void OnViewCurrentChanged(object sender, EventArgs args)
        {
            var currentItem = (AbstractComboBoxItemViewModel) View.CurrentItem;
            
            // When there is no current item, for example in an empty view, SelectedItem becomes
            // default(T).
            SelectedItem = currentItem != null ? (T) currentItem.Content : default(T);
        }
        
        protected virtual void OnItemsChanged(IEnumerable<T> sender, NotifyCollectionChangedEventArgs args)
        {
            createView();
        }

        protected void createView()
        {
            // A null Items gives an empty view. ToList copies the values, so later changes to the
            // source reach the view only through a rebuild.
            var items = (m_items ?? Enumerable.Empty<T>()).ToList().ConvertAll(createComboBoxItem);

            View = CreateNewView(items, SelectedItem);
        }
        
        protected virtual ICollectionView CreateNewView(IEnumerable<AbstractComboBoxItemViewModel> items, T current)
        {
            var newView = CollectionViewSource.GetDefaultView(items);

            // Matches by object.Equals on content, so an equal value in a new sequence keeps the
            // selection. With no match, the view is returned as created.
            var currentItems = items.Where(item => object.Equals(item.Content, current));
            if (currentItems.Count() > 0)
            {
                newView.MoveCurrentTo(currentItems.First());
            }

            return newView;
        }

        protected virtual void OnSelectedItemChanged()
        {
            if (View != null)
            {
                var items = View.OfType<AbstractComboBoxItemViewModel>().Where(item => object.Equals(item.Content, SelectedItem));
                if (items.Count() > 0)
                {
                    View.MoveCurrentTo(items.First());
                }
                else if (IsAutoSelectFirstOnInvalid)
                {
                    // On an empty view there is no current item, so the selection is kept as is.
                    View.MoveCurrentToFirst();
                    // Example: with items 1, 2 and 3 and SelectedItem set to 7, no wrapper
                    // matches, so the view moves to 1. Assigning 1 re-enters this method, which
                    // finds that wrapper and notifies. The outer call then notifies a second time.
                    var firstItem = (ComboBoxItemViewModel<T>) View.CurrentItem;
                    if (firstItem != null)
                    {
                        SelectedItem= firstItem.Content;
                    }
                }
            }

            firePropertyChangedEvent(m_selectedItemArgs);
        }

        

        protected virtual ComboBoxItemViewModel<T> createComboBoxItem(T content)
        {
            // Text and foreground are fixed when the wrapper is built. Later changes show only
            // after a rebuild, or through RefreshLanguage, which redoes the text alone.
            return new ComboBoxItemViewModel<T> {Content = content, Text = getString(content), Foreground = getForeground(content)};
        }

        protected virtual string getString(T item)
        {
            if (m_itemTextProvider == null)
            {
                // A null item formats as an empty string.
                return string.Format("{0}", item);   
            }

            return m_itemTextProvider(item);
        }

        protected virtual string getForeground(T item)
        {
            // Every item gets the same colour name unless a subclass overrides this.
            return "Black";
        }

        public void RefreshLanguage()
        {
            // Each entry in the view must be a ComboBoxItemViewModel<T>, which createComboBoxItem
            // provides for views built by createView.
            foreach (ComboBoxItemViewModel<T> vm in View)
            {
                vm.Text = getString(vm.Content);
            }
        }

        private static readonly PropertyChangedEventArgs m_isVisibleArgs = EventExtensions.CreatePropertyChangedArgs<IControlViewModel>(o => o.IsVisible);
        private static readonly PropertyChangedEventArgs m_itemsArgs = new PropertyChangedEventArgs("Items");
        private static readonly PropertyChangedEventArgs m_selectedItemArgs = new PropertyChangedEventArgs("SelectedItem");
        private static readonly PropertyChangedEventArgs m_isAutoSelectFirstOnInvalidArgs = new PropertyChangedEventArgs("IsAutoSelectFirstOnInvalid");

        private IEnumerable<T> m_items;
        private T m_selectedItem;

        private readonly Func<T, string> m_itemTextProvider;

        /// <summary>
        /// Starts true, so a new combo box is visible until it is hidden.
        /// </summary>
        private bool m_isVisible = true;

        /// <summary>
        /// Forwards the interface's IsEnabled to the inherited property, so both names share one
        /// value.
        /// </summary>
        bool IControlViewModel.IsEnabled
        {
            get { return base.IsEnabled;}
            set {base.IsEnabled = value;}
        }
    }
}
