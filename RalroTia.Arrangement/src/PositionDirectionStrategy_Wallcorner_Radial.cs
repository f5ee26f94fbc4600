/*
 * Places shear studs for a column at a wall corner, taking its lengths from LengthOfInfluence and
 * ReducedLengthOfInfluence, and returns them sorted. Dispatch and the three mirrored corners work
 * as in the rectangular corner strategy: only the top-left layout is built, and the others flip or
 * rotate it. That layout sets the inherited m_c3 and m_c4 and places one stud on each face beside
 * the corner group from AddConerElements. It then extends both faces at a fixed 1.5 dm step up to
 * the edge limit, skipping studs in the central band, and adds gap and opening points.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Arrangement
{
    /// <summary>
    ///Wall corner 
    /// </summary>
    ///
    class PositionDirectionStrategy_Wallcorner_Radial : PositionDirectionStrategy_Rectangular_Base_Radial
    {
        public PositionDirectionStrategy_Wallcorner_Radial(IArrangementModel model, double angle, int secondaryRailCount) : base(model, angle, secondaryRailCount)
        {
        }

        /// <summary>
        /// Returns null unless the model is a wall corner with both edges present. The edge
        /// directions pick the corner as in the rectangular corner case.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null || m_model.EdgeType != EColumnLocation.WallCorner)
            {
                return null;
            }
            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_CornerTopLeft();
            }
            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerTopRight();
            }
            if ( m_model.EdgeY != null &&  m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_CornerBottomLeft();
            }
            if (m_model.EdgeY!=null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerBottomRight();
            }
            return null;
        }

        /// <summary>
        /// x and my_x both take LengthOfInfluence, and y_temp and my_y both take
        /// ReducedLengthOfInfluence. As a result the X and Y quantities below are equal: deltaX
        /// equals deltaY, dx equals dy, and the two band flags agree.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft()
        {
            IColumnInternalCornerModel model = m_model as IColumnInternalCornerModel;
            List<IPositionAndDirection> Com_list = new List<IPositionAndDirection>();
            double TOLERANCE = 0.00001;

            double x = model.LengthOfInfluence;
            double y_temp = model.ReducedLengthOfInfluence;
            double my_x = model.LengthOfInfluence;
            double my_y = model.ReducedLengthOfInfluence;
            // The inset is the smaller of half the reduced length and 0.75 dm. m_c4 keeps this
            // value throughout, so the two insets stay equal.
            m_c3 = Math.Min(Math.Min(y_temp / 2, my_y / 2), 0.75 * model.dm);
            m_c4 = m_c3;
            double deltaX = my_y - 2 * m_c3;
            double deltaY = y_temp - 2 * m_c4;
            // The count is RoundUp(delta / 0.75 dm) with no +1. delta 100 with dm 20 gives
            // RoundUp(6.67) = 7. A positive delta gets at least two.
            int gXCount = deltaX > 0 ? MathPlus.RoundUp<int>(deltaX / (0.75 * model.dm)) : 1;

            if (deltaX > 0 && gXCount == 1)
            {
                gXCount = 2;
            }

            int gYCount = deltaY > 0 ? MathPlus.RoundUp<int>(deltaY / (0.75 * model.dm)) : 1;

            if (deltaY > 0 && gYCount == 1)
            {
                gYCount = 2;
            }

            double MyX = x / 2;
            double MyY = my_x / 2;
            double New_MyX = y_temp / 2;
            double New_MyY = my_y / 2;
            double dx = Math.Abs(x - y_temp);
            double dy = Math.Abs(my_x - my_y);
            bool bHasXDelta = dx > 0.0001;
            bool bHasYDelta = dy > 0.0001;

            // 改成双剪栓钉，奇数的情况
            if (bHasXDelta && gYCount % 2 == 1)
            {
                gYCount++;
            }

            if (bHasYDelta && gXCount % 2 == 1)
            {
                gXCount++;
            }
            Vector2D origin = new Vector2D(x / 2 - m_c4, -my_x / 2 + m_c3);
            Vector2D pos = null;
            Com_list.Add(new PositionAndDirection(new Vector2D(-MyX, MyY), 135)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            });

            // First face stud, m_c3 below the origin, facing 270 degrees. No IsTypeOf is set on
            // it.
            pos = new Vector2D(0, -m_c3);
            pos += origin;
            Com_list.Add(new PositionAndDirection(pos, 270));

            if (bHasXDelta)
            {
                // With lengths 400 and 300, dx is 100 and the gap points sit at (±50, −200).
                Com_list.Add(new PositionAndDirection(new Vector2D(-dx / 2, -MyY), 270)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });
                Com_list.Add(new PositionAndDirection(new Vector2D(dx / 2, -MyY), 270)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });
            }
            origin = new Vector2D(x / 2 - m_c4, -my_x / 2 + m_c3);

            // gXCount and gYCount are equal here, so swapping them in this call would not change
            // the values passed.
            AddConerElements(Com_list, gXCount, gYCount, false, true, false, true);

            pos = new Vector2D(m_c4, 0);
            pos += origin;
            Com_list.Add(new PositionAndDirection(pos, 0));

            if (bHasYDelta)
            {
                Com_list.Add(new PositionAndDirection(new Vector2D(MyX, -dy / 2), 0)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });
                Com_list.Add(new PositionAndDirection(new Vector2D(MyX, dy / 2), 0)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });
            }

            origin = new Vector2D(x / 2 - m_c4, -my_x / 2 + m_c3);
            double sr0_Factor = 1.5d;
            double Mylrdm = 0.75 * model.dm;

            // Studs step 1.5 dm toward −X while they stay more than 0.75 dm inside the far face,
            // shifted by EdgeY.r. With lengths 400 and 300, dm 20 and r 0, origin.X is 185 and the
            // limit −185, so i runs from 1 to 12. Band studs are skipped, with no constructive
            // alternative.
            for (int i = 1; origin.X - i * sr0_Factor * model.dm > -MyX - model.EdgeY.r + Mylrdm - TOLERANCE; i++)
            {
                pos = new Vector2D(0, -m_c4);
                pos += origin;
                pos.X -= (i * sr0_Factor * model.dm);

                if (bHasXDelta)
                {
                    if ((pos.X >= 0d - TOLERANCE && pos.X >= MyX - New_MyX - TOLERANCE) || (pos.X <= 0d + TOLERANCE && pos.X <= -MyX + New_MyX + TOLERANCE))
                    {
                        Com_list.Add(new PositionAndDirection(pos, 270));
                    }
                }
                else
                {
                    Com_list.Add(new PositionAndDirection(pos, 270));
                }
            }

            origin = new Vector2D(x / 2 - m_c4, -my_x / 2 + m_c3);

            // Y-side counterpart: steps toward +Y while below MyY + EdgeX.r − 0.75 dm, facing 0
            // degrees.
            for (int i = 1; origin.Y + i * sr0_Factor * model.dm < MyY + model.EdgeX.r - Mylrdm + TOLERANCE; i++)
            {
                pos = new Vector2D(m_c4, 0);
                pos += origin;
                pos.Y += (i * sr0_Factor * model.dm);

                if (bHasYDelta)
                {
                    if ((pos.Y <= 0d + TOLERANCE && pos.Y <= -MyY + New_MyY + TOLERANCE) || (pos.Y >= 0d - TOLERANCE && pos.Y >= MyY - New_MyY - TOLERANCE))
                    {
                        Com_list.Add(new PositionAndDirection(pos, 0));
                    }
                }
                else
                {
                    Com_list.Add(new PositionAndDirection(pos, 0));
                }
            }

            // Opening points come last, and one sort then orders the whole list.
            if (m_model.Openings.Count > 0)
            {
                var lst = CreatePositionAndDirectionFromOpenings();
                if (lst.Count() > 0)
                {
                    Com_list.AddRange(lst);
                }
            }

            Com_list.Sort();
            return Com_list;
        }

        /// <summary>
        /// Top-left layout mirrored across the Y axis, with the edge angles negated only for the
        /// duration of the call.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            var list = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            Matrix mat = new Matrix(-1, 0, 0, 1, 0, 0);
            if (list == null)
            {
                return null;
            }
            foreach (var item in list)
            {
                mat.TransformVector2D(item.Position);
                mat.TransformVector2D((Vector2D)item.Direction);
            }
            list.Sort();
            return list;
        }

        /// <summary>
        /// Mirrored across the X axis, with the same temporary angle negation.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            var list = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            Matrix mat = new Matrix(1, 0, 0, -1, 0, 0);
            if (list == null)
            {
                return null;
            }
            foreach (var item in list)
            {
                mat.TransformVector2D(item.Position);
                mat.TransformVector2D((Vector2D)item.Direction);
            }
            list.Sort();
            return list;
        }

        /// <summary>
        /// Both axes are negated, a half turn, so the edge angles stay unchanged.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            var list = CreatePositionAndDirection_CornerTopLeft();
            Matrix mat = new Matrix(-1, 0, 0, -1, 0, 0);
            if (list == null)
            {
                return null;
            }
            foreach (var item in list)
            {
                mat.TransformVector2D(item.Position);
                mat.TransformVector2D((Vector2D)item.Direction);
            }
            list.Sort();
            return list;
        }
    }
}
