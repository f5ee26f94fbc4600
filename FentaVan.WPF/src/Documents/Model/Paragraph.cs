using System.Collections.Generic;

namespace FentaVan.Documents.Model
{
    /// <summary>
    /// A paragraph: text spans and line breaks in reading order.
    /// </summary>
    public class Paragraph
    {
        public Paragraph()
        {
            Elements = new List<DocumentElement>();
        }

        public IList<DocumentElement> Elements { get; private set; }
    }
}
