namespace FentaVan.Documents.Model
{
    /// <summary>
    /// Ends the current line of a <see cref="Paragraph"/>.
    /// </summary>
    public class DocumentLineBreak : DocumentElement
    {
    }
}
