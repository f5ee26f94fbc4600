/*
 * Builds the rail positions and directions for a rectangular column of the Edge type, in which
 * exactly one of EdgeX or EdgeY is set. All the geometry is worked out once, for the case where
 * EdgeX points in the positive direction. The other three cases reuse that computation: Bottom
 * rotates its finished points by 180 degrees, while Left and Right first swap the model's x/y
 * dimensions and EdgeX/EdgeY, run the same computation, restore the model and then rotate the
 * result. The computation places main rails along the bottom face and then, depending on the
 * remaining height, further rails up the left and right faces. It finally appends gap points and
 * opening points and sorts the list. It writes m_c3 and m_c4, and in the Left and Right cases the
 * shared model holds swapped values until the computation returns.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Edge-column variant of the radial rectangular strategy. The members used here but not
    /// declared here (m_model, m_angle, m_secondaryRailCount, m_c3, m_c4, AddConerElements,
    /// CreatePositionAndDirectionFromOpenings) come from the base.
    /// </summary>
    internal class PositionDirectionStrategy_RectangularEdge_Radial : PositionDirectionStrategy_Rectangular_Base_Radial
    {
        public PositionDirectionStrategy_RectangularEdge_Radial(IArrangementModel model, double angle, int secondaryRailCount) : base(model, angle, secondaryRailCount)
        {
        }

        /// <summary>
        /// Returns null when there is no model, when the column is not an Edge case, or when
        /// both or neither of EdgeX and EdgeY are set, so callers must handle null as well as an
        /// empty list.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null)
                return null;
            if (m_model.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
                return null;
            // Each case requires exactly one of EdgeX or EdgeY to be set. EdgeX positive gives
            // Top, EdgeX negative Bottom, EdgeY negative Left and EdgeY positive Right. Any other
            // combination falls through to null.
            if (m_model.InnerPerimeterAdditionalProperties.EdgeX != null && m_model.InnerPerimeterAdditionalProperties.EdgeY == null && m_model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_EdgeTop();
            }
            if (m_model.InnerPerimeterAdditionalProperties.EdgeX != null && m_model.InnerPerimeterAdditionalProperties.EdgeY == null && m_model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_EdgeBottom();
            }
            if (m_model.InnerPerimeterAdditionalProperties.EdgeY != null && m_model.InnerPerimeterAdditionalProperties.EdgeX == null && m_model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_EdgeLeft();
            }
            if (m_model.InnerPerimeterAdditionalProperties.EdgeY != null && m_model.InnerPerimeterAdditionalProperties.EdgeX == null && m_model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_EdgeRight();
            }
            return null;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeTop()
        {
            // m_model must implement IColumnRectangleModel; otherwise the cast yields null and the
            // first member access throws.
            IColumnRectangleModel columnRectangleModel = m_model as IColumnRectangleModel;
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            double tolerance = 0.00001;
            // Returns an empty list, not null, when the height plus r plus sr0_Factor·dm falls
            // below 0.75·dm. Example: with dm = 20, sr0_Factor = 0.5 and r = 0, the threshold is
            // 15, so any y under 5 returns empty.
            if ((columnRectangleModel.y + columnRectangleModel.EdgeX.r + (columnRectangleModel.sr0_Factor * columnRectangleModel.dm) < 0.75 * columnRectangleModel.dm - tolerance))
            {
                return list;
            }

            // Both corner insets start as the smallest of half x1, half y1 and 0.75·dm. For
            // example, x1 = 400, y1 = 300 and dm = 20 give 15. They are stored in fields, so they
            // stay set on the instance after this call.
            m_c3 = Math.Min(Math.Min(columnRectangleModel.x1 / 2, columnRectangleModel.y1 / 2), 0.75 * columnRectangleModel.dm);
            m_c4 = m_c3;

            // When the height plus r leaves less than the inset above the 0.75·dm band, the insets
            // shrink to y + r − 0.75·dm, but never below 75. Example: dm = 200, y = 200, r = 0
            // with large x1 and y1 gives m_c3 = 150. Then 200 − 150 = 50 is under 150, and 50 is
            // under 75, so both insets become 75.
            if (columnRectangleModel.y + columnRectangleModel.EdgeX.r - 0.75 * columnRectangleModel.dm < m_c4 - tolerance)
            {
                m_c4 = columnRectangleModel.y + columnRectangleModel.EdgeX.r - 0.75 * columnRectangleModel.dm;
                if (m_c4 >= 75)
                    m_c3 = m_c4;
                else
                {
                    m_c3 = 75; m_c4 = 75;
                }
            }
            // length is the vertical span between the corner insets and length1 the horizontal
            // span. A non-positive value leads to a count of one below.
            double length = columnRectangleModel.y - 2 * m_c3;
            double length1 = columnRectangleModel.x - 2 * m_c4;
            // RoundUp(L/(1.5·dm) + 1) keeps the spacing at or under 1.5·dm. For example, length1 =
            // 300 with dm = 20 gives 11 columns, 30 apart. A positive length gets at least two
            // rows.
            int rowCount = length > 0 ? MathPlus.RoundUp<int>(length / (1.5 * columnRectangleModel.dm) + 1) : 1;
            if (length > 0 && rowCount == 1)
            {
                rowCount = 2;
            }
            int colCount = length1 > 0 ? MathPlus.RoundUp<int>(length1 / (1.5 * columnRectangleModel.dm) + 1) : 1;
            double dAngle = m_angle / (m_secondaryRailCount + 1);
            int railCount = MathPlus.Round<int>(90 / dAngle);
            double xbase1 = columnRectangleModel.x / 2;
            double ybase1 = columnRectangleModel.y / 2;
            double xbase2 = columnRectangleModel.x1 / 2;
            double ybase2 = columnRectangleModel.y1 / 2;
            // The offset flags are true when x differs from x1, or y from y1, by more than 1e-4.
            // Only then is the central gap of width xsub or ysub treated specially below and in
            // CreateGrapPoint.
            double xsub = Math.Abs(columnRectangleModel.x - columnRectangleModel.x1);
            double ysub = Math.Abs(columnRectangleModel.y - columnRectangleModel.y1);
            bool isOffsetX = xsub > 0.0001;
            bool isOffsetY = ysub > 0.0001;
            double rowSpacing = (rowCount - 1 > 0 ? length / (rowCount - 1) : 0);
            double colSpacing = (colCount - 1 > 0 ? length1 / (colCount - 1) : 0);

            // A spacing under 0.75·dm collapses that direction to a single row or column. This
            // also catches a count of 1, whose spacing is 0. colSpacing is zeroed, but rowSpacing
            // keeps its value.
            if (rowSpacing < 0.75 * columnRectangleModel.dm)
            {
                rowCount = 1;
            }
            if (colSpacing < 0.75 * columnRectangleModel.dm)
            {
                colCount = 1;
                colSpacing = 0;
            }
            // Lower-left inset point, measured from the rectangle centre at the origin; the rails
            // below are built relative to it.
            Vector2D position = new Vector2D(-columnRectangleModel.x / 2 + m_c4, -columnRectangleModel.y / 2 + m_c3);
            Vector2D directionPos = null;
            // The first gap point sits at the middle of the top face, pointing up.
            PositionAndDirection positionAndDirection = new PositionAndDirection(new Vector2D(0, ybase1), 90);
            positionAndDirection.IsTypeOf = EPositionAndDirection.GapPoint;
            list.Add(positionAndDirection);
            // tempY is the 0.75·dm band. isYnKneq1 is true when the height above the bottom inset
            // plus r exceeds that band. It chooses between extra side rows and a single side
            // secondary rail further down, and it also gates the secondary-rail trimming.
            double tempY = 0.75 * columnRectangleModel.dm;
            double ynk = columnRectangleModel.y - m_c3;
            bool isYnKneq1 = ynk + columnRectangleModel.EdgeX.r + tolerance > tempY;
            AddConerElements(list, rowCount, colCount, true, false, false, true);

            // Bottom-face rails point down (270). Y drops by m_c3 to −y/2, and X steps by
            // colSpacing from the left inset. A single column is centred at X = 0 by cancelling
            // position.X.
            for (int col = 0; col < colCount; col++)
            {
                directionPos = new Vector2D(colCount == 1 ? -position.X : 0, -m_c3);
                directionPos = position + directionPos;
                directionPos.X += colSpacing * col;
                // With an offset, only points outside the central gap from −xsub/2 to xsub/2
                // become main rails. Points inside become constructive rails when further rails
                // are allowed and are otherwise dropped. Example: x = 400 and x1 = 300 give xsub =
                // 100, so a rail at X = 30 falls in the gap. If x1 exceeds x, every point passes
                // the test.
                if (isOffsetX)
                {
                    if ((directionPos.X <= (0 + tolerance) && directionPos.X <= (-xbase1 + xbase2 + tolerance)) || (directionPos.X >= 0 - tolerance && directionPos.X >= xbase1 - xbase2 - tolerance))
                    {
                        list.Add(new PositionAndDirection(directionPos, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else
                    {
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            list.Add(new PositionAndDirection(directionPos, 270) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(directionPos, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }

            // Moves the reference point to the lower-right inset before the second corner call.
            position = new Vector2D(columnRectangleModel.x / 2 - m_c4, -columnRectangleModel.y / 2 + m_c3);
            AddConerElements(list, rowCount, colCount, false, true, false, true);
            // Secondary rails at either end of the sorted main/secondary sequence are removed, so every
            // remaining secondary rail has a main rail on both sides. This relies on list.Sort
            // ordering the points along the perimeter.
            if (m_secondaryRailCount > 0 && !isYnKneq1)
            {
                list.Sort();
                var listTemp = list.Where((n) => n.IsTypeOf == EPositionAndDirection.MainRail || n.IsTypeOf == EPositionAndDirection.SecondaryRail).ToList();
                listTemp.Sort();
                for (int i = 0; i < listTemp.Count; i++)
                {
                    if (listTemp[i].IsTypeOf == EPositionAndDirection.SecondaryRail)
                        list.Remove(listTemp[i]);
                    else
                        break;
                }
                for (int i = listTemp.Count - 1; i >= 0; i--)
                {
                    if (listTemp[i].IsTypeOf == EPositionAndDirection.SecondaryRail)
                        list.Remove(listTemp[i]);
                    else
                        break;
                }
            }
            // Back to the lower-left inset as the base of the side rails.
            position = new Vector2D(-columnRectangleModel.x / 2 + m_c4, -columnRectangleModel.y / 2 + m_c3);
            double coff = 1.5;
            if (isYnKneq1)
            {
                // Side rows cover the height ynk + r − 0.75·dm at most 1.5·dm apart. Subtracting
                // the tolerance stops an exact multiple from adding a row. Example: a span of 90
                // with dm = 20 gives RoundDown(2.99…) + 1 = 3 intervals of 30, so rows 0 to 3
                // place four rails per side.
                int extraRows = MathPlus.RoundDown<int>((ynk + columnRectangleModel.EdgeX.r - tempY - tolerance) / (coff * columnRectangleModel.dm)) + 1;
                double rowSpacingTemp = (ynk + columnRectangleModel.EdgeX.r - tempY) / extraRows;
                // If the spacing drops below 0.75 dm, the rows reduce to only the corner row
                // (extraRows = 0). With extraRows = -1, the loops below add nothing.
                if ((rowSpacingTemp + tolerance < tempY))
                {
                    if (ynk + columnRectangleModel.EdgeX.r + tolerance > tempY)
                    {
                        extraRows = 0;
                    }
                    else
                    {
                        extraRows = -1;
                    }
                }
                // Rails pointing left (180) along the left face; the next loop mirrors it on the
                // right face with direction 0.
                for (int row = 0; row <= extraRows; row++)
                {
                    // X moves out by m_c4 onto the left face at −x/2, and Y rises from the bottom
                    // inset by row·rowSpacingTemp.
                    directionPos = new Vector2D(-m_c4, 0);
                    directionPos = position + directionPos;
                    directionPos.Y += row * rowSpacingTemp;
                    // The same gap rule as on the bottom face, applied to Y with ybase1 and
                    // ybase2.
                    if (isOffsetY)
                    {
                        if ((directionPos.Y <= (0 + tolerance) && directionPos.Y <= (-ybase1 + ybase2 + tolerance)) || (directionPos.Y >= 0 - tolerance && directionPos.Y >= ybase1 - ybase2 - tolerance))
                        {
                            list.Add(new PositionAndDirection(directionPos, 180) { IsTypeOf = EPositionAndDirection.MainRail }); //Left
                        }
                        else
                        {
                            if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                                list.Add(new PositionAndDirection(directionPos, 180) { IsTypeOf = EPositionAndDirection.ConstructiveRail }); //Left
                        }
                    }
                    else
                    {
                        list.Add(new PositionAndDirection(directionPos, 180) { IsTypeOf = EPositionAndDirection.MainRail }); //Left
                    }
                }
                // Right face, starting from the lower-right inset and moving out by m_c4 to x/2.
                position = new Vector2D(columnRectangleModel.x / 2 - m_c4, -columnRectangleModel.y / 2 + m_c3);
                for (int row = 0; row <= extraRows; row++)
                {
                    directionPos = new Vector2D(m_c4, 0);
                    directionPos = position + directionPos;
                    directionPos.Y += row * rowSpacingTemp;
                    if (isOffsetY)
                    {
                        if ((directionPos.Y <= (0 + tolerance) && directionPos.Y <= (-ybase1 + ybase2 + tolerance)) || (directionPos.Y >= 0 - tolerance && directionPos.Y >= ybase1 - ybase2 - tolerance))
                        {
                            list.Add(new PositionAndDirection(directionPos, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                        }
                        else
                        {
                            if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                                list.Add(new PositionAndDirection(directionPos, 0) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                    else
                    {
                        list.Add(new PositionAndDirection(directionPos, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                }
            }
            else
            {
                // Takes the main rail with the smallest direction angle. It assumes at least one
                // main rail exists, otherwise p0 is null and the next line throws.
                IPositionAndDirection p0 = list.Where((n) => n.IsTypeOf == EPositionAndDirection.MainRail).OrderBy((n) => ((Vector2D)n.Direction).Angle).FirstOrDefault();
                // vector is the tip of that rail extended by sr0_Factor·dm. A side secondary rail
                // (SubCategory 1) is added only when the tip's Y is not above the candidate
                // point's Y.
                Vector2D vector = p0.Position + (Vector2D)p0.Direction * columnRectangleModel.sr0_Factor * (columnRectangleModel).dm;
                directionPos = new Vector2D(-m_c4, 0);
                directionPos = position + directionPos;
                // The candidate Y simplifies to y/2 + r − 0.75·dm, because position.Y = −y/2 +
                // m_c3 and ynk = y − m_c3. For example, dm = 200, y = 200, r = 0 with m_c3 = 75
                // gives −50.
                directionPos.Y += ynk + columnRectangleModel.EdgeX.r - tempY;
                if (vector.Y <= directionPos.Y)
                    list.Add(new PositionAndDirection(directionPos, 180) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 1 }); //Left
                position = new Vector2D(columnRectangleModel.x / 2 - m_c4, -columnRectangleModel.y / 2 + m_c3);
                directionPos = new Vector2D(m_c4, 0);
                directionPos = position + directionPos;
                directionPos.Y += ynk + columnRectangleModel.EdgeX.r - tempY;
                if (vector.Y <= directionPos.Y)
                    list.Add(new PositionAndDirection(directionPos, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 1 });
            }
            // Gap and opening points are added after all rails. The final Sort orders the whole
            // list, gap points included, by the element type's comparison.
            CreateGrapPoint(list);
            list.Sort();
            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeBottom()
        {
            // Bottom is the Top result transformed by the matrix (−1, 0, 0, −1), which negates
            // both coordinates of every position and direction, a 180 degree turn. The list is
            // then sorted again.
            var r = CreatePositionAndDirection_EdgeTop();
            var matrix = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);
            if (r == null)
                return null;
            foreach (var item in r)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }
            r.Sort();
            return r;
        }
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeLeft()
        {
            // Left is computed in a swapped frame so that EdgeTop sees a top edge: EdgeY moves
            // into EdgeX, x is swapped with y, and x1 with y1. The local x1 holds the original x
            // and the local y1 the original y1, for the restore.
            IColumnRectangleModel columnRectangleModel = m_model as IColumnRectangleModel;
            var ed = columnRectangleModel.EdgeY;
            columnRectangleModel.EdgeX = ed;
            columnRectangleModel.EdgeY = null;
            var x1 = columnRectangleModel.x;
            var y1 = columnRectangleModel.y1;
            columnRectangleModel.x = columnRectangleModel.y;
            columnRectangleModel.y1 = columnRectangleModel.x1;
            columnRectangleModel.y = x1;
            columnRectangleModel.x1 = y1;
            var r = CreatePositionAndDirection_EdgeTop();
            // The model is restored before the null check, so the dimensions and edges are back to
            // their original values whether or not a list came back.
            columnRectangleModel.EdgeX = null;
            columnRectangleModel.EdgeY = ed;
            columnRectangleModel.y = columnRectangleModel.x;
            columnRectangleModel.x1 = columnRectangleModel.y1;
            columnRectangleModel.x = x1;
            columnRectangleModel.y1 = y1;
            // The Top-frame result, including its gap and opening points, is rotated by 90 degrees
            // back into the model's own frame.
            var matrix = System.Windows.Media.Matrix.Identity;
            matrix.Rotate(90);
            if (r == null)
                return null;
            foreach (var item in r)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }
            r.Sort();
            return r;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeRight()
        {
            // Same swap and restore of the shared model as in the Left case.
            IColumnRectangleModel columnRectangleModel = m_model as IColumnRectangleModel;
            var ed = columnRectangleModel.EdgeY;
            columnRectangleModel.EdgeX = ed;
            columnRectangleModel.EdgeY = null;
            var x1 = columnRectangleModel.x;
            var y1 = columnRectangleModel.y1;
            columnRectangleModel.x = columnRectangleModel.y;
            columnRectangleModel.y1 = columnRectangleModel.x1;
            columnRectangleModel.y = x1;
            columnRectangleModel.x1 = y1;
            var r = CreatePositionAndDirection_EdgeTop();
            columnRectangleModel.EdgeX = null;
            columnRectangleModel.EdgeY = ed;
            columnRectangleModel.y = columnRectangleModel.x;
            columnRectangleModel.x1 = columnRectangleModel.y1;
            columnRectangleModel.x = x1;
            columnRectangleModel.y1 = y1;
            var matrix = System.Windows.Media.Matrix.Identity;
            matrix.Rotate(90);
            // Combining the 180 degree negation with the 90 degree rotation gives a net 270 degree
            // turn, the opposite of the Left case.
            matrix = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0) * matrix;
            if (r == null)
                return null;
            foreach (var item in r)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }
            r.Sort();
            return r;
        }

        /// <summary>
        /// Adds gap points at the ends of the central gap wherever x differs from x1 or y from y1,
        /// then any points derived from openings. It runs inside EdgeTop, so in the Left and Right
        /// cases it reads the swapped dimensions and its points are rotated along with the rails.
        /// </summary>
        private void CreateGrapPoint(List<IPositionAndDirection> list)
        {
            IColumnRectangleModel columnRectangleModel = m_model as IColumnRectangleModel;
            double xbase = columnRectangleModel.x / 2;
            double ybase = columnRectangleModel.y / 2;
            double xsub = Math.Abs(columnRectangleModel.x - columnRectangleModel.x1);
            double ysub = Math.Abs(columnRectangleModel.y - columnRectangleModel.y1);
            bool isOffsetX = xsub > 0.0001;
            bool isOffsetY = ysub > 0.0001;

            if (isOffsetX)
            {
                // Two points on the bottom face at ±xsub/2, pointing down. For example, x = 400
                // and x1 = 300 give X = −50 and 50.
                list.Add(new PositionAndDirection(new Vector2D(-xsub / 2, -ybase), (270)) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D((xsub / 2), -ybase), (270)) { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            if (isOffsetY)
            {
                // Four points at ±ysub/2, two on the left face pointing 180 and two on the right
                // face pointing 0.
                list.Add(new PositionAndDirection(new Vector2D(-xbase, -ysub / 2), (180)) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-xbase, (ysub / 2)), (180)) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(xbase, -ysub / 2), (0)) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(xbase, (ysub / 2)), (0)) { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            // Opening points come from the base helper and are appended only when it returns any.
            if (m_model.Openings.Count > 0)
            {
                var pList = CreatePositionAndDirectionFromOpenings();
                if (pList.Count() > 0)
                    list.AddRange(pList);
            }
        }
    }
}
