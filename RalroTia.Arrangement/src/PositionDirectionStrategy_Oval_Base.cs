/*
 * Serves as the shared base for oval strategies: it stores the main-rail angle and secondary rail
 * count used by the derived layouts, and maps a line section to the point where it meets the oval
 * outline. The outline is tested one piece at a time. A wide oval is checked in the order right
 * arc, top edge, left arc, bottom edge, and a tall one in the order right edge, top arc, left
 * edge, bottom arc. The first piece the line meets gives a gap point facing along the line's
 * direction; if no piece is met, null is returned.
 */
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    internal abstract class PositionDirectionStrategy_Oval_Base : PositionDirectionStrategy_Base
    {
        /// <summary>
        /// Angle between main rails, in degrees. Divided by m_secondaryRailCount + 1, it gives the
        /// step between neighbouring rails.
        /// </summary>
        protected double m_angle;
        protected int m_secondaryRailCount;
        public PositionDirectionStrategy_Oval_Base(IArrangementModel model, double angle, int secondaryRailCount)
            : base(model)
        {
            m_angle = angle;
            m_secondaryRailCount = secondaryRailCount;
        }

        /// <summary>
        /// Pieces are tested in a fixed order. Where a line meets the outline at a junction shared
        /// by an arc and an edge, the piece tested first supplies the point.
        /// </summary>
        protected override PositionAndDirection CreatePositionAndDirectionFromTangente(ILineSection line)
        {
            var smModel = m_model as IColumnOvalModel;
            if (System.Math.Abs(smModel.x - smModel.y) < .001)
                return CreatePositionAndDirectionFromTangenteForCircle(line);
            // Wide layout: arcs of radius y/2 centred at X = ±(x − y)/2, with straight edges at Y
            // = ±y/2 running between those centres.
            var half_height = smModel.y / 2;
            var x_value_positive = (smModel.x - smModel.y) / 2;
            if (smModel.x < smModel.y)
            {
                return CreatePositionAndDirectionFromTangente_90DEG(line);
            }

            // The right arc is tested with the arc bounds 270 and 90 passed in.
            var intersection = VectorGeo.IntersectionLineCircle(new Vector2D(x_value_positive, 0), half_height, line.StartVector, line.EndVector, 270, 90, true);
            if (intersection != null)
            {
                return new PositionAndDirection(intersection, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
            }

            //1
            var pointX_P = new Vector2D(x_value_positive, half_height);
            var pointX_N = new Vector2D(-x_value_positive, half_height);
            // The top edge runs from (x_value_positive, half_height) to (−x_value_positive,
            // half_height).
            intersection = VectorGeo.IntersectionLineLine(pointX_P, pointX_N, line.StartVector, line.EndVector, true, true);
            if (intersection != null)
            {
                return new PositionAndDirection(intersection, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
            }

            // 2             
            intersection = VectorGeo.IntersectionLineCircle(new Vector2D(-x_value_positive, 0), half_height, line.StartVector, line.EndVector, 90, 270, true);
            if (intersection != null)
            {
                return new PositionAndDirection(intersection, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
            }

            // The bottom edge is listed from left to right, the reverse of the top edge.
            pointX_P = new Vector2D(-x_value_positive, -half_height);
            pointX_N = new Vector2D(x_value_positive, -half_height);
            intersection = VectorGeo.IntersectionLineLine(pointX_P, pointX_N, line.StartVector, line.EndVector, true, true);
            if (intersection != null)
            {
                return new PositionAndDirection(intersection, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
            }


            return null;
        }

        /// <summary>
        /// Tall outline (x &lt; y): arcs of radius x/2 centred at (0, ±(y − x)/2), joined by
        /// vertical edges at X = ±x/2. They are tested as right edge, top arc (bounds 0–180), left
        /// edge, then bottom arc (bounds 180–360).
        /// </summary>
        private PositionAndDirection CreatePositionAndDirectionFromTangente_90DEG(ILineSection line)
        {
            var smModel = m_model as IColumnOvalModel;
            var half_width = smModel.x / 2;
            var y_value_positive = (smModel.y - smModel.x) / 2;
            var pointY_N = new Vector2D(half_width, -y_value_positive);
            var pointY_P = new Vector2D(half_width, y_value_positive);
            var intersection = VectorGeo.IntersectionLineLine(pointY_N, pointY_P, line.StartVector, line.EndVector, true, true);
            if (intersection != null)
            {
                return new PositionAndDirection(intersection, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
            }

            intersection = VectorGeo.IntersectionLineCircle(new Vector2D(0, y_value_positive), half_width, line.StartVector, line.EndVector, 0, 180, true);
            if (intersection != null)
            {
                return new PositionAndDirection(intersection, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
            }

            //1
            pointY_N = new Vector2D(-half_width, y_value_positive);
            pointY_P = new Vector2D(-half_width, -y_value_positive);
            intersection = VectorGeo.IntersectionLineLine(pointY_N, pointY_P, line.StartVector, line.EndVector, true, true);
            if (intersection != null)
            {
                return new PositionAndDirection(intersection, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
            }

            // 2             
            intersection = VectorGeo.IntersectionLineCircle(new Vector2D(0, -y_value_positive), half_width, line.StartVector, line.EndVector, 180, 360, true);
            if (intersection != null)
            {
                return new PositionAndDirection(intersection, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
            }
            return null;
        }

        /// <summary>
        /// No intersection is computed for a circle. The result is the point at radius x/2 in the
        /// line's direction angle, so only the line's direction matters, not where the line lies.
        /// </summary>
        private PositionAndDirection CreatePositionAndDirectionFromTangenteForCircle(ILineSection line)
        {
            var smModel = m_model as IColumnOvalModel;
            var a = new Vector2D(smModel.x / 2, 0);
            a.Rotate(((Vector2D)line.DirectionVector).Angle);
            return new PositionAndDirection(a, ((Vector2D)line.DirectionVector).Angle)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            };
        }
        }
}
