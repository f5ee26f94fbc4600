namespace FentaVan.Documents.Model
{
    /// <summary>
    /// An inline element of a <see cref="Paragraph"/>.
    /// </summary>
    public abstract class DocumentElement
    {
    }
}
