/*
 * Dialog view model that holds a title and a three-state dialog result. Each raises its change
 * notification only when the new value really differs, using event argument objects that are
 * cached and shared.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
    public class AbstractDialogViewModel : AbstractBindableViewModel, IDialogViewModel
    {
        public AbstractDialogViewModel()
        {
        }
        
        public string Title
        {
            get { return m_title; }
            set
            {
                if (!object.Equals(m_title, value))
                {
                    m_title = value;
                    firePropertyChangedEvent(m_titleArgs);
                }
            }
        }

        /// <summary>
        /// Null, true and false are three distinct states. object.Equals treats two nulls as equal,
        /// so clearing a result that is already cleared raises nothing.
        /// </summary>
        public bool? DialogResult
        {
            get { return m_dialogResult; }
            set
            {
                if (!object.Equals(m_dialogResult, value))
                {
                    m_dialogResult = value;
                    firePropertyChangedEvent(m_dialogResultArgs);
                }
            }
        }

        
        private string m_title;
        private bool? m_dialogResult;

        /// <summary>
        /// Both argument objects are built once per type and reused for every notification, so no
        /// new one is allocated on each change.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_titleArgs = EventExtensions.CreatePropertyChangedArgs<AbstractDialogViewModel>(o => o.Title);
        private static readonly PropertyChangedEventArgs m_dialogResultArgs = EventExtensions.CreatePropertyChangedArgs<AbstractDialogViewModel>(o => o.DialogResult);
    }
}
