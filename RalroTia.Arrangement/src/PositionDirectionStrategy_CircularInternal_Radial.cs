/*
 * Lays out rail positions on a circle of diameter d, one point every m_angle /
 * (m_secondaryRailCount + 1) degrees, each facing along its own angle. Steps that fall on a
 * multiple of m_angle are main rails and the rest are secondary. Positions built from the model's
 * openings are then appended and the whole list is sorted.
 */
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    internal class PositionDirectionStrategy_CircularInternal_Radial : PositionDirectionStrategy_Circular_Base
    {
        public PositionDirectionStrategy_CircularInternal_Radial(IArrangementModel model, double angle
            , int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        { }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            var result = new List<IPositionAndDirection>();
            var smModel = m_model as IColumnCircleModel;
            var value_positive = smModel.d / 2;
            // Example: m_angle 30 with 2 secondary rails gives newAngle 10 and 36 points. Angles
            // 0, 30, 60 … become main rails and 10, 20, 40 … become secondary, with a .01
            // tolerance on the remainder.
            var newAngle = m_angle / (m_secondaryRailCount + 1);
            var end_designRails = System.Convert.ToInt32(360 / newAngle);
            for (int i = 0; i < end_designRails; i++)
            {
                double angle = newAngle * i;
                var vectorLeft = new Vector2D(value_positive, 0);
                vectorLeft.Rotate(angle);
                result.Add(new PositionAndDirection(vectorLeft, angle) { IsTypeOf = (angle % m_angle < .01 ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail) });
            }

            if (m_model.Openings.Count > 0)
            {
                var list = CreatePositionAndDirectionFromOpenings();
                if (list.Count() > 0)
                {
                    result.AddRange(list);
                }
            }
            result.Sort();
            return result;
        }
    }
}
