namespace SellaVia
{
    /// <summary>
    /// The physical printer a report goes to.
    /// </summary>
    public class Print_PHYSICAL
    {
    }

    /// <summary>
    /// The frame of a printed page: header, footer and the area between them.
    /// </summary>
    public class PageFrame
    {
    }
}
