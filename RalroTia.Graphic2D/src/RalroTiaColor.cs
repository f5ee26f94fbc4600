/*
 * Holds the shared colors used when drawing the 2D view. Line colors are opaque, and several fill
 * colors reuse a line color's RGB with a low alpha so that filled areas stay see-through. The
 * fields are writable statics, so assigning one anywhere in the assembly changes it for every
 * later draw.
 */
using System.Drawing;

namespace RalroTia.Graphic2D
{
    internal static class RalroTiaColor
    {

        public static Color ColumnLineColor = Color.FromArgb(0x00, 0x61, 0xAE);

        /// <summary>
        /// The four-argument FromArgb puts alpha first, so an alpha of 55 out of 255 gives the
        /// column fill the outline's blue at roughly a fifth of full opacity.
        /// </summary>
        public static Color ColumnFillColor = Color.FromArgb(55, 0x00, 0x61, 0xAE);
        public static Color DimLineColor = Color.FromArgb(0x00, 0x61, 0xAE);

        public static Color RasterLineColor = Color.FromArgb(209, 207, 204);

        public static Color SlabLineColor = Color.FromArgb(0x00, 0x61, 0xAE);

        public static Color SlabFillColor = Color.FromArgb(10, 0x00, 0x61, 0xAE);
        public static Color EdgeLineColor = Color.FromArgb(0x00, 0x61, 0xAE);

        /// <summary>
        /// With three arguments the values are red, green and blue at full opacity, so 255 is red
        /// here and not an alpha value.
        /// </summary>
        public static Color Perimeteru0LineColor = Color.FromArgb(255, 0x61, 0xAE);

        public static Color Perimeteru1LineColor = Color.FromArgb(149, 7, 20);

        public static Color PerimeteruOutLineColor = Color.FromArgb(149, 7, 20);
        public static Color MainRailLineColor = Color.FromArgb(0x00, 0x61, 0xAE);

        public static Color MainRailFillColor = Color.FromArgb(10, 0x00, 0x61, 0xAE);

        public static Color SecondaryRailLineColor = Color.FromArgb(140, 97, 174);

        /// <summary>
        /// An alpha of 155 makes this fill cover far more than the slab, main rail and anchor
        /// fills, which use an alpha of 10.
        /// </summary>
        public static Color SecondaryRailFillColor = Color.FromArgb(155, 140, 97, 174);

        public static Color AnchorLineColor = Color.FromArgb(0x00, 0x61, 0xAE);

        public static Color AnchorFillColor = Color.FromArgb(10, 0, 97, 174);

        public static Color CoordinateSystemColor = Color.FromArgb(0x00, 0x61, 0xAE);
        public static Color ConstructiveRailLineColor = Color.FromArgb(140, 97, 174);

        public static Color ConstructiveRailFillColor = Color.FromArgb(155, 244, 245, 174);

        public static Color CoordinateSystemLineColor = Color.FromArgb(0x00, 0x61, 0xAE);

        public static Color OpeningLineColor = Color.FromArgb(0x00, 0x61, 0xAE);

        /// <summary>
        /// This fill is opaque white, so whatever it fills hides everything beneath it.
        /// </summary>
        public static Color OpeningFillColor = Color.FromArgb(255, 255, 255);

        public static Color TangenteLineColor = Color.Red;

        public static Color ErrorLineColor = Color.FromArgb(255, 0, 0);

        public static Color ErrorFillColor = Color.FromArgb(25, 255, 0, 0);

        public static Color PerimeterRowOfAnchorsLineColor = Color.FromArgb(0x11, 0xB2, 0xFF);
    }
}
