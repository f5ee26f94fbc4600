/*
 * Holds one Description string that starts empty rather than null, and raises a change
 * notification only when a set actually changes the text.
 */
namespace RalroTia.Windows.ViewModels.DockPanels
{
  using System.ComponentModel;
  using FentaVan.Extensions;
  using FentaVan.WPF.Controls;

  public class MockDockPanelViewModel
    : AbstractViewModel
  {
    private static readonly PropertyChangedEventArgs m_descriptionArgs =
      EventExtensions.CreatePropertyChangedArgs<MockDockPanelViewModel>(o => o.Description);

    private string m_description = string.Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDockPanelViewModel"/> class.
    /// </summary>
    public MockDockPanelViewModel()
    {
    }

    public string Description
    {
      get { return m_description; }
      set
      {
        // string.Equals is ordinal and null-safe, so setting null over the empty default counts as
        // a change and notifies.
        if (!string.Equals(m_description, value))
        {
          m_description = value;
          firePropertyChangedEvent(m_descriptionArgs);
        }
      }
    }
  }
}
