/*
 * Builds the outline of a rectangular model at a corner, set outward by ls. CreatePerimeter picks
 * one of four layouts from the directions of EdgeX and EdgeY. The top-left builder draws the
 * layout directly, and the other three call it and then mirror or turn every section through a WPF
 * matrix. Two of those briefly negate the edge angles on the caller's model and restore them after
 * the call.
 */
using FentaVan;
using FentaVan.Converter;
using SellaVia.Math;
using RalroTia.Contracts;
using System;

namespace RalroTia.Perimeter
{
    internal class PerimeterStrategy_RectangularCorner : PerimeterStrategy_Base
    {
        public PerimeterStrategy_RectangularCorner()
          : base(){}

        /// <summary>
        /// Returns null unless the model is an IColumnRectangleModel whose EdgeType is Corner and
        /// whose edges are both set. Each of the four direction pairs maps to one builder, and any
        /// other pair also gives null.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            var m = model as IColumnRectangleModel;
            if (m == null || m.EdgeType != EColumnLocation.Corner) return null;
            if(m.EdgeX != null && m.EdgeY != null && m.EdgeX.Direction == EMathDirection.Positive && m.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePerimeter_CornerTopLeft(m, ls);
            }
            else if ((m.EdgeX != null && m.EdgeY != null && m.EdgeX.Direction == EMathDirection.Positive && m.EdgeY.Direction == EMathDirection.Positive))
            {
                return CreatePerimeter_CornerTopRight(m, ls);
            }
            else if ((m.EdgeY != null && m.EdgeX != null && m.EdgeX.Direction == EMathDirection.Negative && m.EdgeY.Direction == EMathDirection.Negative))
            {
                return CreatePerimeter_CornerBottomLeft(m, ls);
            }
            else if (m.EdgeY != null && m.EdgeX != null && m.EdgeX.Direction == EMathDirection.Negative && m.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_CornerBottomRight(m, ls);
            }

            return null;
        }

        private IPerimeter CreatePerimeter_CornerTopLeft(IColumnRectangleModel model, double ls)
        {
            var ip = new Perimeter();
            // d1 and d2 are half of x and y, so the shape is centred on the origin.
            double d1 = model.x / 2;
            double d2 = model.y / 2;

            // A side is drawn as one run when x and x1 (or y and y1) differ by less than 0.0001,
            // and as two pieces otherwise.
            var isRectX = System.Math.Abs(model.x - model.x1) < 0.0001;
            var isRectY = System.Math.Abs(model.y - model.y1) < 0.0001;

            LineSection ls1;

            if (isRectX)
            {
                double v = -(d2 + ls);
                // The bottom run lies ls below the shape and reaches EdgeY.r past the left end at
                // -d1, so the outline stays open on that side.
                ls1 = new LineSection(-d1 - model.EdgeY.r, v, d1, v);
                ip.Sections.Add(ls1);
            }
            else
            {
                // The split leaves a gap of x - x1 in the middle. With x = 0.6 and x1 = 0.4, d1 =
                // 0.3 and d = 0.2, so the pieces cover -0.3 - r..-0.1 and 0.1..0.3. If x1 exceeds
                // x, the two pieces overlap instead.
                double d = model.x1 / 2;
                double v = -(d2 + ls);
                ls1 = new LineSection(-d1 - model.EdgeY.r, v, -d1 + d, v);
                ip.Sections.Add(ls1);
                ls1 = new LineSection(d1 - d, v, d1, v);
                ip.Sections.Add(ls1);
            }

            // The arc is centred on the corner (d1, -d2) with radius ls. Read in degrees, it joins
            // (d1, -d2 - ls), where the bottom run ends, to (d1 + ls, -d2), where the right run
            // starts. When ls is near zero the runs already meet, so no arc is added.
            if (ls > 0.0001)
            {
                var s1 = new ArcSection(d1, -d2, ls, -90, 0);
                ip.Sections.Add(s1);
            }

            if (isRectY)
            {
                double d = d1 + ls;
                // The right run lies at x = d1 + ls and reaches EdgeX.r above the top at d2,
                // leaving the outline open there.
                ls1 = new LineSection(d, -d2, d, d2 + model.EdgeX.r);
                ip.Sections.Add(ls1);
            }
            else
            {
                double v = model.y1 / 2;
                double d = d1 + ls;
                ls1 = new LineSection(d, -d2, d, -d2 + v);
                ip.Sections.Add(ls1);
                ls1 = new LineSection(d, d2 - v, d, d2 + model.EdgeX.r);
                ip.Sections.Add(ls1);
            }

            return ip;
        }

        private IPerimeter CreatePerimeter_CornerTopRight(IColumnRectangleModel model, double ls)
        {
            // The angles are negated only for the span of the top-left call and then negated back,
            // so the model ends with its own values.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var ip = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            // Matrix(-1,0,0,1,0,0) mirrors x, giving the left-right image of the top-left layout.
            var m = new System.Windows.Media.Matrix(-1,0,0,1,0,0);
            foreach (var section in ip.Sections)
            {
                if (section is ILineSection)
                {
                    var q = section as ILineSection;
                    SellaVia.Math.Extensions.TransformVector2D(m, (Vector2D)q.DirectionVector);
                    SellaVia.Math.Extensions.TransformVector2D(m, q.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(m, q.EndVector);
                }
                else if (section is IArcSection)
                {
                    var q = section as IArcSection;
                    SellaVia.Math.Extensions.TransformVector2D(m, q.CenterVector);
                    SellaVia.Math.Extensions.TransformVector2D(m, q.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(m, q.EndVector);

                    // A mirror reverses turning direction, so start and end are swapped to keep
                    // the arc's sense. The corner arc from (d1, -d2 - ls) to (d1 + ls, -d2) is
                    // mirrored and swapped to run from (-d1 - ls, -d2) to (-d1, -d2 - ls).
                    var x = q.StartVector.X;
                    var y = q.StartVector.Y;
                    q.StartVector.X = q.EndVector.X;
                    q.StartVector.Y = q.EndVector.Y;
                    q.EndVector.X = x;
                    q.EndVector.Y = y;
                } 
            }

            return ip;
        }

        private IPerimeter CreatePerimeter_CornerBottomLeft(IColumnRectangleModel model, double ls)
        {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var ip = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            // Matrix(1,0,0,-1,0,0) mirrors y, which moves the horizontal run above the shape and
            // points the vertical run's open end downward.
            var m = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);
            foreach (var section in ip.Sections)
            {
                if (section is ILineSection)
                {
                    var q = section as ILineSection;
                    SellaVia.Math.Extensions.TransformVector2D(m, (Vector2D)q.DirectionVector);
                    SellaVia.Math.Extensions.TransformVector2D(m, q.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(m, q.EndVector);
                }
                else if (section is IArcSection)
                {
                    var q = section as IArcSection;
                    SellaVia.Math.Extensions.TransformVector2D(m, q.CenterVector);
                    SellaVia.Math.Extensions.TransformVector2D(m, q.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(m, q.EndVector);

                    // Start and end are swapped because a single mirror reverses the arc's
                    // direction, as in the top-right case.
                    var x = q.StartVector.X;
                    var y = q.StartVector.Y;
                    q.StartVector.X = q.EndVector.X;
                    q.StartVector.Y = q.EndVector.Y;
                    q.EndVector.X = x;
                    q.EndVector.Y = y;
                }
            }

            return ip;
        }

        private IPerimeter CreatePerimeter_CornerBottomRight(IColumnRectangleModel model, double ls)
        {
            var ip = CreatePerimeter_CornerTopLeft(model, ls);
            // Matrix(-1,0,0,-1,0,0) is a half turn about the origin. A turn keeps each arc's
            // direction, so there is no start/end swap and no angle change here.
            var m = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var section in ip.Sections)
            {
                if (section is ILineSection)
                {
                    var q = section as ILineSection;
                    SellaVia.Math.Extensions.TransformVector2D(m, (Vector2D)q.DirectionVector);
                    SellaVia.Math.Extensions.TransformVector2D(m, q.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(m, q.EndVector);
                }
                else if (section is IArcSection)
                {
                    var q = section as IArcSection;
                    SellaVia.Math.Extensions.TransformVector2D(m, q.CenterVector);
                    SellaVia.Math.Extensions.TransformVector2D(m, q.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(m, q.EndVector);
                }
            }

            return ip;
        }
    }
}
