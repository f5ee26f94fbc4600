/*
 * Supplies the top-left re-entrant corner perimeter for circular columns, building on the
 * rectangular re-entrant corner strategy it derives from.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;

namespace RalroTia.Perimeter {
    internal class PerimeterStrategy_CircularReentrantCorner_u0 : PerimeterStrategy_RectangularReentrantCorner {
        public PerimeterStrategy_CircularReentrantCorner_u0() : base() {
        }


        /// <summary>
        /// Two arcs of radius d / 2 + ls, split at 315, are passed to CutOutTheCorner together with
        /// a point at the signed edge offsets and a size of 2 * ls plus both absolute offsets.
        /// </summary>
        protected override IPerimeter CreatePerimeter_CornerTopLeft(IGeometryModel model, double ls) {
            if(!(model is IColumnCircleModel m)) {
                return null;
            }

            IPerimeter p = new Perimeter();
            var r = m.d / 2;

            var ads1 = new ArcSection(0, 0, r + ls, 315 - m.Angle_u0 / 2, 315);
            p.Sections.Add(ads1);
            ads1 = new ArcSection(0, 0, r + ls, 315, 315 + m.Angle_u0 / 2);
            p.Sections.Add(ads1);

            CutOutTheCorner(ref p, new Vector2D(-r - m.EdgeY.r, r + m.EdgeX.r), 2 * ls + Math.Abs(m.EdgeX.r) + Math.Abs(m.EdgeY.r));

            return p;
        }
    }
}
