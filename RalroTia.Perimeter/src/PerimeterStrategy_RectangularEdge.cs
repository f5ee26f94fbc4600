/*
 * Builds the outline of a rectangular model lying on one edge, set outward by ls and open toward
 * that edge. CreatePerimeter picks a builder from which single edge is set and its direction. The
 * top builder draws the shape, and the other three reuse its result. The bottom case turns that
 * result half round. The left and right cases first swap the model's x/y values and move EdgeY
 * into EdgeX, then call the top builder, restore the model and turn the sections a quarter or
 * three quarters round.
 */
using FentaVan;
using FentaVan.Converter;
using SellaVia.Math;
using RalroTia.Contracts;
using System;

namespace RalroTia.Perimeter
{
    internal class PerimeterStrategy_RectangularEdge : PerimeterStrategy_Base
    {
        public PerimeterStrategy_RectangularEdge()
          : base(){}

        /// <summary>
        /// Returns null unless the model is an IColumnRectangleModel with EdgeType Edge and exactly
        /// one of EdgeX and EdgeY set. Both set, neither set or any other direction also gives
        /// null.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            var m = model as IColumnRectangleModel;
            if (m == null || m.EdgeType != EColumnLocation.Edge) return null;
            if (m.EdgeX != null && m.EdgeY == null && m.EdgeX.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_EdgeTop(m, ls);
            }
            else if (m.EdgeX != null && m.EdgeY == null && m.EdgeX.Direction == EMathDirection.Negative)
            {
                return CreatePerimeter_EdgeBottom(m, ls);
            }
            else if (m.EdgeY != null && m.EdgeX == null && m.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePerimeter_EdgeLeft(m, ls);
            }
            else if (m.EdgeY != null && m.EdgeX == null && m.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_EdgeRight(m, ls);
            }

            return null;
        }

        private IPerimeter CreatePerimeter_EdgeTop(IColumnRectangleModel model, double ls)
        {
            var ip = new Perimeter();
            // b1 and b2 are half of x and y, which centres the shape on the origin.
            double b1 = model.x / 2;
            double b2 = model.y / 2;

            var isRectX = System.Math.Abs(model.x - model.x1) < 0.0001;
            var isRectY = System.Math.Abs(model.y - model.y1) < 0.0001;

            LineSection ls1;

            if (isRectX)
            {
                // The closed bottom run lies ls below the shape, from -b1 to b1. When x and x1
                // differ by 0.0001 or more, it is split into two pieces with a middle gap of x -
                // x1.
                double v = -(b2 + ls);
                ls1 = new LineSection(-b1, v, b1, v);
                ip.Sections.Add(ls1);
            }
            else
            {
                double d1 = model.x1 / 2;
                double v = -(b2 + ls);
                ls1 = new LineSection(-b1, v, -b1 + d1, v);
                ip.Sections.Add(ls1);
                ls1 = new LineSection(b1 - d1, v, b1, v);
                ip.Sections.Add(ls1);
            }

            if (isRectY)
            {
                // The side runs lie at x = ±(b1 + ls) and go from -b2 up to b2 + EdgeX.r, which
                // leaves the top open.
                double d = -(b1 + ls);
                ls1 = new LineSection(d, -b2, d, b2 + model.EdgeX.r);
                ip.Sections.Add(ls1);

                d = -d;
                ls1 = new LineSection(d, -b2, d, b2 + model.EdgeX.r);
                ip.Sections.Add(ls1);
            }
            else
            {
                // The split side runs leave a gap of y - y1 around y = 0. With y = 0.8 and y1 =
                // 0.5, b2 = 0.4 and d1 = 0.25, so the pieces cover -0.4..-0.15 and 0.15..0.4 + r.
                double d1 = model.y1 / 2;
                double d = -(b1 + ls);
                ls1 = new LineSection(d, -b2, d, -b2 + d1);
                ip.Sections.Add(ls1);
                ls1 = new LineSection(d, b2 - d1, d, b2 + model.EdgeX.r);
                ip.Sections.Add(ls1);
                d = -d;
                ls1 = new LineSection(d, -b2, d, -b2 + d1);
                ip.Sections.Add(ls1);
                ls1 = new LineSection(d, b2 - d1, d, b2 + model.EdgeX.r);
                ip.Sections.Add(ls1);
            }

            // Only the two bottom corners get arcs, centred on (-b1, -b2) and (b1, -b2) with
            // radius ls. They are appended after all the lines, so the order of Sections does not
            // follow the path.
            if (ls > 0.0001)
            {
                var s1 = new ArcSection(-b1, -b2, ls, 180, 270);
                ip.Sections.Add(s1);
                s1 = new ArcSection(b1, -b2, ls, -90, 0);
                ip.Sections.Add(s1);
            }

            return ip;
        }

        private IPerimeter CreatePerimeter_EdgeBottom(IColumnRectangleModel model, double ls)
        {
            var ip = CreatePerimeter_EdgeTop(model, ls);
            // A half turn about the origin moves the open side from +y to -y. A turn keeps each
            // arc's direction, so start and end are not swapped.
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

        private IPerimeter CreatePerimeter_EdgeLeft(IColumnRectangleModel model, double ls)
        {
            #region Hack

            // The top builder reads EdgeX together with x, x1, y and y1, so the model is
            // temporarily given swapped axes. The r of EdgeY then extends the runs along the open
            // side.
            var ye = model.EdgeY;
            model.EdgeX = ye;
            model.EdgeY = null;
            var x = model.x;
            var y = model.y;
            var x1 = model.x1;
            var y1 = model.y1;
            model.x = y;
            model.x1 = y1;
            model.y = x;
            model.y1 = x1;

            var ip = CreatePerimeter_EdgeTop(model, ls);

            // Setting EdgeX back to null matches the entry state, because this case is reached
            // only with EdgeX null. The y values are restored from x and x1, which still hold the
            // swapped-in originals.
            model.EdgeX = null;
            model.EdgeY = ye;
            model.y = model.x;
            model.y1 = model.x1;
            model.x = x;
            model.x1 = x1;

            #endregion

            // Rotate(90) maps (x, y) to (-y, x). The open +y side of the top layout now faces -x,
            // and the extent built from half of the original y runs along y again.
            var m = System.Windows.Media.Matrix.Identity;
            m.Rotate(90);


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

        private IPerimeter CreatePerimeter_EdgeRight(IColumnRectangleModel model, double ls)
        {
            #region Hack

            // This is the same temporary axis swap and restore as in the left case.
            var ye = model.EdgeY;
            model.EdgeX = ye;
            model.EdgeY = null;

            var x = model.x;
            var y = model.y;
            var x1 = model.x1;
            var y1 = model.y1;
            model.x = y;
            model.x1 = y1;
            model.y = x;
            model.y1 = x1;

            var ip = CreatePerimeter_EdgeTop(model, ls);

            model.EdgeX = null;
            model.EdgeY = ye;
            model.y = model.x;
            model.y1 = model.x1;
            model.x = x;
            model.x1 = x1;

            #endregion

            var m = System.Windows.Media.Matrix.Identity;
            m.Rotate(90);

            // Adding the half turn makes a 270° turn in total. Both turns are about the origin, so
            // their order does not matter, and the open side ends up facing +x.
            m = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0) * m;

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
