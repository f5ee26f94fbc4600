/*
 * Builds the critical shear perimeter around an oval column from arc and line sections set out by
 * ls from the column outline. Equal x and y give a circle made of two half arcs. Otherwise the
 * shape is laid out with its longer side along X: two end arcs joined by straight lines, which
 * shrink to two short pieces per side when x1 or y1 differ from x or y. When y exceeds x, the
 * finished sections are rotated 90 degrees so the long side runs along Y.
 */
namespace RalroTia.Perimeter
{
    using System;
    using System.Windows.Media;
    using SellaVia.Math;
    using RalroTia.Contracts;

    /// <summary>
    /// Oval internal column shear perimeter generation strategy.
    /// </summary>
    internal class PerimeterStrategy_OvalInternal : PerimeterStrategy_Base
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PerimeterStrategy_OvalInternal" /> class.
        /// </summary>
        public PerimeterStrategy_OvalInternal()
            : base()
        {
        }
        #endregion

        /// <summary>
        /// Obtains the shear perimeter.
        /// </summary>
        /// <param name="model">The base model.</param>
        /// <param name="ls">The distance between the critical shear perimeter at and the support axis of columns (ls).</param>
        /// <returns>
        /// The calculated perimeter; otherwise, <see langword="null" />
        /// </returns>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            // Models that are not IColumnOvalModel get null, so callers must handle a missing
            // perimeter.
            var obj = model as IColumnOvalModel;
            if (obj == null)
            {
                return null;
            }

            var perimeter = new Perimeter();

            // Sides within 0.001 of each other count as a circle of radius x/2 plus ls, drawn as
            // two half arcs about the origin. This path returns before the rotation below, which a
            // circle does not need.
            if (Math.Abs(obj.x - obj.y) < 0.001)
            {
                var radius = obj.x / 2;
                var arc = new ArcSection(0, 0, radius + ls, 0, 180);
                perimeter.Sections.Add(arc);

                arc = new ArcSection(0, 0, radius + ls, 180, 0);
                perimeter.Sections.Add(arc);

                return perimeter;
            }

            var wHalf = obj.x / 2;
            var hHalf = obj.y / 2;

            // Each side is compared with x1 or y1 to within 0.0001; only when both match is each
            // straight edge one full line.
            var isxp0y0 = Math.Abs(obj.x - obj.x1) < 0.0001;
            var isyp0y0 = Math.Abs(obj.y - obj.y1) < 0.0001;
            if (isxp0y0 && isyp0y0)
            {
                double width = obj.x;
                double height = obj.y;

                // dl is half the difference of the sides, the offset of each end-arc centre along
                // X. The swap below makes height the shorter side, so the arcs always use it.
                // Example: x 600, y 400, ls 200 gives dl 100 and distance 400, arcs at (100, 0)
                // and (-100, 0), lines from -100 to 100 at y 400 and -400.
                var dl = Math.Abs(obj.x - obj.y) / 2;

                if (height > width)
                {
                    width = obj.y;
                    height = obj.x;
                }

                var distance = (height / 2) + ls;
                // The right arc spans -90 to 90 degrees and the left one 90 to 270, so their ends
                // sit at y equal to plus or minus distance, where the lines join them.
                var arc = new ArcSection(dl, 0, distance, -90, 90);
                perimeter.Sections.Add(arc);

                arc = new ArcSection(-dl, 0, distance, 90, 270);
                perimeter.Sections.Add(arc);

                var line = new LineSection(
                    new Vector2D(-dl, distance),
                    new Vector2D(dl, distance));
                perimeter.Sections.Add(line);

                line = new LineSection(
                    new Vector2D(-dl, -distance),
                    new Vector2D(dl, -distance));
                perimeter.Sections.Add(line);
            }
            else
            {
                double width = obj.x;
                double height = obj.y;
                // vheight is half of x1 less y, or of y1 less x after the swap. Each straight edge
                // keeps only a vheight-long piece next to each arc. Example: x 600, y 400, x1 500
                // gives vheight 50 and dl 100, so the pieces run from 50 to 100 and from -100 to
                // -50, with -50 to 50 left open.
                double vheight = (obj.x1 - obj.y) / 2;
                var dl = Math.Abs(obj.x - obj.y) / 2;

                if (height > width)
                {
                    width = obj.y;
                    height = obj.x;
                    vheight = (obj.y1 - obj.x) / 2;
                }

                var distance = (height / 2) + ls;
                var arc = new ArcSection(dl, 0, distance, -90, 90);
                perimeter.Sections.Add(arc);

                arc = new ArcSection(-dl, 0, distance, 90, 270);
                perimeter.Sections.Add(arc);

                var line = new LineSection(
                    new Vector2D(dl - vheight, distance),
                    new Vector2D(dl, distance));
                perimeter.Sections.Add(line);

                line = new LineSection(
                    new Vector2D(-dl, distance),
                    new Vector2D(-dl + vheight, distance));
                perimeter.Sections.Add(line);

                line = new LineSection(
                    new Vector2D(dl - vheight, -distance),
                    new Vector2D(dl, -distance));
                perimeter.Sections.Add(line);

                line = new LineSection(
                    new Vector2D(-dl, -distance),
                    new Vector2D(-dl + vheight, -distance));
                perimeter.Sections.Add(line);
            }

            // The sections were built with the long side on X. A 90 degree rotation maps (x, y) to
            // (-y, x), so an arc centre at (dl, 0) moves to (0, dl). Only the vectors are passed
            // to the transform; arc radii are not.
            if (obj.y > obj.x)
            {
                var transform = Matrix.Identity;
                transform.Rotate(90d);

                foreach (var section in perimeter.Sections)
                {
                    if (section is ILineSection)
                    {
                        var lineSection = section as LineSection;
                        Extensions.TransformVector2D(transform, (Vector2D)lineSection.DirectionVector);
                        Extensions.TransformVector2D(transform, lineSection.StartVector);
                        Extensions.TransformVector2D(transform, lineSection.EndVector);
                    }
                    else if (section is IArcSection)
                    {
                        var arc = section as ArcSection;
                        Extensions.TransformVector2D(transform, arc.CenterVector);
                        Extensions.TransformVector2D(transform, arc.StartVector);
                        Extensions.TransformVector2D(transform, arc.EndVector);
                    }
                }
            }

            return perimeter;
        }
    }
}
