/*
 * Keeps the viewport's entity list in step with a bindable ObservableCollection of entities.
 * Assigning the collection while attached, attaching, and the viewport's Disposed event each send
 * a synthetic Reset that rebuilds the list from scratch. Ordinary collection events are applied
 * item by item in OnEntitiesChanged. The list is emptied on Disposing and on detach, and when
 * AutoInvalidate is true every applied change asks the viewport to redraw.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Interactivity;
using devDept.Eyeshot.Entities;
using RalroTia.Windows.Controls;

namespace RalroTia.Windows.Behaviors
{
    class EntitiesBindingBehavior : Behavior<View3DViewportLayout>
    {
        /// <summary>
        /// Defaults to null. A binding may set it before the behavior is attached, and in that case
        /// subscription waits for OnAttached.
        /// </summary>
        public static readonly DependencyProperty EntitiesProperty = DependencyProperty.Register("Entities", typeof(ObservableCollection<Entity>), typeof(EntitiesBindingBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty AutoInvalidateProperty = DependencyProperty.Register("AutoInvalidate", typeof(bool), typeof(EntitiesBindingBehavior), new PropertyMetadata(false));

        public EntitiesBindingBehavior()
        {
        }

        public ObservableCollection<Entity> Entities
        {
            get => (ObservableCollection<Entity>) GetValue(EntitiesProperty);
            set => SetValue(EntitiesProperty, value);
        }
        public bool AutoInvalidate
        {
            get => (bool)GetValue(AutoInvalidateProperty);
            set => SetValue(AutoInvalidateProperty, value);
        }
        
        /// <summary>
        /// This is a plain property, not a dependency property, so it must be set before
        /// attachment. OnAttached and OnDetaching each read it to decide whether to add or remove
        /// the Disposed handler, and flipping it in between leaves that handler registered.
        /// </summary>
        public bool HandleDisposed { get; set; }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == EntitiesProperty)
            {
                if (e.OldValue != null)
                {
                    ((ObservableCollection<Entity>)e.OldValue).CollectionChanged -= new NotifyCollectionChangedEventHandler(OnEntitiesChanged);
                }

                // Before attachment the new collection is not subscribed here; OnAttached does it.
                // Setting Entities to null while attached only unhooks the old collection and
                // leaves the viewport's entities untouched.
                if (e.NewValue != null && AssociatedObject != null)
                {
                    ((ObservableCollection<Entity>)e.NewValue).CollectionChanged += new NotifyCollectionChangedEventHandler(OnEntitiesChanged);
                    ResetEntitiesChange();
                }
            }

            base.OnPropertyChanged(e);
        }

        protected override void OnAttached()
        {
            AssociatedObject.AddHandler(View3DViewportLayout.DisposingEvent, new RoutedEventHandler(OnDisposing));
            if (HandleDisposed)
            {
                AssociatedObject.AddHandler(View3DViewportLayout.DisposedEvent, new RoutedEventHandler(OnDisposed));
            }

            if (Entities != null)
            {
                Entities.CollectionChanged += new NotifyCollectionChangedEventHandler(OnEntitiesChanged);
            }

            // Runs even when Entities is null, so attaching without a collection empties the
            // viewport.
            ResetEntitiesChange();

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            if (Entities != null)
            {
                Entities.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnEntitiesChanged);
            }

            // Clears every entity in the viewport, not only those that came from the bound
            // collection.
            AssociatedObject.Entities.Clear();

            AssociatedObject.RemoveHandler(View3DViewportLayout.DisposingEvent, new RoutedEventHandler(OnDisposing));
            if (HandleDisposed)
            {
                AssociatedObject.RemoveHandler(View3DViewportLayout.DisposedEvent, new RoutedEventHandler(OnDisposed));
            }

            base.OnDetaching();
        }

        private void OnDisposing(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Entities.Clear();
        }

        private void OnDisposed(object sender, RoutedEventArgs e)
        {
            ResetEntitiesChange();
        }

        private void ResetEntitiesChange()
        {
            OnEntitiesChanged(Entities, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnEntitiesChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            var entities = Entities;
            // When Entities is null but the event came from a collection, that sender is used.
            // ResetEntitiesChange passes Entities itself as sender, so on that path null stays
            // null.
            if (entities == null && sender != null && typeof(ObservableCollection<Entity>).IsAssignableFrom(sender.GetType()))
            {
                entities = (ObservableCollection<Entity>)sender;
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset clears the list, then re-adds every item in source order with no Contains
                // check, so an entity listed twice in the collection appears twice here.
                AssociatedObject.Entities.Clear();
                if (entities != null)
                {
                    foreach (Entity entity in entities)
                    {
                        AssociatedObject.Entities.Add(entity);
                    }
                }
            }
            else
            {
                // Removals run before additions, so a Move removes the entity and appends it
                // again: an entity moved from index 0 to 2 ends up last in the viewport, not
                // third. Nulls, and entities already absent or already present, are skipped.
                if (e.OldItems != null)
                {
                    foreach (Entity entity in e.OldItems)
                    {
                        if (entity != null && AssociatedObject.Entities.Contains(entity))
                        {
                            AssociatedObject.Entities.Remove(entity);
                        }
                    }
                }

                if (e.NewItems != null)
                {
                    foreach (Entity entity in e.NewItems)
                    {
                        if (entity != null && !AssociatedObject.Entities.Contains(entity))
                        {
                            AssociatedObject.Entities.Add(entity);
                        }
                    }
                }
            }

            // This also applies to the resets from attach and Disposed.
            if (AutoInvalidate)
            {
                AssociatedObject.Invalidate();
            }
        }
    }
}
