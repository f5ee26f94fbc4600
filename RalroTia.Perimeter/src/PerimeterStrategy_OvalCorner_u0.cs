/*
 * Builds the test-face perimeter for an oval column at a corner. CreatePerimeter accepts only an
 * IColumnOvalModel whose EdgeType is Corner, picks one of four corners from the directions of
 * EdgeX and EdgeY, and returns null for anything else. Only the top-left geometry is computed
 * directly. The other three corners call it and then reflect or rotate every section's vectors,
 * and two of them temporarily negate the edge angles on the shared model and restore them
 * afterward. Blade trimming happens inside the top-left build, so the later transforms carry the
 * trimmed shape along.
 */
using System;
using System.Windows.Media;
using RalroTia.Contracts;
using SellaVia.Math;

namespace RalroTia.Perimeter
{
    internal class PerimeterStrategy_OvalCorner_u0 : PerimeterStrategy_Base
    {
        /// <summary>
        /// The direction pairs map as follows: X Positive with Y Negative is top-left, both
        /// Positive is top-right, both Negative is bottom-left, and X Negative with Y Positive is
        /// bottom-right. A null EdgeX or EdgeY fails every test and yields null.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            // A strategy for creating the perimeters used to create the test
            // faces for oval (SQ) columns along edges.
            // Start by making sure we have a valid model.

            var cm = model as IColumnOvalModel;

            // Make sure we have an oval column. The edge types have to be "Corner".
            if (cm == null || cm.EdgeType != EColumnLocation.Corner)
                return null;

            // Top Left
            if ((cm.EdgeX != null && cm.EdgeY != null && cm.EdgeX.Direction == EMathDirection.Positive && cm.EdgeY.Direction == EMathDirection.Negative))
            {
                return CreatePerimeter_CornerTopLeft(cm, ls);
            }
            // Top Right
            else if (cm.EdgeX != null && cm.EdgeY != null && cm.EdgeX.Direction == EMathDirection.Positive && cm.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_CornerTopRight(cm, ls);
            }
            // Bottom Left
            else if (cm.EdgeY != null && cm.EdgeX != null && cm.EdgeX.Direction == EMathDirection.Negative && cm.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePerimeter_CornerBottomLeft(cm, ls);
            }
            // Bottom Right
            else if (cm.EdgeY != null && cm.EdgeX != null && cm.EdgeX.Direction == EMathDirection.Negative && cm.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_CornerBottomRight(cm, ls);
            }
            else
                return null;
        }

        /// <summary>
        /// Builds the corner as if the longer side were horizontal: a straight run along y = -(b/2
        /// + ls) ending at x = hw, joined to an arc of radius b/2 + ls centred at (hw, 0) that
        /// sweeps Angle_u0 degrees up from 270. For x = 10, y = 4, ls = 1 this gives hw = 3 and
        /// radius 3, so the line ends at (3, -3), the arc's 270-degree point.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopLeft(IColumnOvalModel model, double ls)
        {
            // Define the return value.
            var p = new Perimeter();

            // Start by deciding what they boundries of the column are.
            var trimX = Math.Abs(model.x - model.x1) >= .0001;
            var trimY = Math.Abs(model.y - model.y1) >= .0001;

            double a, b, r1, r;
            a = model.x;
            b = model.y;
            r = model.x1;
            r1 = (model.x1 - model.y) / 2d;

            // hw is the distance from the column centre to the centre of each rounded end, half
            // the difference between the two sides.
            var hw = Math.Abs(model.x - model.y) / 2d;

            var hx = model.EdgeX.r;
            var hy = model.EdgeY.r;

            // Decide which is major radius.
            if (b > a)
            {
                // When y is the longer side the roles swap, so b is the smaller dimension in both
                // cases and sets the arc radius.
                a = model.y;
                b = model.x;
                r = model.y1;
                r1 = (model.y1 - model.x) / 2d;
                hw = Math.Abs(model.x - model.y) / 2d;
                hx = model.EdgeY.r;
                hy = model.EdgeX.r;
            }

            // Start at the far point (tangent) on the left, and move horizontally to the next point.
            var lineSection = new LineSection(hw - model.L1_u0, -(b / 2d + ls), hw, -(b / 2d + ls));
            p.Sections.Add(lineSection);
            var arc = new ArcSection(hw, 0d, b / 2d + ls, 270d, 270d + model.Angle_u0);
            p.Sections.Add(arc);

            // Do some switcharoo math to get this to work.
            if (model.y > model.x)
            {
                // A column taller than wide has been built lying on its side. Rotating 90 degrees
                // and then flipping y maps (x, y) to (-y, -x), so the arc centre (hw, 0) moves to
                // (0, -hw).
                var m = Matrix.Identity;
                m.Rotate(90d);
                var m2 = new Matrix(1, 0, 0, -1, 0, 0);
                m = m * m2;
                foreach (var item in p.Sections)
                {
                    if (item is ILineSection)
                    {
                        lineSection = item as LineSection;
                        m.TransformVector2D(lineSection.DirectionVector);
                        m.TransformVector2D(lineSection.StartVector);
                        m.TransformVector2D(lineSection.EndVector);
                    }
                    else if (item is IArcSection)
                    {
                        arc = item as ArcSection;
                        m.TransformVector2D(arc.CenterVector);
                        m.TransformVector2D(arc.StartVector);
                        m.TransformVector2D(arc.EndVector);
                        // The combined map is a reflection, which reverses the direction an arc is
                        // traversed, so its start and end points are exchanged after transforming;
                        // line sections keep their endpoints.
                        var oldX = arc.StartVector.X;
                        var oldY = arc.StartVector.Y;
                        arc.StartVector.X = arc.EndVector.X;
                        arc.StartVector.Y = arc.EndVector.Y;
                        arc.EndVector.X = oldX;
                        arc.EndVector.Y = oldY;
                    }
                }
            }

            // Do x first.
            if (trimX)
            {
                // Trimming comes after the reorientation above, so the trim segments are in the
                // column's own x/y frame. The Y trim works on the result of the X trim.
                p = TrimBladeColumnX(model, ls, p);
            }

            // Do Y second.
            if (trimY)
            {
                p = TrimBladeColumnY(model, ls, p);
            }

            return p;
        }

        private IPerimeter CreatePerimeter_CornerTopRight(IColumnOvalModel model, double ls)
        {
            // Both edge angles on the shared model are negated only for the top-left build and
            // flipped back right after it, so the caller's model ends with its original angles.
            model.EdgeX.Angle = model.EdgeX.Angle * -1d;
            model.EdgeY.Angle = model.EdgeY.Angle * -1d;
            var p = CreatePerimeter_CornerTopLeft(model, ls);

            // Revert variable changes.
            model.EdgeX.Angle = model.EdgeX.Angle * -1d;
            model.EdgeY.Angle = model.EdgeY.Angle * -1d;

            // Cast a mirror.
            var m2 = new Matrix(-1, 0, 0, 1, 0, 0);
            // The matrix maps (x, y) to (-x, y), mirroring the top-left result across the y axis.
            // Because this is a reflection, arc start and end are swapped as well.
            foreach (var item in p.Sections)
            {
                if (item is ILineSection)
                {
                    var lineSection = item as ILineSection;
                    m2.TransformVector2D(lineSection.DirectionVector);
                    m2.TransformVector2D(lineSection.StartVector);
                    m2.TransformVector2D(lineSection.EndVector);
                }
                else if (item is IArcSection)
                {
                    var arc = item as IArcSection;
                    m2.TransformVector2D(arc.CenterVector);
                    m2.TransformVector2D(arc.StartVector);
                    m2.TransformVector2D(arc.EndVector);
                    var oldX = arc.StartVector.X;
                    var oldY = arc.StartVector.Y;
                    arc.StartVector.X = arc.EndVector.X;
                    arc.StartVector.Y = arc.EndVector.Y;
                    arc.EndVector.X = oldX;
                    arc.EndVector.Y = oldY;
                }
            }

            return p;
        }

        private IPerimeter CreatePerimeter_CornerBottomLeft(IColumnOvalModel model, double ls)
        {
            // Uses the same temporary angle negation as the top-right case.
            model.EdgeX.Angle = model.EdgeX.Angle * -1d;
            model.EdgeY.Angle = model.EdgeY.Angle * -1d;
            var p = CreatePerimeter_CornerTopLeft(model, ls);

            model.EdgeX.Angle = model.EdgeX.Angle * -1d;
            model.EdgeY.Angle = model.EdgeY.Angle * -1d;
            // Maps (x, y) to (x, -y). This is again a reflection, so arcs get their start and end
            // exchanged.
            var m2 = new Matrix(1, 0, 0, -1, 0, 0);
            foreach (var item in p.Sections)
            {
                if (item is ILineSection)
                {
                    var lineSection = item as ILineSection;
                    m2.TransformVector2D(lineSection.DirectionVector);
                    m2.TransformVector2D(lineSection.StartVector);
                    m2.TransformVector2D(lineSection.EndVector);
                }
                else if (item is IArcSection)
                {
                    var arc = item as IArcSection;
                    m2.TransformVector2D(arc.CenterVector);
                    m2.TransformVector2D(arc.StartVector);
                    m2.TransformVector2D(arc.EndVector);
                    var oldX = arc.StartVector.X;
                    var oldY = arc.StartVector.Y;
                    arc.StartVector.X = arc.EndVector.X;
                    arc.StartVector.Y = arc.EndVector.Y;
                    arc.EndVector.X = oldX;
                    arc.EndVector.Y = oldY;
                }
            }

            return p;
        }

        private IPerimeter CreatePerimeter_CornerBottomRight(IColumnOvalModel model, double ls)
        {
            // No angle negation here. The result is turned half a turn, (x, y) to (-x, -y), and
            // because a rotation keeps the sweep direction, arc endpoints stay as they are.
            var p = CreatePerimeter_CornerTopLeft(model, ls);

            var m2 = new Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var item in p.Sections)
            {
                if (item is ILineSection)
                {
                    var lineSection = item as ILineSection;
                    m2.TransformVector2D(lineSection.DirectionVector);
                    m2.TransformVector2D(lineSection.StartVector);
                    m2.TransformVector2D(lineSection.EndVector);
                }
                else if (item is IArcSection)
                {
                    var arc = item as IArcSection;
                    m2.TransformVector2D(arc.CenterVector);
                    m2.TransformVector2D(arc.StartVector);
                    m2.TransformVector2D(arc.EndVector);
                }
            }

            return p;
        }

        /// <summary>
        /// Passes Trim the origin and a horizontal segment at y = -(y/2 + ls) between x = halfDiff
        /// and x = -halfDiff, where halfDiff is half of |x - x1|. Only this lower side is trimmed.
        /// With x = 10, x1 = 6, y = 4, ls = 1 the segment joins (2, -3) and (-2, -3).
        /// </summary>
        private Perimeter TrimBladeColumnX(IColumnRectangleModel model, double ls, Perimeter perimeter)
        {
            var origin = new Vector2D();

            // 1. Trim out the false edge.
            var halfDiff = Math.Abs(model.x - model.x1) / 2d;
            var halfHeight = model.y / 2d;
            var tl = new Vector2D(-halfDiff, (halfHeight + ls));
            var tr = new Vector2D(halfDiff, (halfHeight + ls));

            tl.Negate();
            tr.Negate();

            perimeter = Trim(perimeter, origin, tl, tr);

            return perimeter;
        }

        /// <summary>
        /// Passes Trim a vertical segment at x = x/2 + ls between y = halfHeight and y =
        /// -halfHeight, where halfHeight is half of |y - y1|. For x = 4, y = 10, y1 = 6, ls = 1 it
        /// joins (3, 2) and (3, -2).
        /// </summary>
        private Perimeter TrimBladeColumnY(IColumnRectangleModel model, double ls, Perimeter perimeter)
        {
            var origin = new Vector2D();

            // 1. Trim out the false edge.
            var halfHeight = Math.Abs(model.y - model.y1) / 2d;
            var halfDiff = model.x / 2d;
            var tl = new Vector2D(-halfDiff - ls, -halfHeight);
            var tr = new Vector2D(-halfDiff - ls, halfHeight);

            tl.Negate();
            tr.Negate();

            perimeter = Trim(perimeter, origin, tl, tr);

            return perimeter;
        }
    }
}
