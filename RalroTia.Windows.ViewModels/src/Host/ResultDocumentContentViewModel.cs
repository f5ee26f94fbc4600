/*
 * Holds a result Document and a preview text string. The document setter notifies only when the
 * reference changes, and the text setter only when the text changes by ordinal comparison.
 */
namespace RalroTia.Windows.ViewModels.Host
{
  using System.ComponentModel;
  using FentaVan.Documents.Model;
  using FentaVan.WPF.Controls;

  public sealed class ResultDocumentContentViewModel
    : AbstractBindableViewModel
  {
    /// <summary>
    /// The event args name their properties by string literal, so renaming Document or PreviewText
    /// requires changing these strings too; otherwise notifications carry the old name.
    /// </summary>
    private static readonly PropertyChangedEventArgs m_documentArgs =
      new PropertyChangedEventArgs("Document");

    private static readonly PropertyChangedEventArgs m_previewTextArgs =
      new PropertyChangedEventArgs("PreviewText");

    private Document m_document;
    private string m_previewText = string.Empty;

    public ResultDocumentContentViewModel()
    {
    }

    public Document Document
    {
      get { return m_document; }
      set
      {
        if (m_document != value)
        {
          m_document = value;
          firePropertyChangedEvent(m_documentArgs);
        }
      }
    }

    public string PreviewText
    {
      get { return m_previewText; }
      set
      {
        if (!string.Equals(m_previewText, value))
        {
          m_previewText = value;
          firePropertyChangedEvent(m_previewTextArgs);
        }
      }
    }
  }
}
