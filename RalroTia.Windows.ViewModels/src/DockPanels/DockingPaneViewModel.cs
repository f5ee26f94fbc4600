namespace RalroTia.Windows.ViewModels.DockPanels
{
  using System.ComponentModel;
  using FentaVan.Extensions;
  using FentaVan.Windows.ViewModels;
  using RalroTia.Contracts;

  /// <summary>
  /// Generic docking pane: header and content are free objects, and SerializationTag gives the pane
  /// a stable name.
  /// </summary>
  public class DockingPaneViewModel
    : AbstractControlViewModel,
    IDockingPaneViewModel
  {
    //  Constants
    private static readonly PropertyChangedEventArgs m_contentArgs = EventExtensions.CreatePropertyChangedArgs<DockingPaneViewModel>(
      o => o.Content);
    /// <summary>
    /// Argument objects are created once and shared by all instances to avoid one allocation per
    /// change notification.
    /// </summary>
    private static readonly PropertyChangedEventArgs m_headerArgs = EventExtensions.CreatePropertyChangedArgs<DockingPaneViewModel>(
      o => o.Header);
    private static readonly PropertyChangedEventArgs m_serializationTagArgs = EventExtensions.CreatePropertyChangedArgs<DockingPaneViewModel>(
      o => o.SerializationTag);
    private static readonly PropertyChangedEventArgs m_tagArgs = EventExtensions.CreatePropertyChangedArgs<DockingPaneViewModel>(
      o => o.Tag);

    // Fields
    private object m_content;
    private object m_header;
    private string m_serializationTag;
    private object m_tag;

    /// <summary>
    /// Initializes a new instance of the <see cref="DockingPaneViewModel"/> class.
    /// </summary>
    public DockingPaneViewModel()
    {
    }

    /// <summary>
    /// Gets or sets the content.
    /// </summary>
    /// <value>
    /// The content.
    /// </value>
    public object Content
    {
      get { return m_content; }
      set
      {
        // Change detection is by reference, so assigning an equal but separate object still raises
        // PropertyChanged.
        if (m_content != value)
        {
          m_content = value;
          firePropertyChangedEvent(m_contentArgs);
        }
      }
    }

    /// <summary>
    /// Gets or sets the header.
    /// </summary>
    /// <value>
    /// The header.
    /// </value>
    public object Header
    {
      get { return m_header; }
      set
      {
        if (m_header != value)
        {
          m_header = value;
          firePropertyChangedEvent(m_headerArgs);
        }
      }
    }

    /// <summary>
    /// Gets or sets the serialization tag.
    /// </summary>
    /// <value>
    /// The serialization tag.
    /// </value>
    public string SerializationTag
    {
      get { return m_serializationTag; }
      set
      {
        // Ordinal string comparison; null and empty count as different values.
        if (!string.Equals(m_serializationTag, value))
        {
          m_serializationTag = value;
          firePropertyChangedEvent(m_serializationTagArgs);
        }
      }
    }

    /// <summary>
    /// Gets or sets the tag.
    /// </summary>
    public object Tag
    {
      get { return m_tag; }
      set
      {
        if (m_tag != value)
        {
          m_tag = value;
          firePropertyChangedEvent(m_tagArgs);
        }
      }
    }
  }
}
