/*
 * Base for circular-column strategies that stores an angle and a secondary rail count for
 * subclasses, and turns a tangent line into a gap point on the column's circumference.
 */
using RalroTia.Contracts;
using SellaVia.Math;

namespace RalroTia.Arrangement
{
    abstract class PositionDirectionStrategy_Circular_Base : PositionDirectionStrategy_Base
    {
        protected double m_angle;
        protected int m_secondaryRailCount;

        public PositionDirectionStrategy_Circular_Base(IArrangementModel model, double angle, int secondaryRailCount) : base(model)
        {
            m_angle = angle;
            m_secondaryRailCount = secondaryRailCount;
        }

        protected override PositionAndDirection CreatePositionAndDirectionFromTangente(ILineSection line)
        {
            var column = this.m_model as IColumnCircleModel;

            // A point at radius d/2 on the x-axis is turned to the angle of the line's direction,
            // and the gap point keeps that same angle.
            Vector2D pos = new Vector2D(column.d / 2, 0);
            pos.Rotate(((Vector2D)line.DirectionVector).Angle);
            return new PositionAndDirection(pos, ((Vector2D)line.DirectionVector).Angle)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            };
        }
    }
}
