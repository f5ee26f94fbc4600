/*
 * Builds the offset outline of an oval column at a top-left reentrant corner as a stadium: two
 * semicircular ends joined by straight sides, with the top-left quadrant squared off by a vertical
 * and a horizontal edge. It then trims the corner through the inherited CutOutTheCorner. Nearly
 * equal x and y fall back to a circle. A wider-than-tall oval is built in place, while a
 * taller-than-wide one is built lying along x by a helper and then turned 90 degrees. When x1 or
 * y1 differs from x or y, the straight long sides are split into two pieces with a gap in the
 * middle.
 */
using System;
using System.CodeDom;
using RalroTia.Contracts;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_OvalReentrantCorner : PerimeterStrategy_RectangularReentrantCorner
    {
        public PerimeterStrategy_OvalReentrantCorner()
        {

        }

        /// <summary>
        /// Returns null for a model that is not an oval model. A y larger than x goes to the
        /// rotating helper.
        /// </summary>
        protected override IPerimeter CreatePerimeter_CornerTopLeft(IGeometryModel model, double ls)
        {
            var m = model as IColumnOvalModel;
            if (m == null)
            {
                return null;
            }

            if (m.y > m.x)
            {
                return this.CreatePerimeter_CornerTopLeft_b_GT_a(model, ls);
            }
            else
            {
                IPerimeter geom = new Perimeter();
                ArcSection arc;
                LineSection line;
                double rx;
                double ry;

                // When x and y are within 0.001 of each other, the outline is laid out as a circle
                // of radius x/2 around the origin.
                if (Math.Abs(m.x - m.y) < 0.001)
                {
                    double r = m.x / 2;
                    double start = -(r + ls);
                    line = new LineSection(start, r + ls, start, 0);
                    geom.Sections.Add(line);

                    arc = new ArcSection(0, 0, r + ls, 180, 0);
                    geom.Sections.Add(arc);

                    arc = new ArcSection(0, 0, r + ls, 0, 90);
                    geom.Sections.Add(arc);

                    double end = r + ls;
                    line = new LineSection(-r - ls, end, 0, end);
                    geom.Sections.Add(line);

                    this.CutOutTheCorner(ref geom, new SellaVia.Math.Vector2D(-r - m.EdgeY.r, r + m.EdgeX.r), 2 * ls + Math.Abs(m.EdgeX.r) + Math.Abs(m.EdgeY.r));

                    return geom;
                }
                else
                {
                    rx = m.x / 2;
                    ry = m.y / 2;
                    // The long sides are drawn as single lines only when x1 matches x and y1
                    // matches y within 0.0001.
                    var isx3 = Math.Abs(m.x - m.x1) < 0.0001;
                    var isy3 = Math.Abs(m.y - m.y1) < 0.0001;

                    if (isx3 && isy3)
                    {
                        // Here x is the long axis. The semicircle centers sit at (±rr, 0) with rr
                        // = (x-y)/2, and the radius is y/2+ls. For example, x=6, y=2 and ls=0.5
                        // give rr=2 and radius 1.5: a left edge at x=-3.5 from y=1.5 down to 0, a
                        // bottom side from -2 to 2, and a top side from -3.5 to 2.
                        var a = m.x;
                        var b = m.y;
                        var rr = Math.Abs(m.x - m.y) / 2;
                        var radius = b / 2 + ls;

                        line = new LineSection(new SellaVia.Math.Vector2D(-rr - radius, radius), new SellaVia.Math.Vector2D(-rr - radius, 0));
                        geom.Sections.Add(line);

                        arc = new ArcSection(-rr, 0, radius, 180, 270);
                        geom.Sections.Add(arc);

                        line = new LineSection(new SellaVia.Math.Vector2D(-rr, -radius), new SellaVia.Math.Vector2D(rr, -radius));
                        geom.Sections.Add(line);

                        arc = new ArcSection(rr, 0, radius, -90, 90);
                        geom.Sections.Add(arc);

                        line = new LineSection(new SellaVia.Math.Vector2D(-rr - radius, radius), new SellaVia.Math.Vector2D(rr, radius));
                        geom.Sections.Add(line);
                    }
                    else
                    {
                        // The split uses dims = (x1-y)/2, leaving a gap between -rr+dims and
                        // rr-dims that is x-x1 wide. For example, x=6, y=2, x1=4 and ls=0.5 give
                        // dims=1, so the top side runs from -3.5 to -1 and from 1 to 2.
                        var a = m.x;
                        var b = m.y;
                        var c = m.x1;
                        var dims = (c - m.y) / 2;
                        var rr = Math.Abs(m.x - m.y) / 2;
                        if (b > a)
                        {
                            a = m.y;
                            b = m.x;
                            c = m.y1;
                            dims = (c - m.x) / 2;
                        }
                        var radius = b / 2 + ls;

                        arc = new ArcSection(rr, 0, radius, -90, 90);
                        geom.Sections.Add(arc);

                        arc = new ArcSection(-rr, 0, radius, 180, 270);
                        geom.Sections.Add(arc);

                        line = new LineSection(new SellaVia.Math.Vector2D(rr - dims, radius), new SellaVia.Math.Vector2D(rr, radius));
                        geom.Sections.Add(line);

                        line = new LineSection(new SellaVia.Math.Vector2D(-rr - radius, radius), new SellaVia.Math.Vector2D(-rr + dims, radius));
                        geom.Sections.Add(line);

                        line = new LineSection(new SellaVia.Math.Vector2D(rr - dims, -radius), new SellaVia.Math.Vector2D(rr, -radius));
                        geom.Sections.Add(line);

                        line = new LineSection(new SellaVia.Math.Vector2D(-rr, -radius), new SellaVia.Math.Vector2D(-rr + dims, -radius));
                        geom.Sections.Add(line);

                        line = new LineSection(new SellaVia.Math.Vector2D(-rr - radius, radius), new SellaVia.Math.Vector2D(-rr - radius, 0));
                        geom.Sections.Add(line);
                    }

                    // rr+radius equals x/2+ls, so the squared corner sits at (-(x/2+ls), y/2+ls).
                    // The cut point is (-x/2, y/2) shifted by the EdgeY and EdgeX r values.
                    this.CutOutTheCorner(ref geom, new SellaVia.Math.Vector2D(-rx - m.EdgeY.r, ry + m.EdgeX.r), 2 * ls + Math.Abs(m.EdgeX.r) + Math.Abs(m.EdgeY.r));

                    return geom;
                }               
            }
        }


        /// <summary>
        /// Lays a taller-than-wide oval along x with rr = (y-x)/2 and radius x/2+ls, with its
        /// squared corner at top-right (rr+radius, radius). It then rotates every section by 90
        /// degrees so that corner lands at top-left.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopLeft_b_GT_a(IGeometryModel model, double ls)
        {
            var m = model as IColumnOvalModel;
            if (m == null)
            {
                return null;
            }

            IPerimeter geom = new Perimeter();
            ArcSection arc;
            LineSection line;
            double rx;
            double ry;
            rx = m.x / 2;
            ry = m.y / 2;

            var isx3 = Math.Abs(m.x - m.x1) < 0.0001;
            var isy3 = Math.Abs(m.y - m.y1) < 0.0001;

            // For example, x=2, y=6 and ls=0.5 give rr=2 and radius 1.5: a right edge at x=3.5, a
            // left semicircle centered at (-2,0), a quarter arc centered at (2,0), and a top side
            // from -2 to 3.5.
            if (isx3 && isy3)
            {
                var a = m.y;
                var b = m.x;
                var rr = Math.Abs(m.x - m.y) / 2;
                var radius = b / 2 + ls;

                line = new LineSection(new SellaVia.Math.Vector2D(rr + radius, radius), new SellaVia.Math.Vector2D(rr + radius, 0));
                geom.Sections.Add(line);

                arc = new ArcSection(-rr, 0, radius, 90, 270);
                geom.Sections.Add(arc);

                line = new LineSection(new SellaVia.Math.Vector2D(-rr, -radius), new SellaVia.Math.Vector2D(rr, -radius));
                geom.Sections.Add(line);

                arc = new ArcSection(rr, 0, radius, -90, 0);
                geom.Sections.Add(arc);

                line = new LineSection(new SellaVia.Math.Vector2D(-rr, radius), new SellaVia.Math.Vector2D(rr + radius, radius));
                geom.Sections.Add(line);
            }
            else
            {
                // Here dims = (y1-x)/2, so the gap in each side is y-y1 wide. The right piece of
                // the top side still reaches the squared corner at rr+radius.
                var a = m.y;
                var b = m.x;
                var c = m.y1;
                var dims = (c - b) / 2;
                var rr = Math.Abs(m.x - m.y) / 2;
                var radius = b / 2 + ls;

                arc = new ArcSection(rr, 0, radius, -90, 0);
                geom.Sections.Add(arc);

                arc = new ArcSection(-rr, 0, radius, 90, 270);
                geom.Sections.Add(arc);

                line = new LineSection(new SellaVia.Math.Vector2D(rr - dims, radius), new SellaVia.Math.Vector2D(rr + radius, radius));
                geom.Sections.Add(line);

                line = new LineSection(new SellaVia.Math.Vector2D(-rr, radius), new SellaVia.Math.Vector2D(-rr + dims, radius));
                geom.Sections.Add(line);

                line = new LineSection(new SellaVia.Math.Vector2D(rr - dims, -radius), new SellaVia.Math.Vector2D(rr, -radius));
                geom.Sections.Add(line);

                line = new LineSection(new SellaVia.Math.Vector2D(-rr, -radius), new SellaVia.Math.Vector2D(-rr + dims, -radius));
                geom.Sections.Add(line);

                line = new LineSection(new SellaVia.Math.Vector2D(rr + radius, radius), new SellaVia.Math.Vector2D(rr + radius, 0));
                geom.Sections.Add(line);
            }

            // Rotate(90) on the identity maps (x,y) to (-y,x), and a rotation keeps orientation,
            // so the arc ends are not exchanged. In the example, (3.5,1.5) becomes (-1.5,3.5),
            // which is (-(x/2+ls), y/2+ls).
            var matrix = System.Windows.Media.Matrix.Identity;
            matrix.Rotate(90);
            foreach (var section in geom.Sections)
            {
                if (section is ILineSection)
                {
                    line = section as LineSection;
                    SellaVia.Math.Extensions.TransformVector2D(matrix, (SellaVia.Math.Vector2D)line.DirectionVector);
                    SellaVia.Math.Extensions.TransformVector2D(matrix, line.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(matrix, line.EndVector);
                }
                else if (section is IArcSection)
                {
                    arc = section as ArcSection;
                    SellaVia.Math.Extensions.TransformVector2D(matrix, arc.CenterVector);
                    SellaVia.Math.Extensions.TransformVector2D(matrix, arc.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(matrix, arc.EndVector);
                }
            }

            this.CutOutTheCorner(ref geom, new SellaVia.Math.Vector2D(-rx - m.EdgeY.r, ry + m.EdgeX.r), 2 * ls + Math.Abs(m.EdgeX.r) + Math.Abs(m.EdgeY.r));

            return geom;                    
        }
    }
}
