using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using Model = FentaVan.Documents.Model;

namespace RalroTia.Views
{
    /// <summary>
    /// Shows a FentaVan document (the result pane's report) as a flow document: a paragraph per
    /// paragraph, a run per span (bold, italic, the index of a formula set lower, size and colour)
    /// and a line break per line break. Binding is one-way.
    /// </summary>
    public class DocumentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var document = value as Model.Document;
            if (document == null)
            {
                return null;
            }

            var flowDocument = new FlowDocument();
            foreach (var paragraph in document.Paragraphs)
            {
                var block = new Paragraph();
                foreach (var element in paragraph.Elements)
                {
                    var span = element as Model.DocumentSpan;
                    if (span == null)
                    {
                        block.Inlines.Add(new LineBreak());
                        continue;
                    }

                    var run = new Run(span.Text);
                    if (span.IsBold)
                    {
                        run.FontWeight = FontWeights.Bold;
                    }
                    if (span.IsItalic)
                    {
                        run.FontStyle = FontStyles.Italic;
                    }
                    if (span.IsSubscript)
                    {
                        run.BaselineAlignment = BaselineAlignment.Subscript;
                    }
                    // A size of 0 and an empty colour keep the document's defaults.
                    if (span.FontSize > 0)
                    {
                        run.FontSize = span.FontSize;
                    }
                    if (!span.Color.IsEmpty)
                    {
                        run.Foreground = new SolidColorBrush(Color.FromArgb(span.Color.A, span.Color.R, span.Color.G, span.Color.B));
                    }
                    block.Inlines.Add(run);
                }
                flowDocument.Blocks.Add(block);
            }
            return flowDocument;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
