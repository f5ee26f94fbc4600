/*
 * Builds the test-face perimeter for an oval column lying along one edge. CreatePerimeter reads
 * the edge type and directions from InnerPerimeterAdditionalProperties and returns null unless
 * EdgeType is Edge and exactly one of EdgeX and EdgeY is set. Only the top edge is built directly,
 * with separate builders depending on whether y exceeds x. Bottom rotates that result half a turn.
 * Left and right temporarily swap the model's x/x1 with y/y1, build the top edge, restore the
 * model, and then rotate a quarter turn one way or the other. Every transform here is a rotation,
 * so arcs keep their start and end order.
 */
using RalroTia.Contracts;
using System;
using System.Linq;
using System.Windows.Media;
using SellaVia.Math;

namespace RalroTia.Perimeter
{
    internal class PerimeterStrategy_OvalEdge_u0 : PerimeterStrategy_Base
    {
        /// <summary>
        /// A model that is not an IColumnOvalModel switches on None and falls to the default null.
        /// EdgeX Positive gives top and Negative gives bottom; EdgeY Negative gives left and
        /// Positive gives right.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            //important property is the edge type in the innerPerimeterAdditionalProperties

            switch (model is IColumnOvalModel ? (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeType : EColumnLocation.None)
            {

                // Top Edge
                case EColumnLocation.Edge when (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeX != null && (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeY == null && (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive:
                    return CreatePerimeter_EdgeTop(model as IColumnOvalModel, ls);

                // Bottom Edge
                case EColumnLocation.Edge when (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeX != null && (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeY == null && (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative:
                    return CreatePerimeter_EdgeBottom(model as IColumnOvalModel, ls);

                // Left Edge
                case EColumnLocation.Edge when (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeX == null && (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeY != null && (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative:
                    return CreatePerimeter_EdgeLeft(model as IColumnOvalModel, ls);

                // Right Edge
                case EColumnLocation.Edge when (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeX == null && (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeY != null && (model as IColumnOvalModel).InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive:
                    return CreatePerimeter_EdgeRight(model as IColumnOvalModel, ls);

                default:
                    return null;
            }
        }

        private IPerimeter CreatePerimeter_EdgeTop(IColumnOvalModel model, double ls)
        {
            var cm = model;
            if (cm == null)
                return null;

            // This is the top.
            if (cm.y > cm.x)
            {
                return CreatePerimeter_EdgeTop_B_GT_A(model, ls);
            }

            // Equal x and y also take this path.
            return CreatePerimeter_EdgeTop_A_GE_B(model, ls);

        }

        /// <summary>
        /// Builds the flat edge with the longer side horizontal: an arc of radius b/2 + ls centred
        /// at (-hw, 0) that ends at 270 degrees, the straight run at y = -radius, and a mirrored
        /// arc centred at (hw, 0) that starts at 270 degrees.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeTop_A_GE_B(IColumnOvalModel model, double ls)
        {
            var cm = model;
            if (cm == null)
                return null;

            var p = new Perimeter();

            // 1. Assume all blades are normal.
            // L + h/2
            var innerX = cm.x / 2d;
            var innerY = cm.y / 2d;

            // Start by deciding what they boundries of the column are.
            var trimX = Math.Abs(cm.x - cm.x1) >= 0.0001;

            double a, b, r1, r;
            a = cm.x;
            b = cm.y;
            r = cm.x1;
            r1 = (cm.x1 - cm.y) / 2d;

            var hw = Math.Abs(cm.x - cm.y) / 2d;

            // Decide which is major radius.
            if (b > a)
            {
                a = cm.y;
                b = cm.x;
                r = cm.y1;
                r1 = (cm.y1 - cm.x) / 2d;
            }

            var radius = b / 2d + ls;

            // OK, the focus in on the arc sectors. The horizontal lines come in between.
            var arc = new ArcSection(-hw, 0d, radius, 270d - (model as IColumnOvalModel).Angle_u0, 270.0d);
            p.Sections.Add(arc);

            //// Do the tops of the quadrants.
            if (trimX)
            {
                // With trimming, the run is split into two pieces, each r1 long and starting under
                // an arc centre. This leaves a central gap of half-width hw - r1, which works out
                // to (x - x1)/2. For x = 10, x1 = 8, y = 4, ls = 1 the values are hw = 3, r1 = 2
                // and radius = 3, giving pieces from 1 to 3 and from -3 to -1 at y = -3.
                LineSection line = new LineSection(new Vector2D(hw - r1, -radius), new Vector2D(hw, -radius));
                p.Sections.Add(line);
                // Second Half
                line = new LineSection(new Vector2D(-hw, -radius), new Vector2D(-hw + r1, -radius));
                p.Sections.Add(line);
            }
            else
            {
                LineSection line = new LineSection(new Vector2D(-hw, -radius), new Vector2D(hw, -radius));
                p.Sections.Add(line);
            }

            arc = new ArcSection(hw, 0d, radius, 270, 270d + (model as IColumnOvalModel).Angle_u0);
            p.Sections.Add(arc);

            // Do x first.
            if (trimX)
            {
                // TrimBladeColumnX is given the same gap. In the example, halfDiff = |10 - 8| / 2
                // = 1, so its negated segment runs from (1, -3) to (-1, -3), exactly the interval
                // the split left open.
                p = TrimBladeColumnX(model, ls, p);
            }

            return p;
        }

        /// <summary>
        /// Handles a column taller than wide, so b = x. It builds a vertical line at x = -(b/2 +
        /// ls) from y = L1_u0 - hw down to y = -hw, then an arc of radius b/2 + ls centred at (0,
        /// -hw) between 180 and 0 degrees, then the mirror of the first line at x = b/2 + ls.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeTop_B_GT_A(IColumnOvalModel model, double ls)
        {
            var cm = model;
            if (cm == null)
                return null;

            var p = new Perimeter();

            // 1. Assume all blades are normal.
            // L + h/2
            // Define the x and y values from the middle of the support.
            var a = cm.y;
            var b = cm.x;

            var hw = Math.Abs(cm.x - cm.y) / 2d;

            // Decide which is major, minor radius.
            if (b > a)
            {
                a = cm.y;
                b = cm.x;
            }

            var xx = b / 2d + ls;

            // arcEndVector ends as (-b/2, -hw), and adding (-ls, 0) pushes it out by the influence
            // distance. For x = 4, y = 10, ls = 1 that gives arco = (-3, -3), which is the arc's
            // 180-degree point around (0, -3).
            Vector2D arcEndVector = new Vector2D(b / 2d, 0);
            arcEndVector.Negate();
            arcEndVector.Y = arcEndVector.Y - hw;

            Vector2D influenceRadii = new Vector2D(ls, 0);
            influenceRadii.Negate();

            Vector2D arco = arcEndVector + influenceRadii;

            Vector2D i = new Vector2D(arco.X, (model as IColumnOvalModel).L1_u0 - hw);
            LineSection line = new LineSection(i.X, i.Y, arco.X, arco.Y);
            p.Sections.Add(line);

            ArcSection arc = new ArcSection(0, -hw, xx, 180d, 0d);
            p.Sections.Add(arc);

            // Negating only X mirrors the first line across the y axis, so in the example this
            // line ends at (3, -3), the arc's 0-degree point.
            line = new LineSection(-i.X, i.Y, -arco.X, arco.Y);
            p.Sections.Add(line);

            return p;
        }

        private IPerimeter CreatePerimeter_EdgeBottom(IColumnOvalModel model, double ls)
        {
            var p = CreatePerimeter_EdgeTop(model, ls);

            // A half-turn rotation, mapping (x, y) to (-x, -y).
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

        private IPerimeter CreatePerimeter_EdgeLeft(IColumnOvalModel model, double ls)
        {
            // Build them.
            var a = model.x;
            // The original x and x1 are held in a and b, and x/x1 and y/y1 are exchanged so the
            // top-edge builder sees the column with its sides swapped. Because the model is
            // shared, the values are put back after the build.
            var b = model.x1;
            model.x = model.y;
            model.x1 = model.y1;
            model.y = a;
            model.y1 = b;
            var p = CreatePerimeter_EdgeTop(model, ls);

            // Fix them.
            model.y = model.x;
            // Restoring y before x matters, because model.x still holds the original y until it is
            // overwritten from a.
            model.y1 = model.x1;
            model.x = a;
            model.x1 = b;

            // Switcheroo.
            var m2 = Matrix.Identity;
            // Rotate(90) maps (x, y) to (-y, x), so the top builder's lowest point (0, -radius)
            // lands at (radius, 0).
            m2.Rotate(90d);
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

        private IPerimeter CreatePerimeter_EdgeRight(IColumnOvalModel model, double ls)
        {
            var a = model.x;
            var b = model.x1;
            model.x = model.y;
            model.x1 = model.y1;
            model.y = a;
            model.y1 = b;
            var p = CreatePerimeter_EdgeTop(model, ls);
            model.y = model.x;
            model.y1 = model.x1;
            model.x = a;
            model.x1 = b;

            var m2 = Matrix.Identity;
            m2.Rotate(90d);

            // WPF matrix products apply left to right, so points are negated first and then
            // rotated: (x, y) becomes (y, -x). The point (0, -radius) lands at (-radius, 0), which
            // is the left result turned half a turn.
            m2 = new Matrix(-1, 0, 0, -1, 0, 0) * m2;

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
        /// Trims twice, each call working on the previous result. The first uses the segment at y =
        /// y/2 + ls between x = -halfDiff and x = halfDiff, and the second uses its negation at y =
        /// -(y/2 + ls).
        /// </summary>
        private Perimeter TrimBladeColumnX(IColumnRectangleModel model, double ls, Perimeter perimeter)
        {
            var origin = new Vector2D();

            // 1. Trim out the false edge.
            var halfDiff = Math.Abs(model.x - model.x1) / 2d;
            var halfHeight = model.y / 2d;
            var tl = new Vector2D(-halfDiff, (halfHeight + ls));
            var tr = new Vector2D(halfDiff, (halfHeight + ls));

            perimeter = Trim(perimeter, origin, tl, tr);
            tl.Negate();
            tr.Negate();

            perimeter = Trim(perimeter, origin, tl, tr);

            return perimeter;
        }

        private Perimeter TrimBladeColumnY(IColumnRectangleModel model, double ls, Perimeter perimeter)
        {
            var origin = new Vector2D();

            // 1. Trim out the false edge.
            var halfHeight = Math.Abs(model.y - model.y1) / 2d;
            var halfDiff = model.x / 2d;
            var tl = new Vector2D(-halfDiff - ls, -halfHeight);
            var tr = new Vector2D(-halfDiff - ls, halfHeight);

            perimeter = Trim(perimeter, origin, tl, tr);
            tl.Negate();
            tr.Negate();

            perimeter = Trim(perimeter, origin, tl, tr);

            return perimeter;
        }
    }
}
