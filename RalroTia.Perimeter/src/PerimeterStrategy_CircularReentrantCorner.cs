/*
 * Builds the offset outline of a circular column at a top-left reentrant corner from arcs of
 * radius r+ls around the origin and two straight edges, then trims the corner through the
 * inherited CutOutTheCorner.
 */
using System;
using RalroTia.Contracts;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_CircularReentrantCorner : PerimeterStrategy_RectangularReentrantCorner
    {
        public PerimeterStrategy_CircularReentrantCorner()
        {

        }

        /// <summary>
        /// Returns null for a model that is not a circle model. The left and top edges meet at the
        /// square corner (-(r+ls), r+ls); for example, d=0.4 and ls=0.1 put it at (-0.3, 0.3).
        /// </summary>
        protected override IPerimeter CreatePerimeter_CornerTopLeft(IGeometryModel model, double ls)
        {
            var m = model as IColumnCircleModel;
            if (m == null)
            {
                return null;
            }

            IPerimeter geom = new Perimeter();
            double r = m.d / 2;
            double start = -(r + ls);
            LineSection line = new LineSection(start, r + ls, start, 0);
            geom.Sections.Add(line);

            ArcSection arc = new ArcSection(0, 0, r + ls, 180, 0);
            geom.Sections.Add(arc);

            arc = new ArcSection(0, 0, r + ls, 0, 90);
            geom.Sections.Add(arc);

            double end = r + ls;       
            line = new LineSection(-r - ls, end, 0, end);
            geom.Sections.Add(line);

            // The cut point is (-r, r) shifted by the EdgeY and EdgeX r values, and the cut size
            // adds both absolute r values to twice ls.
            this.CutOutTheCorner(ref geom, new SellaVia.Math.Vector2D(-r - m.EdgeY.r, r + m.EdgeX.r), 2 * ls + Math.Abs(m.EdgeX.r) + Math.Abs(m.EdgeY.r));

            return geom;
        }
    }
}
