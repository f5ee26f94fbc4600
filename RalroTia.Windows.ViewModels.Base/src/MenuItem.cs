using System;
using System.Windows.Input;
using FentaVan.Extensions;
using FentaVan.WPF.Controls;

namespace RalroTia.Windows.ViewModels
{
	/// <summary>
	/// This class represents a menu item which allows headers, icons, actions and tag values
	/// </summary>
	public class MenuItem : AbstractViewModel
	{
		#region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItem"/> class.
        /// </summary>
		public MenuItem()
		{}

		#endregion

		#region Header

        private string m_header = string.Empty;
        /// <summary>
        /// The args object is built once per type and reused on every change, so raising the event
        /// allocates nothing.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_headerArgs = EventExtensions.CreatePropertyChangedArgs<MenuItem>(o => o.Header);

        /// <summary>
        /// Gets or sets the Header.
        /// </summary>
        public string Header
        {
            get { return m_header; }
            set
            {
                // Ordinal comparison; null and empty count as different, so going from null to
                // empty still raises the event.
                if (!string.Equals(m_header, value))
                {
                    m_header = value;
                    firePropertyChangedEvent(m_headerArgs);
                }
            }
        }

		#endregion

		#region ImageSource

		private object m_imageSource;
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_imageSourceArgs = EventExtensions.CreatePropertyChangedArgs<MenuItem>(o => o.ImageSource);

        /// <summary>
        /// Gets or sets the ImageSource.
        /// </summary>
        public object ImageSource
        {
            get { return m_imageSource; }
            set
            {
                // Equals rather than reference comparison, so assigning an equal but distinct
                // image source raises no event.
                if (!object.Equals(m_imageSource, value))
                {
                    m_imageSource = value;
                    firePropertyChangedEvent(m_imageSourceArgs);
                }
            }
        }

		#endregion
		
		#region Tag

		private object m_tag;
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_tagArgs = EventExtensions.CreatePropertyChangedArgs<MenuItem>(o => o.Tag);

        /// <summary>
        /// This is a specific value, which you can set to do something with, like indentify the menuitem!
        /// </summary>
        public object Tag
        {
			get { return m_tag; }
			set
			{
				// Equals-based check: setting a new object that compares equal keeps the old
				// instance and raises no event.
				if (!object.Equals(m_tag, value))
				{
					m_tag = value;
					firePropertyChangedEvent(m_tagArgs);
				}
			}
		}
		
		#endregion

		#region ClickCommand

		private ICommand m_clickCommand;
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_clickCommandArgs = EventExtensions.CreatePropertyChangedArgs<MenuItem>(o => o.ClickCommand);

        /// <summary>
        /// Gets or sets the click command, which is executed whenever a click occures
        /// </summary>
		public ICommand ClickCommand
        {
            get { return m_clickCommand; }
            set
            {
                // Command objects usually compare by reference, so only assigning a different
                // instance raises the event.
                if (!object.Equals(m_clickCommand, value))
                {
                    m_clickCommand = value;
                    firePropertyChangedEvent(m_clickCommandArgs);
                }
            }
        }

		#endregion
	}
}
