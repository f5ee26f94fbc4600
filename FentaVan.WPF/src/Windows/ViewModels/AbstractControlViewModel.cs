using System.ComponentModel;
using FentaVan.Extensions;
using FentaVan.WPF.Controls;

namespace FentaVan.Windows.ViewModels
{
    /// <summary>
    /// Base of the view models of controls: the control is shown and enabled until told
    /// otherwise, and each change raises PropertyChanged ("IsVisible", "IsEnabled").
    /// </summary>
    public abstract class AbstractControlViewModel : AbstractViewModel, IControlViewModel
    {
        protected AbstractControlViewModel()
        {
        }

        /// <summary>
        /// Gets or sets whether the control is shown; true at first.
        /// </summary>
        public bool IsVisible
        {
            get { return m_isVisible; }
            set
            {
                if (m_isVisible != value)
                {
                    m_isVisible = value;
                    firePropertyChangedEvent(m_isVisibleArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the control accepts input; true at first.
        /// </summary>
        public bool IsEnabled
        {
            get { return m_isEnabled; }
            set
            {
                if (m_isEnabled != value)
                {
                    m_isEnabled = value;
                    firePropertyChangedEvent(m_isEnabledArgs);
                }
            }
        }

        private bool m_isVisible = true;
        private bool m_isEnabled = true;

        private static readonly PropertyChangedEventArgs m_isVisibleArgs = EventExtensions.CreatePropertyChangedArgs<AbstractControlViewModel>(o => o.IsVisible);
        private static readonly PropertyChangedEventArgs m_isEnabledArgs = EventExtensions.CreatePropertyChangedArgs<AbstractControlViewModel>(o => o.IsEnabled);
    }
}
