using System.ComponentModel;
using System.Windows.Input;
using FentaVan.Extensions;

namespace FentaVan.Windows.ViewModels
{
    /// <summary>
    /// View model of a button: its caption and the command it runs. Each change raises
    /// PropertyChanged ("Content", "Command").
    /// </summary>
    public class ButtonViewModel : AbstractControlViewModel
    {
        public ButtonViewModel()
        {
        }

        /// <summary>
        /// Gets or sets what the button shows, usually its caption.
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

        /// <summary>
        /// Gets or sets the command the button runs when clicked; null for none.
        /// </summary>
        public ICommand Command
        {
            get { return m_command; }
            set
            {
                if (!ReferenceEquals(m_command, value))
                {
                    m_command = value;
                    firePropertyChangedEvent(m_commandArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets the parameter passed to <see cref="Command"/>; null for none.
        /// </summary>
        public object CommandParameter
        {
            get { return m_commandParameter; }
            set
            {
                if (!ReferenceEquals(m_commandParameter, value))
                {
                    m_commandParameter = value;
                    firePropertyChangedEvent(m_commandParameterArgs);
                }
            }
        }

        private object m_content;
        private ICommand m_command;
        private object m_commandParameter;

        private static readonly PropertyChangedEventArgs m_contentArgs = EventExtensions.CreatePropertyChangedArgs<ButtonViewModel>(o => o.Content);
        private static readonly PropertyChangedEventArgs m_commandArgs = EventExtensions.CreatePropertyChangedArgs<ButtonViewModel>(o => o.Command);
        private static readonly PropertyChangedEventArgs m_commandParameterArgs = EventExtensions.CreatePropertyChangedArgs<ButtonViewModel>(o => o.CommandParameter);
    }
}
