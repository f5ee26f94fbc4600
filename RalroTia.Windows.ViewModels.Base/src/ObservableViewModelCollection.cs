using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using FentaVan.Extensions;

namespace RalroTia.Windows.ViewModels
{
    /// <summary>
    /// The observable view-model collection, which is a collection of view models based on a model source
    /// </summary>
    /// <typeparam name="ViewModelType">The view model type.</typeparam>
    /// <typeparam name="ModelType">The model type (value type).</typeparam>
    public class ObservableViewModelCollection<ViewModelType, ModelType> : ObservableCollection<ViewModelType>
    {
        #region private fields

        private readonly ICollection<ModelType> m_source;
        private readonly ObservableViewModelCollectionFactory<ViewModelType, ModelType> m_factory;
        private bool m_collectionChangedLock;

        #endregion

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableViewModelCollection{TViewModel, TModel}"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="factory">The factory.</param>
        public ObservableViewModelCollection(ICollection<ModelType> source, ObservableViewModelCollectionFactory<ViewModelType, ModelType> factory)
        {
            m_source = source.ThrowIfNull("source");
            m_factory = factory.ThrowIfNull("factory");

            // Items are added before the source handler is attached, so source changes made during
            // construction are not mirrored.
            foreach (ModelType model in source)
                Add(factory.Create(model));

            // Only observable sources are followed; a plain collection is copied once and never
            // updated afterwards.
            if (typeof(INotifyCollectionChanged).IsAssignableFrom(source.GetType()))
                ((INotifyCollectionChanged)source).AddHandler(OnSourceChanged);
        }

        #endregion

        #region OnCollectionChanged

        /// <summary>
        /// Raises the <see cref="E:CollectionChanged" /> event with the provided arguments.
        /// </summary>
        /// <param name="e">Arguments of the event being raised.</param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // While the lock is set, change notifications to bound views are swallowed.
            if (!m_collectionChangedLock)
                base.OnCollectionChanged(e);
        }

        #endregion

        #region contains client methods

        /// <summary>
        /// Contains the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>True, if the collection contains a view for the given model</returns>
        public bool ContainsModel(ModelType model)
        {
            return m_source.Contains(model);
        }

        /// <summary>
        /// Contains the specified view-model.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>True, if the model collection contains the model for the given view-model</returns>
        public bool ContainsModel(ViewModelType viewModel)
        {
            // Scans every model and asks the factory; cost grows with the source size.
            return m_source.Any(m => m_factory.IsAssoziatedViewModel(viewModel, m));
        }

        /// <summary>
        /// Contains the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>True, if the views contains a view for the given model</returns>
        public bool ContainsViewModel(ModelType model)
        {
            return this.Any(vm => m_factory.IsAssoziatedViewModel(vm, model));
        }

        /// <summary>
        /// Contains the specified view-model.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>True, if the list contains the view-model</returns>
        public bool ContainsViewModel(ViewModelType viewModel)
        {
            return Contains(viewModel);
        }

        #endregion

        /// <summary>
        /// Detaches this instance from it's source.
        /// </summary>
        [Obsolete("Schönere Möglichkeit schaffen")]
        public void DetachSource()
        {
            INotifyCollectionChanged notifyingSource = m_source as INotifyCollectionChanged;
            if (notifyingSource != null)
                notifyingSource.RemoveHandler(OnSourceChanged);
        }

        #region event handling

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // On Reset the view-models are rebuilt directly in Items, which raises no per-item
            // events, and then a single Reset is raised.
            if (args.Action == NotifyCollectionChangedAction.Reset)
            {
                Items.Clear();

                foreach (ModelType model in m_source)
                    Items.Add(m_factory.Create(model));

                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                return;
            }

            if (args.OldItems != null)
                foreach (ModelType oldItem in args.OldItems)
                    if (oldItem != null)
                    {
                        // RemoveAt with i-- re-checks the shifted element at the same index, so
                        // every view-model tied to the old item is removed, not just the first.
                        for (int i = 0; i < Count; i++)
                        {
                            ViewModelType current = this[i];
                            if (m_factory.IsAssoziatedViewModel(current, oldItem))
                                RemoveAt(i--);
                        }
                    }

            // New view-models are always appended, whatever index the source inserted at, so order
            // can drift from the source; a Replace becomes a remove followed by an append.
            if (args.NewItems != null)
                foreach (ModelType newItem in args.NewItems)
                    if (newItem != null)
                        Add(m_factory.Create(newItem));
        }

        #endregion
    }
}
