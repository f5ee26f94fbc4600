using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using FentaVan.Extensions;

namespace FentaVan.Windows.ViewModels
{
    /// <summary>
    /// Base of a drop-down: the view over its entries, whose current item is the selection.
    /// While a view is set, each change of its current item calls
    /// <see cref="OnViewCurrentChanged"/>. The view is listened to through
    /// CurrentChangedEventManager, so it does not keep the drop-down alive.
    /// </summary>
    public abstract class AbstractComboBoxViewModel : AbstractControlViewModel, IWeakEventListener
    {
        protected AbstractComboBoxViewModel()
        {
        }

        /// <summary>
        /// Gets the view over the entries (items derived from AbstractComboBoxItemViewModel).
        /// Setting another view stops listening to the old one, listens to the new one and raises
        /// PropertyChanged("View"); it does not call <see cref="OnViewCurrentChanged"/>.
        /// </summary>
        public ICollectionView View
        {
            get { return m_view; }
            protected set
            {
                if (!ReferenceEquals(m_view, value))
                {
                    if (m_view != null)
                    {
                        CurrentChangedEventManager.RemoveListener(m_view, this);
                    }

                    m_view = value;

                    if (m_view != null)
                    {
                        CurrentChangedEventManager.AddListener(m_view, this);
                    }

                    firePropertyChangedEvent(m_viewArgs);
                }
            }
        }

        /// <summary>
        /// Called when the current item of <see cref="View"/> changes; the sender is the view.
        /// </summary>
        protected abstract void OnViewCurrentChanged(object sender, EventArgs args);

        /// <summary>
        /// Hands a current-item change of the view to <see cref="OnViewCurrentChanged"/>. A
        /// derived class that implements IWeakEventListener again receives the event itself and
        /// must do the same.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (typeof(CurrentChangedEventManager).IsAssignableFrom(managerType))
            {
                OnViewCurrentChanged(sender, e);
                return true;
            }

            return false;
        }

        private ICollectionView m_view;

        private static readonly PropertyChangedEventArgs m_viewArgs = EventExtensions.CreatePropertyChangedArgs<AbstractComboBoxViewModel>(o => o.View);
    }
}
