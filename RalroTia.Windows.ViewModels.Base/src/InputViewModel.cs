/*
 * Labelled input view model holding a header and arbitrary content. Both are untyped objects
 * compared with object.Equals. Replacing a value with an equal one, such as one boxed 5 with
 * another, raises no change notification.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
    public class InputViewModel : AbstractBindableViewModel, IContentViewModel
    {
        public InputViewModel()
        {
        }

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

        public object Header
        {
            get { return m_header; }
            set
            {
                if (!object.Equals(m_header, value))
                {
                    m_header = value;
                    firePropertyChangedEvent(m_headerArgs);
                }
            }
        }
        
        private object m_content;
        private object m_header;
        
        /// <summary>
        /// Created once per type and shared by every instance.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_contentArgs = EventExtensions.CreatePropertyChangedArgs<InputViewModel>(o => o.Content);
        private static readonly PropertyChangedEventArgs m_headerArgs = EventExtensions.CreatePropertyChangedArgs<InputViewModel>(o => o.Header);
    }
}
