/*
 * Finds where a given line first crosses the outline of a rectangular column centred on the
 * origin, with half-widths model.x/2 and model.y/2, and turns that crossing into a gap point that
 * keeps the line's direction. The edges are tried in a fixed order: right, top, left, bottom. The
 * search stops at the first non-null intersection, so a line crossing two edges yields only the
 * earlier one in that order.
 */
using RalroTia.Contracts;
using SellaVia.Math;
using SellaVia.Math.Mathematics;

namespace RalroTia.Arrangement
{
    abstract class PositionDirectionStrategy_Rectangular_Base : PositionDirectionStrategy_Base
    {
        public PositionDirectionStrategy_Rectangular_Base(IArrangementModel model) : base(model)
        {

        }

        /// <summary>
        /// Returns null when none of the four edges gives an intersection. m_model is expected to
        /// implement IColumnRectangleModel.
        /// </summary>
        protected override PositionAndDirection CreatePositionAndDirectionFromTangente(ILineSection line)
        {
            IColumnRectangleModel model = m_model as IColumnRectangleModel;

            double xc = model.x / 2;
            double xy = model.y / 2;

            // Right edge, from its bottom corner (xc, -xy) up to its top corner (xc, xy).
            Vector2D start = new Vector2D(xc, -xy);
            Vector2D end = new Vector2D(xc, xy);

            Vector2D res = VectorGeo.IntersectionLineLine(start, end, line.StartVector, line.EndVector, true, true);

            if (res != null)
            {
                // The point carries the line's own angle, not the edge's direction.
                return new PositionAndDirection(res, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
            }

            start = new Vector2D(xc, xy);
            end = new Vector2D(-xc, xy);

            res = VectorGeo.IntersectionLineLine(start, end, line.StartVector, line.EndVector, true, true);

            if (res != null)
            {
                return new PositionAndDirection(res, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
            }

            start = new Vector2D(-xc, xy);
            end = new Vector2D(-xc, -xy);

            res = VectorGeo.IntersectionLineLine(start, end, line.StartVector, line.EndVector, true, true);

            if (res != null)
            {
                return new PositionAndDirection(res, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
            }

            start = new Vector2D(-xc, -xy);
            end = new Vector2D(xc, -xy);

            res = VectorGeo.IntersectionLineLine(start, end, line.StartVector, line.EndVector, true, true);

            if (res != null)
            {
                return new PositionAndDirection(res, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
            }
            return null;
        }
    }
}
