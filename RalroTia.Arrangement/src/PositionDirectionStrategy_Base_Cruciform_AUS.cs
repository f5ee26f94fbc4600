/*
 * Base for cruciform placement strategies that turns a tangent line into a gap point on the column
 * outline. The constructor also keeps the model as IAUSArrangementModel, which is null when the
 * model does not implement that interface.
 */
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    abstract class PositionDirectionStrategy_Base_Cruciform_AUS : PositionDirectionStrategy_Base
    {
        protected IAUSArrangementModel arrangementModel;

        public PositionDirectionStrategy_Base_Cruciform_AUS(IArrangementModel model) : base(model)
        {
            arrangementModel = model as IAUSArrangementModel;
        }

        protected override PositionAndDirection CreatePositionAndDirectionFromTangente(ILineSection line)
        {
            // The column is treated as a rectangle centred on the origin; with width 400 and
            // height 300 its edges lie at x = ±200 and y = ±150.
            var dx = m_model.ColumnBounds.Width / 2;
            var dy = m_model.ColumnBounds.Height / 2;
            var segment1Start1 = new Vector2D(dx, -dy);
            var segment1End1 = new Vector2D(dx, dy);
            // Edges are tried in the order right, top, left, bottom, and the first intersection
            // wins, so a line crossing two edges yields the point on the earlier one. The result
            // takes the line's direction and the GapPoint type.
            var v1 = VectorGeo.IntersectionLineLine(segment1Start1, segment1End1, line.StartVector, line.EndVector, true, true);

            if (v1 != null)
            {
                return new PositionAndDirection(v1, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
            }
            var segment1Start2 = new Vector2D(dx, dy);
            var segment1End2 = new Vector2D(-dx, dy);
            var v2 = VectorGeo.IntersectionLineLine(segment1Start2, segment1End2, line.StartVector, line.EndVector, true, true);

            if (v2 != null)
            {
                return new PositionAndDirection(v2, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
            }
            var segment1Start3 = new Vector2D(-dx, dy);
            var segment1End3 = new Vector2D(-dx, -dy);
            var v3 = VectorGeo.IntersectionLineLine(segment1Start3, segment1End3, line.StartVector, line.EndVector, true, true);

            if (v3 != null)
            {
                return new PositionAndDirection(v3, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
            }
            var segment1Start4 = new Vector2D(-dx, -dy);
            var segment1End4 = new Vector2D(dx, -dy);
            var v4 = VectorGeo.IntersectionLineLine(segment1Start4, segment1End4, line.StartVector, line.EndVector, true, true);

            if (v4 != null)
            {
                return new PositionAndDirection(v4, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
            }
            // No edge intersected, so null is returned.
            return default;
        }
    }
}
