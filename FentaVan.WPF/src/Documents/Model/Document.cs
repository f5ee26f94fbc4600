using System.Collections.Generic;

namespace FentaVan.Documents.Model
{
    /// <summary>
    /// A text document for on-screen reports: a list of paragraphs, shown in order by the view
    /// that renders it.
    /// </summary>
    public class Document
    {
        public Document()
        {
            Paragraphs = new List<Paragraph>();
        }

        public Document(Paragraph paragraph)
            : this()
        {
            Paragraphs.Add(paragraph);
        }

        public IList<Paragraph> Paragraphs { get; private set; }
    }
}
