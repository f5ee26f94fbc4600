/*
 * Extends the base button view model with IsDefault and IsCancel flags. Each setter stores the
 * value and raises a change notification only when the value actually changes, reusing one cached
 * event-args instance per property.
 */
using System.ComponentModel;
using FentaVan.Extensions;

namespace RalroTia.Windows.ViewModels
{
    public class ButtonViewModel : FentaVan.Windows.ViewModels.ButtonViewModel
    {

        private bool m_isDefault;
        private bool m_isCancel;

        public ButtonViewModel() : base()
        {
        }

        public bool IsDefault
        {
            get { return m_isDefault; }
            set
            {
                // With an unchanged value nothing is raised, so setting the same flag repeatedly
                // triggers no binding updates.
                if (!Equals(m_isDefault, value))
                {
                    m_isDefault = value;
                    firePropertyChangedEvent(m_isDefaultArgs);
                }
            }
        }

        public bool IsCancel
        {
            get { return m_isCancel; }
            set
            {
                if (!Equals(m_isCancel, value))
                {
                    m_isCancel = value;
                    firePropertyChangedEvent(m_isCancelArgs);
                }
            }
        }

        /// <summary>
        /// The args are built once per type and reused on every raise, so listeners see the same
        /// instance each time.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_isDefaultArgs = EventExtensions.CreatePropertyChangedArgs<ButtonViewModel>(o => o.IsDefault);

        private static readonly PropertyChangedEventArgs m_isCancelArgs = EventExtensions.CreatePropertyChangedArgs<ButtonViewModel>(o => o.IsCancel);

    }

}
