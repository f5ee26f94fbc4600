/*
 * Item view models for combo boxes. The base holds a display text and a foreground colour name,
 * both starting as empty strings. The generic subclass reads the inherited content as T.
 */
using System.ComponentModel;
using FentaVan.WPF.Controls;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
    public class ComboBoxItemViewModel : AbstractComboBoxItemViewModel, IContentViewModel
    {
        public ComboBoxItemViewModel()
        {
        }

        public string Text
        {
            get { return m_text; }
            set
            {
                if (!string.Equals(m_text, value))
                {
                    m_text = value;
                    firePropertyChangedEvent(m_textArgs);
                }
            }
        }
        
        public string Foreground
        {
            get { return m_foreground; }
            set
            {
                if (!string.Equals(m_foreground, value))
                {
                    m_foreground = value;
                    firePropertyChangedEvent(m_foregroundArgs);
                }
            }
        }

        
        object IContentViewModel.Content { get { return Content; } }
        
        private string m_text = string.Empty;
        private string m_foreground = string.Empty;

        /// <summary>
        /// The property names are written here as literals, so renaming Text or Foreground means
        /// changing these strings too.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_textArgs = new PropertyChangedEventArgs("Text");
        private static readonly PropertyChangedEventArgs m_foregroundArgs = new PropertyChangedEventArgs("Foreground");
    }
    
    public class ComboBoxItemViewModel<T> : ComboBoxItemViewModel, IContentViewModel<T>
    {
        public ComboBoxItemViewModel()
        {
        }
        
        /// <summary>
        /// The cast unboxes through object, so a null stored content throws when T is a value type.
        /// </summary>
        public new T Content
        {
            get { return (T) (object) base.Content; }
            set { base.Content = value; }
        }

        /// <summary>
        /// Returns the stored value without the cast to T, so interface callers see it even when it
        /// isn't a T.
        /// </summary>
        object IContentViewModel.Content { get { return base.Content; } }
    }
}
