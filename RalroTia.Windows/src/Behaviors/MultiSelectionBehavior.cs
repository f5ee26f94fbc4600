/*
 * Keeps a bindable ObservableCollection, SelectedItems, in step with the SelectedItems of a
 * Telerik DataControl in both directions. Changes made in the control arrive through
 * SelectionChanged and are copied into the bindable collection. Changes made to the bindable
 * collection arrive through its CollectionChanged event and are copied into the control;
 * PropertyChangedCallback subscribes that event whenever the property receives a new collection.
 * Both directions add only missing items and remove only present ones, and a flag stops
 * SelectionChanged from re-entering while it is writing.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace RalroTia.Windows.Behaviors
{
    public class MultiSelectionBehavior : Behavior<DataControl>
    {
        /// <summary>
        /// The default value is a single collection created at registration and shared by every
        /// instance that never sets the property. PropertyChangedCallback does not run for a
        /// default value, so that shared collection is never subscribed.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(ObservableCollection<object>), typeof(MultiSelectionBehavior),
                new PropertyMetadata(new ObservableCollection<object>(), PropertyChangedCallback));

        public ObservableCollection<object> SelectedItems
        {
            get
            {
                return (ObservableCollection<object>)GetValue(SelectedItemsProperty);
            }
            set
            {
                SetValue(SelectedItemsProperty, value);
            }
        }

        /// <summary>
        /// Read only in OnAttached: when it is true, SelectedItems is replaced there with a new
        /// empty collection, whose assignment subscribes it through the callback. Setting it after
        /// attaching has no effect.
        /// </summary>
        public bool OverrideSelectedItems
        {
            get; set;
        }

        private bool m_selectionChangedInProgress = false;

        private static void PropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // The handler is bound to this behavior, so a new delegate compares equal to the one
            // added earlier, and -= removes it.
            NotifyCollectionChangedEventHandler handler = new NotifyCollectionChangedEventHandler((sender as MultiSelectionBehavior).OnSelectedItemsCollectionChanged);

            // The old collection is unsubscribed so that edits to a replaced collection no longer
            // reach the control.
            if (args.OldValue != null && typeof(ObservableCollection<object>).IsAssignableFrom(args.OldValue.GetType()))
            {
                (args.OldValue as ObservableCollection<object>).CollectionChanged -= handler;
            }
            if (args.NewValue != null && typeof(ObservableCollection<object>).IsAssignableFrom(args.NewValue.GetType()))
            {
                (args.NewValue as ObservableCollection<object>).CollectionChanged += handler;
            }
        }

        /// <summary>
        /// Changes made while no control is attached are ignored.
        /// </summary>
        private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AssociatedObject != null)
                SelectedItemsChanged(this, e);
        }

        /// <summary>
        /// Applies the collection change to the control's selection, removing OldItems first and
        /// then adding NewItems. Each step is guarded by Contains, so items are never duplicated
        /// and absent items are never removed.
        /// </summary>
        private static void SelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender is MultiSelectionBehavior)
            {
                ObservableCollection<object> selectedItems = (sender as MultiSelectionBehavior).AssociatedObject.SelectedItems;
                if (e.OldItems != null)
                {
                    foreach (object oldItem in e.OldItems)
                    {
                        if (selectedItems.Contains(oldItem))
                        {
                            selectedItems.Remove(oldItem);
                        }
                    }
                }

                if (e.NewItems != null)
                {
                    foreach (object newItem in e.NewItems)
                    {
                        if (!selectedItems.Contains(newItem))
                        {
                            selectedItems.Add(newItem);
                        }
                    }
                }
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            if (OverrideSelectedItems)
            {
                SelectedItems = new ObservableCollection<object>();
            }
            // Subscribed after any override, so the control's later selection changes go into the
            // collection that is actually in use.
            AssociatedObject.SelectionChanged += OnSelectionChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SelectionChanged -= OnSelectionChanged;
            base.OnDetaching();
        }

        private void OnSelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // Writing to SelectedItems raises CollectionChanged, which writes into the control's
            // selection, which can raise SelectionChanged on this handler again. The flag ends
            // that loop.
            if (m_selectionChangedInProgress)
                return;
            m_selectionChangedInProgress = true;
            foreach (object removedItem in e.RemovedItems)
            {
                if (SelectedItems.Contains(removedItem))
                {
                    SelectedItems.Remove(removedItem);
                }
            }

            foreach (object addedItem in e.AddedItems)
            {
                if (!SelectedItems.Contains(addedItem))
                {
                    SelectedItems.Add(addedItem);
                }
            }
            m_selectionChangedInProgress = false;
        }
    }
}
