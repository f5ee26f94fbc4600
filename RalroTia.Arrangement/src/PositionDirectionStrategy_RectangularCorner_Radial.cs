/*
 * Places shear studs around a rectangular column at a corner position and returns them as
 * positions with directions, sorted. CreatePositionAndDirection reads the corner from the EdgeX
 * and EdgeY directions. Only the top-left layout is computed; the other three corners run it and
 * then mirror or rotate the result. That computation sets the inherited m_c3 and m_c4 insets, lets
 * AddConerElements fill the corner group, trims secondary studs, extends rails along both faces,
 * and adds gap and opening points through CreateGrapPoint. The mirrored variants negate the edge
 * angles on the shared model for the duration of the call.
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
    /// 角柱
    /// </summary>
    ///
    class PositionDirectionStrategy_RectangularCorner_Radial : PositionDirectionStrategy_Rectangular_Base_Radial
    {
        public PositionDirectionStrategy_RectangularCorner_Radial(IArrangementModel model, double angle, int secondaryRailCount) : base(model, angle, secondaryRailCount)
        {
        }

        /// <summary>
        /// Returns null when the model is absent, is not a corner, or lacks either edge. Otherwise
        /// the pair of edge directions picks the corner: X positive with Y negative is top-left,
        /// both positive is top-right, both negative is bottom-left, and X negative with Y positive
        /// is bottom-right.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null || m_model.EdgeType != EColumnLocation.Corner)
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
            if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_CornerBottomLeft();
            }
            if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerBottomRight();
            }
            return null;
        }

        /// <summary>
        /// Works in coordinates centred on the column, using half of x and y as its extents. x1 and
        /// y1 only limit the insets and the gap band. An empty list, not null, comes back when
        /// either face is too close to the edge.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft()
        {
            IColumnRectangleModel model = m_model as IColumnRectangleModel;
            List<IPositionAndDirection> Com_list = new List<IPositionAndDirection>();
            double TOLERANCE = 0.00001;
            // This test uses model.sr0_Factor, not the local 1.5 further down. With dm 20 the
            // limit is 15, so y 300, EdgeX.r −290 and factor 1.5 give 300 − 290 + 30 = 40, which
            // passes.
            if (model.y + model.EdgeX.r + model.sr0_Factor * model.dm < 0.75 * model.dm - TOLERANCE || model.x + model.EdgeY.r + model.sr0_Factor * model.dm < 0.75 * model.dm - TOLERANCE)
            {
                // 若剪栓钉离柱子边缘过近，则不布置
                return Com_list;
            }
            // The inset is the smallest of x1/2, y1/2 and 0.75 dm. With x1 400, y1 300 and dm 22
            // it is 16.5.
            m_c3 = Math.Min(Math.Min(model.x1 / 2, model.y1 / 2), 0.75 * model.dm);
            m_c4 = m_c3;
            // When the distance left on a face after 0.75 dm is below the inset, both insets
            // follow that distance, but never below 75. For example, y 300, EdgeX.r −280 and dm 20
            // give 5, so m_c3 and m_c4 both become 75.
            if (model.y + model.EdgeX.r - 0.75 * model.dm < m_c4 - TOLERANCE || model.x + model.EdgeY.r - 0.75 * model.dm < m_c4 - TOLERANCE)
            {
                m_c4 = Math.Min(model.y + model.EdgeX.r - 0.75 * model.dm, model.x + model.EdgeY.r - 0.75 * model.dm);//与柱子过近的剪栓钉，宽边应移至距柱子0.75dm处
                if (m_c4 >= 75)
                {
                    m_c3 = m_c4;
                }
                else
                {
                    m_c3 = 75;
                    m_c4 = 75;
                }
            }
            double deltaY = model.y - 2 * m_c3;
            double deltaX = model.x - 2 * m_c4;
            // Counts rows at about 1.5 dm spacing, both ends included. deltaX 100 with dm 20 gives
            // RoundUp(100/30 + 1) = 5. A positive length always gets at least two rows.
            int gXCount = deltaX > 0 ? MathPlus.RoundUp<int>(deltaX / (1.5 * model.dm) + 1) : 1;
            if (deltaX > 0 && gXCount == 1)
            {
                gXCount = 2;
            }
            int gYCount = deltaY > 0 ? MathPlus.RoundUp<int>(deltaY / (1.5 * model.dm) + 1) : 1;
            if (deltaY > 0 && gYCount == 1)
            {
                gYCount = 2;
            }

            // Half extents of the full and reduced sides. A difference above 0.0001 on a side
            // gives that side a central band whose studs are not main rails.
            double MyX = model.x / 2;
            double MyY = model.y / 2;
            double New_MyX = model.x1 / 2;
            double New_MyY = model.y1 / 2;
            double dx = Math.Abs(model.x - model.x1);
            double dy = Math.Abs(model.y - model.y1);
            bool bHasXDelta = dx > 0.0001;
            bool bHasYDelta = dy > 0.0001;
            // stepX comes from deltaY and gYCount, and stepY from deltaX and gXCount. A spacing
            // under 0.75 dm collapses that direction to one row. deltaY 10 with dm 20 gives 2 rows
            // 10 apart, so gYCount drops to 1.
            double stepX = gYCount - 1 > 0 ? deltaY / (gYCount - 1)
                : 0;
            double stepY = gXCount - 1 > 0 ? deltaX / (gXCount - 1) : 0;
            if (stepX < 0.75 * model.dm)
                gYCount = 1;
            if (stepY < 0.75 * model.dm)
            {
                gXCount = 1;
                stepY = 0;
            }
            // Inner corner of the stud group, inset m_c4 from the +X face and m_c3 from the −Y
            // face. Every later placement is measured from it.
            Vector2D origin = new Vector2D(model.x / 2 - m_c4, -model.y / 2 + m_c3);
            Vector2D pos = null;
            // Gap point at the opposite corner (−x/2, y/2), facing 135 degrees. It is the first
            // entry of every non-empty result.
            Com_list.Add(new PositionAndDirection(new Vector2D(-MyX, MyY), 135)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            });
            // c1lg and c2lg are the runs from the origin to the far faces. Each flag says whether
            // its run plus the edge distance r exceeds the 0.75 dm minimum, which chooses between
            // a full rail and a single fallback stud.
            double Mylrdm = 0.75 * model.dm;
            double c1lg = model.x - m_c4;
            double c2lg = model.y - m_c3;
            bool bFirstFlag = (c1lg + model.EdgeY.r + TOLERANCE) > Mylrdm;
            bool bSecondFlag = c2lg + model.EdgeX.r + TOLERANCE > Mylrdm;
            origin = new Vector2D(model.x / 2 - m_c4, -model.y / 2 + m_c3);
            
            // The corner group goes in first so that the trimming and the fallback branches find
            // main studs already in Com_list.
            AddConerElements(Com_list, gYCount, gXCount, false, true, false, true);

            if (m_secondaryRailCount > 0)
            {
                // When a side lacks room, the run of secondary corner studs is trimmed from that
                // side's end of the sorted list, stopping at the first main stud.
                if (!bFirstFlag || !bSecondFlag)
                {
                    Com_list.Sort();
                    // Gap points are left out, so each walk stops only at a main rail.
                    List<IPositionAndDirection> Mylist = Com_list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail
                        || n.IsTypeOf == EPositionAndDirection.SecondaryRail).ToList();
                    Mylist.Sort();
                    if (!bFirstFlag)
                    {
                        for (int i = 0; i < Mylist.Count; i++)
                        {
                            if (Mylist[i].IsTypeOf != EPositionAndDirection.SecondaryRail)
                                break;
                            Com_list.Remove(Mylist[i]);
                        }
                    }
                    if (!bSecondFlag)
                    {
                        for (int i = Mylist.Count - 1; i >= 0; i--)
                        {
                            if (Mylist[i].IsTypeOf != EPositionAndDirection.SecondaryRail)
                                break;
                            Com_list.Remove(Mylist[i]);
                        }
                    }
                }
            }

            // This local factor shadows model.sr0_Factor, which still drives the early exit and
            // the fallback offsets.
            double sr0_Factor = 1.5d;//group line间距为1.5倍剪栓钉直径
            origin = new Vector2D(model.x / 2 - m_c4, -model.y / 2 + m_c3);
            if (bFirstFlag)
            {
                // Count = floor((available length - tolerance) / 1.5 dm) + 1, at least 1 so that a
                // length of exactly 0 gives a step of 0, not 0/0, and the length is split evenly.
                // For example, 100 available with dm 20 gives 4 steps of 25.
                int length_FirstNewDeltaCount = MathPlus.RoundDown<int>(Math.Max(0, c1lg + model.EdgeY.r - Mylrdm - TOLERANCE) / (sr0_Factor * model.dm)) + 1;
                double length_FirstNewDeltaStep = (c1lg + model.EdgeY.r - Mylrdm) / length_FirstNewDeltaCount;
                // When the even step falls under 0.75 dm, the count drops to 0, so only the stud
                // at i = 0 is placed. For example, 10 available gives count 1 and step 10; with dm
                // 20 that is under 15, so one stud is placed instead of two.
                if (length_FirstNewDeltaStep + TOLERANCE < Mylrdm)
                {
                    if ((c1lg + model.EdgeY.r + TOLERANCE) > Mylrdm)
                    {
                        length_FirstNewDeltaCount = 0;
                    }
                    else
                    {
                        length_FirstNewDeltaCount = -1;
                    }
                }
                // The loop is inclusive, giving count + 1 studs that start at origin + (0, −m_c4),
                // move toward −X and face 270 degrees.
                for (int i = 0; i <= length_FirstNewDeltaCount; i++)
                {
                    pos = new Vector2D(0, -m_c4);
                    pos += origin;
                    pos.X -= (i * length_FirstNewDeltaStep);
                    // When x and x1 differ, studs whose X lies strictly between −(MyX − New_MyX)
                    // and MyX − New_MyX become constructive rails if further rails are allowed,
                    // and are dropped otherwise. x 600 with x1 400 gives a band from −100 to 100.
                    if (bHasXDelta)
                    {
                        // 点不是在开孔范围内，正常添加剪栓钉，剪栓钉类型为BendingCorner_vertical
                        if ((pos.X <= 0d + TOLERANCE && pos.X <= -MyX + New_MyX + TOLERANCE) || (pos.X >= 0d - TOLERANCE && pos.X >= MyX - New_MyX - TOLERANCE))
                        {
                            Com_list.Add(new PositionAndDirection(pos, 270)
                            {
                                IsTypeOf = EPositionAndDirection.MainRail
                            });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            Com_list.Add(new PositionAndDirection(pos, 270)
                            {
                                IsTypeOf = EPositionAndDirection.ConstructiveRail
                            });
                    }
                    else
                    {
                        Com_list.Add(new PositionAndDirection(pos, 270)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                }
            }
            else
            {
                // This assumes at least one main corner stud exists; FirstOrDefault returning
                // null would throw on the next line.
                IPositionAndDirection minElement = Com_list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail).OrderBy(n => ((Vector2D)n.Direction).Angle).FirstOrDefault();
                // minEle is the lowest-angle main stud moved along its Direction by
                // model.sr0_Factor·dm. The fallback stud at the far end of the run is added, as a
                // secondary rail of subcategory 1, only if it lies at or beyond that point toward
                // −X.
                Vector2D minEle = minElement.Position + (Vector2D)minElement.Direction * model.sr0_Factor * model.dm;

                pos = new Vector2D(0, -m_c4);
                pos += origin;
                pos.X -= (c1lg + model.EdgeY.r - Mylrdm);
                if (minEle.X >= pos.X)
                {
                    Com_list.Add(new PositionAndDirection(pos, 270)
                    {
                        IsTypeOf = EPositionAndDirection.SecondaryRail,
                        SubCategory = 1
                    });
                }
            }

            origin = new Vector2D(model.x / 2 - m_c4, -model.y / 2 + m_c3);
            // Same scheme on the Y side: studs run from origin + (m_c4, 0) toward +Y, face 0
            // degrees, and the band test uses y and y1.
            if (bSecondFlag)
            {
                int length_SecondNewDeltaCount = MathPlus.RoundDown<int>(Math.Max(0, c2lg + model.EdgeX.r - Mylrdm - TOLERANCE) / (sr0_Factor * model.dm)) + 1;
                double length_SecondNewDeltaStep = (c2lg + model.EdgeX.r - Mylrdm) / length_SecondNewDeltaCount;
                if (length_SecondNewDeltaStep + TOLERANCE < Mylrdm)
                {
                    if ((c2lg + model.EdgeX.r + TOLERANCE) > Mylrdm)
                    {
                        length_SecondNewDeltaCount = 0;
                    }
                    else
                    {
                        length_SecondNewDeltaCount = -1;
                    }
                }
                for (int i = 0; i <= length_SecondNewDeltaCount; i++)
                {
                    pos = new Vector2D(m_c4, 0);
                    pos += origin;
                    pos.Y += (i * length_SecondNewDeltaStep);
                    if (bHasYDelta)
                    {
                        if ((pos.Y <= 0d + TOLERANCE && pos.Y <= -MyY + New_MyY + TOLERANCE) || (pos.Y >= 0d - TOLERANCE && pos.Y >= MyY - New_MyY - TOLERANCE))
                        {
                            Com_list.Add(new PositionAndDirection(pos, 0)
                            {
                                IsTypeOf = EPositionAndDirection.MainRail
                            });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            Com_list.Add(new PositionAndDirection(pos, 0)
                            {
                                IsTypeOf = EPositionAndDirection.ConstructiveRail
                            });
                    }
                    else
                    {
                        Com_list.Add(new PositionAndDirection(pos, 0)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                }
            }
            else
            {
                // This takes the highest-angle main stud, so the same non-empty assumption
                // holds as on the X side.
                IPositionAndDirection maxElement = Com_list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail).OrderBy(n => ((Vector2D)n.Direction).Angle).LastOrDefault();
                // maxEle is the highest-angle main stud moved one model spacing along its
                // Direction. The fallback stud is kept only if it sits at or above that point in
                // Y.
                Vector2D maxEle = maxElement.Position + (Vector2D)maxElement.Direction * model.sr0_Factor * model.dm;

                pos = new Vector2D(m_c4, 0);
                pos += origin;
                pos.Y += c2lg + model.EdgeX.r - Mylrdm;
                if (maxEle.Y <= pos.Y)
                {
                    Com_list.Add(new PositionAndDirection(pos, 0)
                    {
                        IsTypeOf = EPositionAndDirection.SecondaryRail,
                        SubCategory = 1
                    });
                }
            }

            // Gap and opening points are appended after all studs, then the whole list is sorted
            // again.
            CreateGrapPoint(Com_list);
            Com_list.Sort();
            return Com_list;
        }

        /// <summary>
        /// Top-left layout mirrored across the Y axis. The edge angles are negated on the shared
        /// model before the call and negated back right after, before the null check.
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
        /// Top-left layout mirrored across the X axis, with the same temporary negation of the edge
        /// angles.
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
        /// Both axes are negated, a half turn, which keeps angular sense. The edge angles are
        /// therefore left as they are.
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

        /// <summary>
        /// Adds a pair of gap points on each side whose full and reduced lengths differ. x 600 with
        /// x1 400 gives dx 200 and points at (±100, −y/2), which match the band limits when x
        /// exceeds x1. Opening points are appended only when the model has openings and the base
        /// call yields any.
        /// </summary>
        private void CreateGrapPoint(List<IPositionAndDirection> list)
        {
            IColumnRectangleModel model = m_model as IColumnRectangleModel;
            double x = model.x / 2;
            double y = model.y / 2;
            double dx = Math.Abs(model.x - model.x1);
            double dy = Math.Abs(model.y - model.y1);
            bool bHasXDelta = dx > 0.0001;
            bool bHasYDelta = dy > 0.0001;
            if (bHasXDelta)
            {
                list.Add(new PositionAndDirection(new Vector2D(-dx / 2, -y), 270)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });
                list.Add(new PositionAndDirection(new Vector2D(dx / 2, -y), 270)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });
            }
            if (bHasYDelta)
            {
                list.Add(new PositionAndDirection(new Vector2D(x, -dy / 2), 0)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });
                list.Add(new PositionAndDirection(new Vector2D(x, dy / 2), 0)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });
            }
            if (m_model.Openings.Count > 0)
            {
                var lst = CreatePositionAndDirectionFromOpenings();
                if (lst.Count() > 0)
                {
                    list.AddRange(lst);
                }
            }
        }
    }
}
