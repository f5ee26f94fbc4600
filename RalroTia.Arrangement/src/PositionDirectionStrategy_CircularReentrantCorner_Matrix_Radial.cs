/*
 * Lays out rail positions and directions around a circular column that stands in a reentrant
 * corner. CreatePositionAndDirection picks the corner from the signs of the two edge directions.
 * Every corner is computed by the top-left routine, and the other three corners mirror its result
 * about X, Y or both. The top-left routine places main rails and a gap point on the circle, fills
 * each gap between neighbours with secondary rails, then passes the list to one of two helpers
 * that add straight runs toward the edges. The top-left routine writes m_sr0 before those helpers
 * read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;
using RalroTia.Contracts;


namespace RalroTia.Arrangement
{
    internal class PositionDirectionStrategy_CircularReentrantCorner_Matrix_Radial : PositionDirectionStrategy_Circular_Base_Matrix
    {
        /// <summary>
        /// Offset derived from sr0_Factor and dm. It is written at the start of each top-left
        /// layout and read by both edge-run helpers, so those helpers must not run before it is
        /// set.
        /// </summary>
        private double m_sr0;

        public PositionDirectionStrategy_CircularReentrantCorner_Matrix_Radial(IArrangementModel model, double angle, int secondaryRailCount) : base(model, angle, secondaryRailCount)
        {
        }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            // Only reentrant-corner models are handled; any other edge type, or a null model,
            // yields null rather than an empty list.
            if (m_model == null || m_model.EdgeType != EColumnLocation.ReentrantCorner)
            {
                return null;
            }
            else
            {
                // The corner is chosen from the two edge directions: X positive with Y negative is
                // top-left, both positive is top-right, both negative is bottom-left, and X
                // negative with Y positive is bottom-right. A missing edge falls through to null.
                if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Negative)
                {
                    // Only this direct call asks the top-left routine to add opening points
                    // itself; the mirrored corners add them after transforming.
                    return CreatePositionAndDirection_CornerTopLeft(true);
                }
                else if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Positive)
                {
                    return this.CreatePositionAndDirection_CornerTopRight();
                }
                else if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Negative)
                {
                    return CreatePositionAndDirection_CornerBottomLeft();
                }
                else 
                {
                    if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Positive)
                      return CreatePositionAndDirection_CornerBottomRight();

                    return null;
                }
            }
        }

        /// <summary>
        /// Builds the top-left layout. Main rails span 270 degrees starting at 180, so the quarter
        /// from 90 to 180 that faces the corner gets only one GapPoint at 135 degrees.
        /// Returns null when either edge lies more than the column radius inside the column.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft(bool withGrapPointsForOpenings)
        {
           
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            IColumnCircleModel m = this.m_model as IColumnCircleModel;
            double tolerance = 0.00001;
            // The tolerance lets an edge sitting exactly at minus the radius pass: with EdgeX.r =
            // -Radius the sum is 0 plus 0.00001, which is not below zero.
            if ((m_model.EdgeX.r + m.Radius) + tolerance < 0.0 || (m_model.EdgeY.r + m.Radius) + tolerance < 0.0)
            {
                return null;
            }
            // This is set here, before either helper below runs, because both helpers read m_sr0
            // to cap their runs.
            this.m_sr0 = SellaVia.Math.MathPlus.RoundDownCommonFactor(m_model.sr0_Factor * m_model.dm, 10);
            // Main rails sit on a circle of d / 2, while the gap point and the helpers use
            // m.Radius.
            double radius = m.d / 2.0;
            int mainRailCount = this.arrangementMatrix[1, 1];
            // The 270 degrees are split into mainRailCount - 1 gaps so that the first and last
            // rails land on both ends. With mainRailCount = 4 the step is 90, giving rails at 180,
            // 270, 360 and 450 (which is 90). A matrix entry of 1 makes the divisor zero.
            double angleStep = 270.0 / (mainRailCount - 1);
            for (int i = 0; i < mainRailCount; i++)
            {
                double angle = 180.0 + (angleStep * i);
                // Each main rail starts on the circle: the point (radius, 0) is rotated by the
                // rail's angle, and the same angle becomes its direction.
                Vector2D mainRailStart = new Vector2D(radius, 0.0);
                mainRailStart.Rotate(angle);
                list.Add(new PositionAndDirection(mainRailStart, angle) { IsTypeOf = EPositionAndDirection.MainRail }
                    );
            }
            // (-R/√2, R/√2) lies on the circle of m.Radius at 135 degrees, the middle of the
            // corner quarter.
            IPositionAndDirection item = new PositionAndDirection(new Vector2D((-m.Radius / Math.Sqrt(2)), m.Radius / Math.Sqrt(2)), 135) { IsTypeOf = EPositionAndDirection.GapPoint };
            list.Add(item);
            // Sorting places neighbours next to each other, so the loop below pairs each point
            // with the one before it in sort order.
            list.Sort();
            List<IPositionAndDirection> collection = new List<IPositionAndDirection>();
            Vector2D zero = new Vector2D(0.0, 0.0);
            Vector2D previousEnd;
            Vector2D currentEnd;
            for (int j = 0; j < list.Count; j++)
            {
                // The wrapped index pairs the first entry with the last, so the gap across the end
                // of the sorted list is also filled.
                IPositionAndDirection previous = list[(j - 1 + list.Count) % list.Count];
                IPositionAndDirection current = list[j];
                // Neighbours whose angles match to within 0.001 degree would give a zero-length
                // gap, so they are skipped.
                if (Math.Abs(previous.Direction.AngleMod360 - current.Direction.AngleMod360) >= 0.001)
                {
                    int connectionCount = PositionDirectionStrategy_Utility_Matrix.SecondaryRailsCount(this.matrixArrangementModel, previous, current);
                    if (connectionCount > 0)
                    {
                        // End points are pushed out along each neighbour's direction by the column
                        // distance of the first anchor that carries a secondary rail; start points
                        // stay on the neighbours' positions.
                        previousEnd = (previous.Direction * this.matrixArrangementModel.AnchorDistancesToColumn[this.matrixArrangementModel.firstAnchorWithSecondaryRail]) + previous.Position;
                        currentEnd = (current.Direction * this.matrixArrangementModel.AnchorDistancesToColumn[this.matrixArrangementModel.firstAnchorWithSecondaryRail]);
                        currentEnd += current.Position;
                        // The k-th end is paired with the k-th start, and the vector between them
                        // gives that secondary rail's direction.
                        List<Vector2D> ends = VectorGeo.EvenDistributionBetWeenVectors(previousEnd, currentEnd, connectionCount);
                        List<Vector2D> starts = VectorGeo.EvenDistributionBetWeenVectors(previous.Position, current.Position, connectionCount);
                        for (int k = 0; k < ends.Count; k++)
                        {
                            Vector2D p = ends[k];
                            double angleMod = (p - starts[k]).AngleMod360;
                            // Rails whose direction falls strictly between 91 and 179 degrees
                            // point into the corner quarter and are dropped. For example, a
                            // direction of 135 is skipped, while 90 or 180 is kept.
                            if (!(angleMod > 91.0) || !(angleMod < 179.0))
                            {
                                // The start is moved onto the circle of d / 2 along the line from
                                // start to end, first with the range arguments -90 to 90 and, if
                                // that gives null, with 90 to 270. If both give null, no rail is
                                // added for this pair.
                                Vector2D secondaryRailStart = VectorGeo.IntersectionLineCircle(zero, radius, starts[k], p, -90.0, 90.0, true);
                                if (secondaryRailStart != null)
                                {
                                    collection.Add(new PositionAndDirection(secondaryRailStart, angleMod) { IsTypeOf = EPositionAndDirection.SecondaryRail });
                                }
                                else
                                {
                                    secondaryRailStart = VectorGeo.IntersectionLineCircle(zero, radius, starts[k], p, 90.0, 270.0, true);
                                    if (secondaryRailStart != null)
                                    {
                                        collection.Add(new PositionAndDirection(secondaryRailStart, angleMod) { IsTypeOf = EPositionAndDirection.SecondaryRail }
                                        );
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (collection.Count > 0)
            {
                list.AddRange(collection);
            }
            // The edge with the smaller offset decides which helper runs. With EdgeX.r = 300 and
            // EdgeY.r = 500, MainRailY_SecondaryRailX is used; equal offsets also choose that
            // helper.
            if (m.EdgeX.r <= m.EdgeY.r)
            {
                this.CreatePositionAndDirection_MainRailY_SecondaryRailX(m, list);
            }
            else
            {
                this.CreatePositionAndDirection_MainRailX_SecondaryRailY(m, list);
            }
            if (withGrapPointsForOpenings)
                CreateGrapPointForOpenings(list);

            // A second sort is needed because the secondary rails, helper points and opening
            // points were appended after the first sort.
            list.Sort();
            return list;
        }


        /// <summary>
        /// Computes the top-left layout and mirrors it about the Y axis, negating X. Both edge
        /// angles are negated for the shared call and restored right after it, before the null
        /// check, so the model is put back even when no layout results.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            m_model.EdgeX.Angle = m_model.EdgeX.Angle * -1.0;
            m_model.EdgeY.Angle = m_model.EdgeY.Angle * -1.0;
            var rs = this.CreatePositionAndDirection_CornerTopLeft(false);
            m_model.EdgeX.Angle = m_model.EdgeX.Angle * -1;
            m_model.EdgeY.Angle = m_model.EdgeY.Angle * -1;
            System.Windows.Media.Matrix mirrorMatrix = new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0);

            if (rs == null)
                return null;
            foreach (var item in rs)
            {
                // Position and direction are both passed through the mirror, so the direction
                // stays consistent with the moved position.
                mirrorMatrix.TransformVector2D(item.Position);
                mirrorMatrix.TransformVector2D((Vector2D)item.Direction);
            }
            // Opening points are added after the mirror, which is why the top-left call was given
            // false: these points are not transformed.
            CreateGrapPointForOpenings(rs);
            rs.Sort();
            return rs;
        }

        /// <summary>
        /// Same as the top-right case, with the same temporary negation of both edge angles, but
        /// mirrored about the X axis so that Y is negated.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            m_model.EdgeX.Angle = m_model.EdgeX.Angle * -1;
            m_model.EdgeY.Angle = m_model.EdgeY.Angle * -1;
            var rs = this.CreatePositionAndDirection_CornerTopLeft(false);
            m_model.EdgeX.Angle = m_model.EdgeX.Angle * -1;
            m_model.EdgeY.Angle = m_model.EdgeY.Angle * -1;
            System.Windows.Media.Matrix mirrorMatrix = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);
            if (rs == null)
                return null;
            foreach (var item in rs)
            {
                mirrorMatrix.TransformVector2D(item.Position);
                mirrorMatrix.TransformVector2D((Vector2D)item.Direction);
            }
            CreateGrapPointForOpenings(rs);
            rs.Sort();
            return rs;
        }

        /// <summary>
        /// Uses the top-left layout as it is, without touching the edge angles, and turns it by 180
        /// degrees by negating both X and Y.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {

            var rs = this.CreatePositionAndDirection_CornerTopLeft(false);
            System.Windows.Media.Matrix mirrorMatrix = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);
            if (rs == null)
                return null;
            foreach (var item in rs)
            {
                mirrorMatrix.TransformVector2D(item.Position);
                mirrorMatrix.TransformVector2D((Vector2D)item.Direction);
            }
            CreateGrapPointForOpenings(rs);
            rs.Sort();
            return rs;
        }



        /// <summary>
        /// Used when EdgeX.r is not larger than EdgeY.r. It adds three groups: points stepping left
        /// from the top main rail toward the Y-side limit, fixed-step secondary rails continuing
        /// that run, and points stepping up from the left main rail toward the X-side limit.
        /// </summary>
        private void CreatePositionAndDirection_MainRailY_SecondaryRailX(IColumnCircleModel m, List<IPositionAndDirection> list)
        {
       
            // The left main rails are those with X within 1 of -Radius; the highest of these
            // anchors the gap point.
            IPositionAndDirection item = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail && n.Position.X < ((-m.Radius) + 1)).OrderByDescending(n => n.Position.Y).FirstOrDefault();
             // An extra GapPoint sits 10 units above that left rail.
             item = new PositionAndDirection(new Vector2D(item.Position.X, item.Position.Y + (10)) , 180) { IsTypeOf = EPositionAndDirection.GapPoint };
            list.Add(item);
            // This is the top main rail, within 1 of +Radius in Y, with the smallest X. When none
            // exists, a point at (0, Radius) facing 90 serves as the start but is not added to the
            // list.
            item = list.Where(n => ((n.IsTypeOf == EPositionAndDirection.MainRail) && (n.Position.Y > (m.Radius - 1)))).OrderBy(n => n.Position.X).FirstOrDefault();
            if (item == null)
            {
                item = new PositionAndDirection(new Vector2D(0, m.Radius), 90)
                {
                    IsTypeOf = EPositionAndDirection.MainRail
                };
            }

            // The run ends at whichever limit is nearer the column: sr0 beyond the circle, or the
            // Y edge less a 0.75 dm clearance. Example: Radius 200, sr0 300, EdgeY.r 500, dm 20
            // and start X 0 give max(-500, -685) = -500, so the distance is 500.
            double distance = item.Position.X - Math.Max(-m.Radius - m_sr0, (-m.Radius - m.EdgeY.r) + (0.75 * m.dm));
            // Both widths are zero, so excludeX and excludeY are always false and every position
            // passes the filters below.
            double excludedWidthX = 0.0;
            double excludedWidthY = 0.0;

            bool excludeX = excludedWidthX > 0.0001;
            bool excludeY = excludedWidthY > 0.0001;
            Vector2D position = null;
            if (distance > (0.75 * m.dm))
            {
                // Rounding the count up keeps each step at most 1.5 dm. In the example, 500 / 30 =
                // 16.67 rounds up to 17 steps of about 29.4, and the last step lands exactly on X
                // = -500.
                int stepCount = MathPlus.RoundUp<int>(distance / (1.5 * m.dm));
                double step = distance / stepCount;
                for (int i = 1; i <= stepCount; i++)
                {
                    position = new Vector2D( item.Position);
                    position.X -= (step * i);
                    if ((!excludeX || (position.X > (excludedWidthX / 2.0))) || (position.X < (-excludedWidthX / 2.0)))
                    {
                        // These points are added without setting IsTypeOf or SubCategory.
                        list.Add(new PositionAndDirection(position, 90.0));
                    }
                }
            }
            // The room between the edge offset and sr0 is filled with fixed steps of 0.75 dm,
            // rounded down to a multiple of 10, continuing from the last point placed. If the
            // first loop did not run, the steps start from the rail itself.
            distance = (m.EdgeY.r - (0.75 * m.dm)) - m_sr0;
            // With the numbers above, 500 - 15 - 300 = 185, which is at least 15, so RoundDown(185
            // / 15) = 12 fixed steps follow. The small tolerance admits a distance equal to 0.75
            // dm up to rounding.
            if (distance >= ((0.75 * m.dm) - 0.0001))
            {
                int fixedStepCount = MathPlus.RoundDown<int>((distance / (0.75 * m.dm)));
                double fixedStep = MathPlus.RoundDownCommonFactor((0.75 * m.dm), 10);
                for (int j = 1; j <= fixedStepCount; j++)
                {
                    position = new Vector2D(position ?? item.Position);
                    position.X -= fixedStep;
                    if ((!excludeX || (position.X > (excludedWidthX / 2.0))) || (position.X < (-excludedWidthX / 2.0)))
                    {
                        list.Add(new PositionAndDirection(position, 90.0) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 1 });
                    }
                }
            }


            // The vertical run starts from the highest left main rail that is not also at the top.
            // upperLeftMainRail is a main rail near both -Radius in X and +Radius in Y, and only
            // its existence is used below.
            item = list.Where(n => ((n.IsTypeOf == EPositionAndDirection.MainRail) && (((n.Position.X < ((-m.Radius) + 1)) && (n.Position.Y < (m.Radius - 1)))))).OrderByDescending(n => n.Position.Y).FirstOrDefault();
            IPositionAndDirection upperLeftMainRail = list.Where(n => ((n.IsTypeOf == EPositionAndDirection.MainRail) && (((n.Position.X <= ((-m.Radius) + 1)) && (n.Position.Y > (m.Radius - 1)))))).OrderBy(n => n.Position.X).FirstOrDefault();
          
            // The vertical run mirrors the horizontal one: it goes up from the left rail to the
            // nearer of Radius + sr0 and Radius + EdgeX.r - 0.75 dm.
            distance = Math.Min(m.Radius + m_sr0, (m.Radius + m.EdgeX.r) - (0.75 * m.dm)) - item.Position.Y;
            if (distance > (0.75 * m.dm))
            {
                int stepCount = MathPlus.RoundUp<int>((distance / (1.5 * m.dm)));
                double step = distance / stepCount;
                for (int i = 1; i <= stepCount; i++)
                {
                    position = new Vector2D( item.Position);
                    position.Y += (i * step);
                    if ((!excludeY || (position.Y > (excludedWidthY / 2.0))) || (position.Y < (-excludedWidthY / 2.0)))
                    {   
                        // Points up to the column bounds' Y + Height stay main rails. Beyond that
                        // they become secondary rails when an upper-left main rail exists, and
                        // main rails otherwise. A point exactly at Y + Height is decided by the
                        // second check.
                        EPositionAndDirection positionAndDirectionType = (position.Y <= m.ColumnBounds.Y + m.ColumnBounds.Height) ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail;
                        if (position.Y >= m.ColumnBounds.Y + m.ColumnBounds.Height)
                        {
                            positionAndDirectionType = (upperLeftMainRail != null) ? EPositionAndDirection.SecondaryRail : EPositionAndDirection.MainRail;
                        }
                        list.Add(new PositionAndDirection(position, 180.0) { IsTypeOf = positionAndDirectionType, SubCategory = 1 });
                    }
                }
            }
     
        }

        /// <summary>
        /// Used when EdgeX.r is larger than EdgeY.r. It adds the same three groups as the other
        /// helper with the axes swapped: a run up from the left main rail, fixed steps continuing
        /// it in Y, then a run left from the top main rail.
        /// </summary>
        private void CreatePositionAndDirection_MainRailX_SecondaryRailY(IColumnCircleModel m, List<IPositionAndDirection> list)
        {
 
            IPositionAndDirection item = list.Where(n => ((n.IsTypeOf == EPositionAndDirection.MainRail) && (n.Position.Y > (m.Radius - 1)))).OrderBy(n => n.Position.X).FirstOrDefault();
            
            // An extra GapPoint sits 10 units to the left of that top rail.
            item = new PositionAndDirection(new Vector2D(item.Position.X - 10, item.Position.Y), 90) { IsTypeOf = EPositionAndDirection.GapPoint };
            list.Add(item);
            item = list.Where(n => ((n.IsTypeOf == EPositionAndDirection.MainRail) && (n.Position.X < ((-m.Radius) + 1)))).OrderByDescending(n => n.Position.Y).FirstOrDefault();
            // When no left main rail exists, a point at (-Radius, 0) facing 180 serves as the
            // start without being added to the list.
            if (item == null)
            {
                item = new PositionAndDirection(new Vector2D(-m.Radius, 0), 180)
                {
                    IsTypeOf = EPositionAndDirection.MainRail
                };
            }
           
            // The upward run ends at the nearer of Radius + sr0 and Radius + EdgeX.r - 0.75 dm,
            // measured from the start rail's Y.
            double distance = Math.Min(m.Radius + m_sr0, (m.Radius + m.EdgeX.r) - (0.75 * m.dm)) - item.Position.Y;
            double excludedWidthX = 0.0;
            double excludedWidthY = 0.0;

            // As in the other helper, both widths are zero, so these flags stay false and no
            // position is filtered.
            bool excludeX = excludedWidthX > 0.0001;
            bool excludeY = excludedWidthY > 0.0001;
            Vector2D position = null;
            if (distance > (0.75 * m.dm))
            {
                int count = MathPlus.RoundUp<int>(distance / (1.5 * m.dm));
                double step = distance / count;
                for (int i = 1; i <= count; i++)
                {
                    position = new Vector2D(item.Position);
                    position.Y += (i * step);
                    if ((!excludeY || (position.Y > (excludedWidthY / 2.0))) || (position.Y < (-excludedWidthY / 2.0)))
                    {
                        list.Add(new PositionAndDirection(position, 180.0));
                    }
                }
            }
            // If the first loop did not run, the steps start from the rail itself.
            distance = (m.EdgeX.r - (0.75 * m.dm)) - m_sr0;
            // The fixed steps depend on the X edge here: for EdgeX.r 500, dm 20 and sr0 300 they
            // come to RoundDown(185 / 15) = 12.
            if (distance >= ((0.75 * m.dm) - 0.0001))
            {
                int fixedStepCount = MathPlus.RoundDown<int>((distance / (0.75 * m.dm)));
                double fixedStep = MathPlus.RoundDownCommonFactor((0.75 * m.dm),10);
                for (int j = 1; j <= fixedStepCount; j++)
                {
                    position = new Vector2D(position ?? item.Position);
                    position.Y += fixedStep;
                    if ((!excludeY || (position.Y > (excludedWidthY / 2.0))) || (position.Y < (-excludedWidthY / 2.0)))
                    {   
                        list.Add(new PositionAndDirection(position, 180.0) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 1 });
                    }
                }
            }
            // The horizontal run starts from the leftmost top main rail that is not also at the
            // left side.
            item = list.Where(n => ((n.IsTypeOf == EPositionAndDirection.MainRail) && (((n.Position.Y > (m.Radius - 1)) && (n.Position.X > ((-m.Radius) + 1)))))).OrderBy(n => n.Position.X).FirstOrDefault();
            IPositionAndDirection upperLeftMainRail = list.Where(n => ((n.IsTypeOf == EPositionAndDirection.MainRail) && (((n.Position.Y >= (m.Radius - 1)) && (n.Position.X < ((-m.Radius) + 1)))))).OrderByDescending(n => n.Position.Y).FirstOrDefault();
           
            // Adding X turns the limit into a length measured from the start rail: a start at X 0
            // with a limit of 500 gives a run to X = -500.
            distance = Math.Min(m.Radius + m_sr0, (m.Radius + m.EdgeY.r) - (0.75 * m.dm)) + item.Position.X;
            if (distance > (0.75 * m.dm))
            {
                int stepCount = MathPlus.RoundUp<int>((distance / (1.5 * m.dm)));
                double step = distance / stepCount;
                for (int j = 1; j <= stepCount; j++)
                {
                    position = new Vector2D(item.Position);
                    position.X -= (step * j);
                    if ((!excludeX || (position.X > (excludedWidthX / 2.0))) || (position.X < (-excludedWidthX / 2.0)))
                    {
                       
                        // Points at or right of ColumnBounds.X stay main rails. At or left of it
                        // they become secondary rails when an upper-left main rail exists, and
                        // main rails otherwise; the second check decides a point exactly on the
                        // bound.
                        EPositionAndDirection positionAndDirectionType = (m.ColumnBounds.X <= position.X) ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail;
                        if (position.X <= m.ColumnBounds.X)
                        {
                            positionAndDirectionType = (upperLeftMainRail != null) ? EPositionAndDirection.SecondaryRail : EPositionAndDirection.MainRail;
                        }
                        list.Add(new PositionAndDirection(position, 90) { IsTypeOf = positionAndDirectionType, SubCategory = 1 });
                    }
                }
            }
        }


    }
}
