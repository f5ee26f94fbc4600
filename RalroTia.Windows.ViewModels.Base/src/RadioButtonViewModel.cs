using System;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
    /// <summary>
    /// This class represents a non-typed version of a <see cref="RadioButton"/>
    /// </summary>
    public class RadioButtonViewModel : AbstractControlViewModel, IContentViewModel
    {
        #region Contructor

        /// <summary>
        /// Content starts as null and IsChecked as false.
        /// </summary>
        public RadioButtonViewModel() {}

        #endregion

        #region Content

        private object m_content;
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_contentArgs = FentaVan.Extensions.EventExtensions.CreatePropertyChangedArgs<RadioButtonViewModel>(o => o.Content);

        /// <summary>
        /// Gets or sets the Content.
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

        #endregion

        #region IsChecked

        private bool m_isChecked;
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_isCheckedArgs = FentaVan.Extensions.EventExtensions.CreatePropertyChangedArgs<RadioButtonViewModel>(o => o.IsChecked);

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked.
        /// </summary>
        public bool IsChecked
        {
            get { return m_isChecked; }
            set
            {
                // Equals on bool boxes both values; it behaves as a plain value comparison.
                if (!object.Equals(m_isChecked, value))
                {
                    m_isChecked = value;
                    firePropertyChangedEvent(m_isCheckedArgs);
                }
            }
        }
        #endregion

        #region GroupName

        private string m_groupName;
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_groupNameArgs = FentaVan.Extensions.EventExtensions.CreatePropertyChangedArgs<RadioButtonViewModel>(o => o.GroupName);

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        public string GroupName
        {
            get { return m_groupName; }
            set
            {
                // Radio buttons sharing a group name are mutually exclusive in the view.
                if (!string.Equals(m_groupName, value))
                {
                    m_groupName = value;
                    firePropertyChangedEvent(m_groupNameArgs);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// This class represents a typed version of a radio button
    /// </summary>
    /// <typeparam name="ContentType">The type of the content.</typeparam>
    public class RadioButtonViewModel<ContentType> : RadioButtonViewModel, IContentViewModel<ContentType>
    {
        public RadioButtonViewModel()
        {
            // Setting default(ContentType) keeps the typed getter from failing on a value type:
            // null would not cast to it.
            Content = default(ContentType);
        }

        #region Content

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        public new ContentType Content
        {
            // Throws InvalidCastException if the untyped Content was set to a value of another
            // type.
            get { return (ContentType)base.Content; }
            set { base.Content = value; }
        }

        #endregion
    }
}
