namespace FentaVan.ViewGraphic
{
    /// <summary>
    /// A group of drawing objects that is placed into a picture as one part.
    /// </summary>
    public class vp_PartPicture
    {
    }

    /// <summary>
    /// The window onto a picture: its scale and the area shown.
    /// </summary>
    public class vp_Viewport
    {
    }
}
