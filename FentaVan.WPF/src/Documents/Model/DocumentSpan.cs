using System.Drawing;

namespace FentaVan.Documents.Model
{
    /// <summary>
    /// A run of text with one format. A font size of 0 and an empty colour mean the document's
    /// defaults.
    /// </summary>
    public class DocumentSpan : DocumentElement
    {
        public string Text { get; set; }

        public bool IsBold { get; set; }

        public bool IsItalic { get; set; }

        /// <summary>
        /// Set lower, as the index of a variable name.
        /// </summary>
        public bool IsSubscript { get; set; }

        public double FontSize { get; set; }

        public Color Color { get; set; }
    }
}
