/*
 * Check box view model holding arbitrary content and a checked flag, each raising its change
 * notification only on a real change. The generic subclass exposes a typed view over the same
 * stored content.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
    public class CheckBoxViewModel : AbstractBindableViewModel, IContentViewModel
    {
        public CheckBoxViewModel()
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

        public bool IsChecked
        {
            get { return m_isChecked; }
            set
            {
                if (!object.Equals(m_isChecked, value))
                {
                    m_isChecked = value;
                    firePropertyChangedEvent(m_isCheckedArgs);
                }
            }
        }

        private object m_content;
        private bool m_isChecked;

        private static readonly PropertyChangedEventArgs m_contentArgs = EventExtensions.CreatePropertyChangedArgs<CheckBoxViewModel>(o => o.Content);
        private static readonly PropertyChangedEventArgs m_isCheckedArgs = EventExtensions.CreatePropertyChangedArgs<CheckBoxViewModel>(o => o.IsChecked);
    }

    public class CheckBoxViewModel<ContentType> : CheckBoxViewModel, IContentViewModel<ContentType>
    {
        public CheckBoxViewModel()
        {
            // For a value type this stores a boxed default, such as 0 for int, so the getter's
            // cast never unboxes null. For a reference type it stores null, which equals the
            // initial value and raises nothing.
            Content = default(ContentType);
        }

        public new ContentType Content
        {
            get { return (ContentType) base.Content; }
            set { base.Content = value; }
        }
    }
}
