using System.ComponentModel;
using FentaVan.Extensions;

namespace FentaVan.Windows.ViewModels
{
    /// <summary>
    /// One entry of a drop-down: the value it stands for. A drop-down finds the entry of its
    /// selected value by comparing with object.Equals.
    /// </summary>
    public abstract class AbstractComboBoxItemViewModel : AbstractControlViewModel
    {
        protected AbstractComboBoxItemViewModel()
        {
        }

        /// <summary>
        /// Gets or sets the value of the entry; raises PropertyChanged("Content") when it changes.
        /// </summary>
        public object Content
        {
            get { return m_content; }
            set
            {
                if (!object.Equals(m_content, value))
                {
                    m_content = value;
                    firePropertyChangedEvent(m_contentArgs);
                }
            }
        }

        private object m_content;

        private static readonly PropertyChangedEventArgs m_contentArgs = EventExtensions.CreatePropertyChangedArgs<AbstractComboBoxItemViewModel>(o => o.Content);
    }
}
