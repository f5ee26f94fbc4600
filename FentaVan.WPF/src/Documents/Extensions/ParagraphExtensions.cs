using System.Drawing;
using FentaVan.Documents.Model;
using FentaVan.Extensions;

namespace FentaVan.Documents.Extensions
{
    public static class ParagraphExtensions
    {
        /// <summary>
        /// Ends the current line.
        /// </summary>
        public static void AddLine(this Paragraph paragraph)
        {
            paragraph.ThrowIfNull(nameof(paragraph));
            paragraph.Elements.Add(new DocumentLineBreak());
        }

        /// <summary>
        /// Adds the text in the default format and ends the line.
        /// </summary>
        public static void AddLine(this Paragraph paragraph, string text)
        {
            paragraph.ThrowIfNull(nameof(paragraph));
            paragraph.Elements.Add(new DocumentSpan { Text = text });
            paragraph.Elements.Add(new DocumentLineBreak());
        }

        /// <summary>
        /// Adds the text in the given colour, bold or not, and ends the line.
        /// </summary>
        public static void AddLine(this Paragraph paragraph, string text, Color color, bool isBold)
        {
            paragraph.ThrowIfNull(nameof(paragraph));
            paragraph.Elements.Add(new DocumentSpan { Text = text, Color = color, IsBold = isBold });
            paragraph.Elements.Add(new DocumentLineBreak());
        }
    }
}
