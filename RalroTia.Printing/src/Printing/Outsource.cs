/*
 * Draws the fixed frame of one printed page in millimetre units. It places three lines of
 * identifying text at the top left and a logo scaled to fit the top right of the header. It then
 * draws a rule under the header and a page number centred below the bottom margin. Every position
 * is taken from the caller's margin bounds and header height.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace RalroTia.Printing
{

    /// <summary>
    /// Print Events (NEW)
    /// </summary>
    public static class Outsource
    {
        /// <summary>
        /// Zeichnet den Seitenrahmen für das aktuelle Papierformat
        /// </summary>
        /// <param name="e">print page arguments</param>
        /// <param name="page">page number</param>
        /// <param name="headerHeight">height of the header</param>
        /// <param name="font">font</param>
        /// <param name="marginBounds">margin bounds of the page</param>
        public static void DrawLayout(PrintPageEventArgs e, int page, float headerHeight, Font font, Rectangle marginBounds)
        {
           
            // From here on, the margin-bound coordinates and the pen width are read as
            // millimetres, at scale 1.
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            e.Graphics.PageScale = 1.0f;

            using (var myPen = new Pen(Color.Black, 0.25f))
            {
                // Grösse des Rahmens
                var hd = headerHeight;
                // The logo may be at most 40 mm wide.
                var bd = (float)40.0;

                // The line height of this font steps the three text lines down one below another.
                var lh = e.Graphics.MeasureString(Ressources.PrintingRessource.WeltetorBuildingProducts, font).Height;

                e.Graphics.DrawString(Ressources.PrintingRessource.WeltetorBuildingProducts, font,
                           Brushes.Black, new PointF(marginBounds.Left,
                            marginBounds.Top));

                e.Graphics.DrawString("www.examplefixings.example", font,
                          Brushes.Black, new PointF(marginBounds.Left,
                            marginBounds.Top + lh));

                e.Graphics.DrawString("info@examplefixings.example", font,
                          Brushes.Black, new PointF(marginBounds.Left,
                            marginBounds.Top + 2 * lh));

                var _WeltetorLogo = Ressources.PrintingRessource.Weltetor_Logo;

                // oben rechts: Logo:
                float wid = Convert.ToSingle((_WeltetorLogo.Width / _WeltetorLogo.HorizontalResolution) * 25.4);
                // Turns the logo's pixel size into millimetres: pixels / dpi gives inches, and
                // times 25.4 gives mm. For example, 600x300 px at 300 dpi gives 50.8 x 25.4 mm.
                float hei = Convert.ToSingle((_WeltetorLogo.Height / _WeltetorLogo.VerticalResolution) * 25.4);


                // Picks the tighter factor so the logo fits both limits with a 1 mm clearance.
                // With a 20 mm header, the 50.8 x 25.4 mm logo gives min(39/50.8, 19/25.4) =
                // 0.748, so it is drawn at about 38.0 x 19.0 mm.
                var ratio = System.Math.Min((bd - 1) / wid, (hd - 1) / hei);

                // Both sides are scaled by the same factor, which keeps the aspect ratio.
                wid *= ratio;
                hei *= ratio;

                // The right edge of the logo sits on the right margin. The rounding to whole
                // millimetres comes from the integer Rectangle.
                Rectangle _WeltetorRect = new Rectangle(Convert.ToInt32(marginBounds.Right - wid),
                    Convert.ToInt32(marginBounds.Top),
                    Convert.ToInt32(wid),
                    Convert.ToInt32(hei));

                // The full source image, given in pixels, is stretched into the target rectangle,
                // which is in millimetres.
                e.Graphics.DrawImage(_WeltetorLogo, _WeltetorRect, 0, 0, Convert.ToInt32(_WeltetorLogo.Width), Convert.ToInt32(_WeltetorLogo.Height), GraphicsUnit.Pixel);

                // The header rule runs across the full margin width, exactly one header height
                // below the top margin.
                var start = new PointF(marginBounds.Left, marginBounds.Top + hd);
                var end = new PointF(start.X + marginBounds.Width, start.Y);

                e.Graphics.DrawLine(myPen, start, end);


                var _PageString = string.Format("Page {0}", page);

                // Centres the label horizontally: left + (margin width − text width) / 2. It is
                // placed 1 mm below the bottom margin, outside the content area.
                var _PageStringPoint = new PointF(marginBounds.Left + (marginBounds.Right - marginBounds.Left -
                        e.Graphics.MeasureString(_PageString, font).Width)
                            / 2,
                   marginBounds.Bottom + 1);

                e.Graphics.DrawString(_PageString, font,
                           Brushes.Black, new PointF(_PageStringPoint.X, _PageStringPoint.Y));
            }

        }


    }

}
