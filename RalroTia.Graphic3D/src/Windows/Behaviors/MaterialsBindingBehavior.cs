/*
 * Mirrors a bindable ObservableCollection of name–material pairs into the viewport's keyed
 * material table. Assigning the collection while attached, attaching, and the viewport's Disposed
 * event each trigger a Reset that clears the table and re-adds every pair. Ordinary collection
 * events are applied key by key. Unlike the entity behavior it never requests a redraw, and on
 * detach it removes only the keys found in the bound collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Interactivity;
using RalroTia.Windows.Controls;
using devDept.Graphics;

namespace RalroTia.Windows.Behaviors
{
    class MaterialsBindingBehavior : Behavior<View3DViewportLayout>
    {
        public static readonly DependencyProperty MaterialsProperty = DependencyProperty.Register("Materials", typeof(ObservableCollection<KeyValuePair<string, Material>>), typeof(MaterialsBindingBehavior), new PropertyMetadata(null));

        public MaterialsBindingBehavior()
        {
            // Same as the bool default. It must be set before attachment, because OnAttached and
            // OnDetaching each check it to add or remove the Disposed handler.
            HandleDisposed = false;
        }

        public ObservableCollection<KeyValuePair<string, Material>> Materials
        {
            get => (ObservableCollection<KeyValuePair<string, Material>>)GetValue(MaterialsProperty);
            set => SetValue(MaterialsProperty, value);
        }

        public bool HandleDisposed { get; set; }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == MaterialsProperty)
            {
                if (e.OldValue != null)
                {
                    ((ObservableCollection<KeyValuePair<string, Material>>)e.OldValue).CollectionChanged -= new NotifyCollectionChangedEventHandler(OnMaterialsChanged);
                }

                // Before attachment the new collection is only stored; OnAttached subscribes to it
                // and runs the first Reset.
                if (e.NewValue != null && AssociatedObject != null)
                {
                    ((ObservableCollection<KeyValuePair<string, Material>>)e.NewValue).CollectionChanged += new NotifyCollectionChangedEventHandler(OnMaterialsChanged);
                    ResetMaterialChange();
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

            if (Materials != null)
            {
                Materials.CollectionChanged += new NotifyCollectionChangedEventHandler(OnMaterialsChanged);
            }

            // Runs even when Materials is null, which leaves the viewport's table empty.
            ResetMaterialChange();

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            if (Materials != null)
            {
                Materials.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnMaterialsChanged);
                // Materials that the viewport holds under other keys stay in place on detach,
                // whereas OnDisposing clears the whole table.
                foreach (KeyValuePair<string, Material> material in Materials)
                {
                    if (AssociatedObject.Materials.ContainsKey(material.Key))
                    {
                        AssociatedObject.Materials.Remove(material.Key);
                    }
                }
            }

            AssociatedObject.RemoveHandler(View3DViewportLayout.DisposingEvent, new RoutedEventHandler(OnDisposing));
            if (HandleDisposed)
            {
                AssociatedObject.RemoveHandler(View3DViewportLayout.DisposedEvent, new RoutedEventHandler(OnDisposed));
            }

            base.OnDetaching();
        }

        private void OnDisposing(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Materials.Clear();
        }

        private void OnDisposed(object sender, RoutedEventArgs e)
        {
            ResetMaterialChange();
        }

        private void ResetMaterialChange()
        {
            OnMaterialsChanged(Materials, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnMaterialsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            var materials = Materials;
            // The sender is used only when no collection is bound.
            if (materials == null && sender != null && typeof(ObservableCollection<KeyValuePair<string, Material>>).IsAssignableFrom(sender.GetType()))
            {
                materials = (ObservableCollection<KeyValuePair<string, Material>>)sender;
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset discards every material in the viewport, including ones this collection
                // did not supply.
                AssociatedObject.Materials.Clear();
                if (materials != null)
                {
                    foreach (KeyValuePair<string, Material> material in materials)
                    {
                        AssociatedObject.Materials.Add(material.Key, material.Value);
                    }
                }
            }
            else
            {
                // Removal is by key only, and addition then skips keys already present. Example:
                // replacing ("beton", A) with ("beton", B) removes "beton" and then adds B, but a
                // plain Add of ("beton", B) while "beton" exists is ignored and A stays.
                if (e.OldItems != null)
                {
                    foreach (KeyValuePair<string, Material> material in e.OldItems)
                    {
                        if (AssociatedObject.Materials.ContainsKey(material.Key))
                        {
                            AssociatedObject.Materials.Remove(material.Key);
                        }
                    }
                }

                if (e.NewItems != null)
                {
                    foreach (KeyValuePair<string, Material> material in e.NewItems)
                    {
                        // Editing a Material inside a pair raises no collection event, so nothing
                        // here runs for such edits.
                        if (!AssociatedObject.Materials.ContainsKey(material.Key))
                        {
                            AssociatedObject.Materials.Add(material.Key, material.Value);
                        }
                    }
                }
            }
        }
    }
}
