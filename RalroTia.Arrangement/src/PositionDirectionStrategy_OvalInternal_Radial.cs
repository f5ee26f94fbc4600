/*
 * Lays out rail positions around an oval outline made of two half circles of radius y/2, centred
 * at X = ±(x − y)/2 and joined by straight edges at Y = ±y/2. Rails go along the top edge, around
 * the right arc, along the bottom edge and around the left arc. Gap points mark an opening band,
 * and extra secondary rails are added near the junctions when the edges are short. A taller
 * outline (x < y) is built sideways with swapped dimensions and rotated 90 degrees at the end;
 * near-equal x and y are handled as a circle. Opening positions are appended and the list is
 * sorted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    internal class PositionDirectionStrategy_OvalInternal_Radial : PositionDirectionStrategy_Oval_Base
    {
        public PositionDirectionStrategy_OvalInternal_Radial(IArrangementModel model, double angle, int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        { }


        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            var smModel = m_model as IColumnOvalModel;
            var epsilon = 0.00001;
            // Dimensions within .001 of each other are treated as a circle of diameter x, because
            // the straight edges would have almost no length.
            if(System.Math.Abs(smModel.x - smModel.y) < .001)
                return CreatePositionAndDirectionForCircle();

            var result = new List<IPositionAndDirection>();
            var y_value_positive = smModel.y / 2;
            // x_value_positive is half the length of each straight edge and also the X of each arc
            // centre, and y_value_positive is the arc radius. Example: x 1000 and y 400 give
            // radius 200 and edge ends at X = ±300.
            var x_value_positive = (smModel.x - smModel.y) / 2;
            // The opening band is centred on X = 0. When x1 is smaller than x, half_width −
            // half_width2 equals half of oppeningHeight.
            var oppeningHeight = System.Math.Abs(smModel.x - smModel.x1);
            var half_width = smModel.x / 2;
            var half_width2 = smModel.x1 / 2;

            // For a taller outline, x/y and x1/y1 swap roles, so the same horizontal layout can be
            // built here and rotated afterwards.
            if (smModel.x < smModel.y)
            {
                y_value_positive = smModel.x / 2;
                x_value_positive = (smModel.y - smModel.x) / 2;
                oppeningHeight = System.Math.Abs(smModel.y - smModel.y1);
                half_width = smModel.y / 2;
                half_width2 = smModel.y1 / 2;
            }
            var hasOppening = oppeningHeight > 0.0001;
            var newAngle = m_angle / (m_secondaryRailCount + 1);
            var start_designRails = 0;
            // The arc loops run from 0 to 180 degrees inclusive, hence the +1. With newAngle 10
            // that is 19 steps.
            var end_designRails = System.Convert.ToInt32(180 / newAngle) + 1;
            var step = 1.5 * smModel.dm;
            var n1 = MathPlus.RoundDown<int>(2 * x_value_positive / step);

            // On edges shorter than .75·dm, one rail sits at each edge's midpoint. The arc loops
            // then skip the first and last 1 + m_secondaryRailCount steps, which are the junction
            // main rail and its neighbours. For example, newAngle 10 with 2 secondary rails keeps
            // arc angles 30…150. The block further below adds those secondary rails back.
            if (2 * x_value_positive < .75 * smModel.dm)
            {
                n1 = 1;
                end_designRails -= 1 + m_secondaryRailCount;
                start_designRails = 1 + m_secondaryRailCount;
            }
            else
            {
                // Otherwise the rail count per edge comes from a target step of 1.5·dm.
                n1 = MathPlus.RoundUp<int>(2 * x_value_positive / step) - 1;
            }
            // Rails divide the edge into n1 + 1 equal parts, leaving out both ends, which belong
            // to the arcs. Example: an edge of 700 with n1 = 4 gives spacing 140 and rails at X =
            // 210, 70, −70, −210. With n1 = 1 the single rail lands at X = 0.
            var spacing = 2 * x_value_positive / (n1 + 1);
            for (var i = 0; i < n1; i++)
            {
                var vectorLeft = new Vector2D(0, y_value_positive);
                vectorLeft.Translate(x_value_positive - spacing * (i + 1), 0);
                // With an opening, rails at or beyond ±oppeningHeight/2 stay main rails; epsilon
                // lets points on the boundary count. Rails inside the band become constructive
                // rails only when the model allows further rails, and are otherwise dropped.
                if (hasOppening)
                {
                    if (vectorLeft.X <= 0 + epsilon && vectorLeft.X <= -half_width + half_width2 + epsilon ||
                        vectorLeft.X >= 0 - epsilon && vectorLeft.X >= half_width - half_width2 - epsilon)
                    {
                        result.Add(new PositionAndDirection(vectorLeft, 90) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        result.Add(new PositionAndDirection(vectorLeft, 90) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    result.Add(new PositionAndDirection(vectorLeft, 90) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }
            // Right arc: (0, −r) is rotated by the step angle and moved to the right arc centre.
            // Angle 0 is the bottom junction with direction 270, and angle 180 is the top junction
            // with direction 450, the same as the top edge's 90.
            for (int i = start_designRails; i < end_designRails; i++)
            {
                double angle = newAngle * i;
                var vectorLeft = new Vector2D(0, -y_value_positive);
                vectorLeft.Rotate(angle);
                vectorLeft.Translate(x_value_positive, 0);

                result.Add(new PositionAndDirection(vectorLeft, 270 + angle)
                {
                    IsTypeOf =
                        (angle % m_angle < .01 ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail)
                });
            }
            if (hasOppening)
            {
                // These gap points mark the two ends of the opening band on the top edge and face
                // like the top-edge rails.
                result.Add(new PositionAndDirection(new Vector2D(oppeningHeight / 2, y_value_positive), 90) { IsTypeOf = EPositionAndDirection.GapPoint }); 
                result.Add(new PositionAndDirection(new Vector2D(-oppeningHeight / 2, y_value_positive), 90) { IsTypeOf = EPositionAndDirection.GapPoint }); 
            }

            spacing = 2 * x_value_positive / (n1 + 1);
            // The bottom-edge loop mirrors the top-edge loop, running from −X to +X with direction
            // 270.
            for (var i = 0; i < n1; i++)
            {
                var vectorRight = new Vector2D(0, -y_value_positive);
                vectorRight.Translate(-x_value_positive + spacing * (i + 1), 0);
                if (hasOppening)
                {
                    if (vectorRight.X <= 0 + epsilon && vectorRight.X <= -half_width + half_width2 + epsilon ||
                        vectorRight.X >= 0 - epsilon && vectorRight.X >= half_width - half_width2 - epsilon)
                    {
                        result.Add(new PositionAndDirection(vectorRight, 270)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        result.Add(new PositionAndDirection(vectorRight, 270)
                        {
                            IsTypeOf = EPositionAndDirection.ConstructiveRail
                        });
                    }
                }
                else
                {
                    result.Add(new PositionAndDirection(vectorRight, 270)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    });
                }
            }
            // Left arc: (0, r) is rotated and moved to the left centre. It starts at the top
            // junction with direction 90 and ends at the bottom junction with direction 270.
            for (int i = start_designRails; i < end_designRails; i++)
            {
                double angle = newAngle * i;
                var vectorLeft = new Vector2D(0, y_value_positive);
                vectorLeft.Rotate(angle);
                vectorLeft.Translate(-x_value_positive, 0);
                result.Add(new PositionAndDirection(vectorLeft, 90 + angle)
                {
                    IsTypeOf =
                        (angle % m_angle < .01 ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail)
                });
            }

            //Bukle Add
            if ((2 * x_value_positive < .75 * smModel.dm) && m_secondaryRailCount > 0)
            {
                // ptPosBukleNegative equals the right arc's last kept main rail at angle 180 −
                // m_angle, because rotating (0, −r) by 180 − m_angle gives (0, r) rotated by
                // −m_angle. Points are spread from there to the central top-edge rail at (0, r).
                var ptPosBuklePozitive = new Vector2D(0, y_value_positive);
                var ptPosBukleNegative = new Vector2D(0, y_value_positive);
                ptPosBukleNegative.Rotate(-m_angle);
                ptPosBukleNegative.Translate(x_value_positive, 0);

                var pt_for_buklePositive = new Vector2D(0, y_value_positive);
                var pt_for_buklePositive2 = new Vector2D(pt_for_buklePositive);
                pt_for_buklePositive2.Translate(x_value_positive, 0);

                var ptsAraBuklePositive = VectorGeo.EvenDistributionBetWeenVectors(ptPosBukleNegative, ptPosBuklePozitive, m_secondaryRailCount);
                var addangleBukle = m_angle / (m_secondaryRailCount + 1);

                // These are WPF matrices: mirrorAcrossX negates Y and mirrorAcrossY negates X.
                var mirrorAcrossX = new Matrix(1, 0, 0, -1, 0, 0);
                var mirrorAcrossY = new Matrix(-1, 0, 0, 1, 0, 0);

                for (var i = 0; i < m_secondaryRailCount; i++)
                {
                    // From each spread point, a ray of length r at this angle is cut first against
                    // the top edge and then against the right arc circle. If neither meets, the
                    // point itself is used. Example: m_angle 30 with 2 secondary rails gives 70
                    // and 80 degrees.
                    var BukleNewAngle = 90 - m_angle + addangleBukle * (i + 1);
                    var adPointBukleA = ptsAraBuklePositive[i];
                    var adPointBukleB = new Vector2D(1, 0);
                    adPointBukleB.Rotate(BukleNewAngle);
                    adPointBukleB *= y_value_positive;
                    adPointBukleB += ptsAraBuklePositive[i];

                    var intersecitonPositive = VectorGeo.IntersectionLineLine(pt_for_buklePositive, pt_for_buklePositive2, adPointBukleA, adPointBukleB, true, false);
                    if (intersecitonPositive == null)
                    {
                        intersecitonPositive = VectorGeo.IntersectionLineCircle(new Vector2D(x_value_positive, 0), y_value_positive, adPointBukleA, adPointBukleB, 0, 90, true);
                        if (intersecitonPositive == null)
                        {
                            intersecitonPositive = ptsAraBuklePositive[i];
                        }
                    }

                    // Each rail is added four times: as found, with X negated, with both axes
                    // negated, and with Y negated. This covers all four junctions.
                    var pos = new PositionAndDirection(intersecitonPositive, BukleNewAngle) { IsTypeOf = EPositionAndDirection.SecondaryRail };
                    result.Add(pos);
                    //X ekseni dönüş
                    pos = new PositionAndDirection(intersecitonPositive, BukleNewAngle) { IsTypeOf = EPositionAndDirection.SecondaryRail };

                    pos.Position.TransformVector2D(mirrorAcrossY);
                    ((Vector2D)pos.Direction).TransformVector2D(mirrorAcrossY);
                    result.Add(pos);


                    //Y ekseni dönüş
                    pos = new PositionAndDirection(intersecitonPositive, BukleNewAngle) { IsTypeOf = EPositionAndDirection.SecondaryRail };
                    pos.Position.TransformVector2D(mirrorAcrossY);
                    ((Vector2D)pos.Direction).TransformVector2D(mirrorAcrossY);
                    pos.Position.TransformVector2D(mirrorAcrossX);
                    ((Vector2D)pos.Direction).TransformVector2D(mirrorAcrossX);
                    result.Add(pos);

                    //X eksenini dönüş
                    pos = new PositionAndDirection(intersecitonPositive, BukleNewAngle) { IsTypeOf = EPositionAndDirection.SecondaryRail };
                    pos.Position.TransformVector2D(mirrorAcrossX);
                    ((Vector2D)pos.Direction).TransformVector2D(mirrorAcrossX);
                    result.Add(pos);

                }
            }
            if (hasOppening)
            {
                // Matching gap points on the bottom edge face 270.
                result.Add(new PositionAndDirection(new Vector2D(-oppeningHeight / 2, -y_value_positive), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                result.Add(new PositionAndDirection(new Vector2D(oppeningHeight / 2, -y_value_positive), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            // For a taller outline, every position and direction in the list so far is rotated by
            // 90 degrees. Opening positions are added after this step and are not rotated.
            if (smModel.x < smModel.y)
            {
                var matrix = Matrix.Identity;
                matrix.Rotate(90);
                foreach (var posAngle in result)
                {
                    posAngle.Position.TransformVector2D(matrix);
                    ((Vector2D)posAngle.Direction).TransformVector2D(matrix);
                }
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

        /// <summary>
        /// Circle fallback: the same layout as the circular strategy with x as the diameter, so
        /// points step evenly through 360 degrees.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirectionForCircle()
        {
            var result = new List<IPositionAndDirection>();
            var smModel = m_model as IColumnOvalModel;
            var value_positive = smModel.x / 2;
            var newAngle = m_angle / (m_secondaryRailCount + 1);
            var end_designRails = System.Convert.ToInt32(360 / newAngle);
            for (int j = 0; j < end_designRails; j++)
            {
                double angle = newAngle * j;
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
