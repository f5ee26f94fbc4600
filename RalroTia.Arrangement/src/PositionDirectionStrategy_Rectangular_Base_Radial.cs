/*
 * Computes the bar positions and directions for a rectangular section whose corners are flagged
 * right-top, left-top, left-bottom and right-bottom. CreatePositionAndDirection first sets the
 * shared insets m_c3 and m_c4. It then adds, for each flagged corner, a fan of radial bars from
 * AddConerElements, and bars along every edge next to a flagged corner. CreateGrapPoint appends
 * gap markers and any opening points. The short AddConerElements overload reads m_c3 and m_c4, so
 * it only gives real insets after CreatePositionAndDirection has set them.
 */
#region 使用命名空间

using SellaVia.Data;
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Extensions = SellaVia.Math.Extensions;
#endregion

namespace RalroTia.Arrangement
{
    /// <summary>
    /// 矩形墙体，内转角，底层墙肢
    /// </summary>
    internal abstract class PositionDirectionStrategy_Rectangular_Base_Radial
        : PositionDirectionStrategy_Rectangular_Base
    {

        #region 字段
        /// <summary>
        /// Step angle in degrees, checked against 45 and 90. Radial bars at whole multiples of it
        /// are typed MainRail; the bars between them are SecondaryRail.
        /// </summary>
        protected double m_angle; // 径向筋布置最小夹角
        /// <summary>
        /// Inset from the top and bottom edges. It is set only inside CreatePositionAndDirection
        /// and stays 0 until then.
        /// </summary>
        protected double m_c3;
        /// <summary>
        /// Inset from the left and right edges. It is always assigned the same value as m_c3, and
        /// AddConerElements relies on this so that the points it projects land on both outer edges.
        /// </summary>
        protected double m_c4;
        /// <summary>
        /// Number of SecondaryRail bars between two neighbouring MainRail angles, so the fan step
        /// is m_angle/(m_secondaryRailCount+1).
        /// </summary>
        protected int m_secondaryRailCount; // 径向筋次级筋数量
        #endregion

        #region 构造函数

        /// <summary>
        /// Stores only the angle settings. The insets are worked out later from the model, on each
        /// call of CreatePositionAndDirection.
        /// </summary>
        public PositionDirectionStrategy_Rectangular_Base_Radial(IArrangementModel model, double angle, int secondaryRailCount)
            : base(model)
        {
            this.m_angle = angle;
            this.m_secondaryRailCount = secondaryRailCount;
        }

        #endregion

        #region 方法

        /// <summary>
        /// Builds the full list for a rectangular model centred on the origin, with x across and y
        /// up. Each flag adds that corner's radial fan and turns on both edges that meet at it. The
        /// edges are handled in the order top (right to left), left (top to bottom), bottom (left
        /// to right) and right (bottom to top), then gap points are added and the list is sorted.
        /// The model is read through IColumnRectangleModel.
        /// </summary>
        protected virtual List<IPositionAndDirection> CreatePositionAndDirection(bool rightTop, bool leftTop, bool leftBottom, bool rightBottom)
        {
            IColumnRectangleModel modelRm = m_model as IColumnRectangleModel;
            List<IPositionAndDirection> vector_Rm = new List<IPositionAndDirection>();
            // Tolerance for the comparisons that decide whether an edge bar falls within the x1 or
            // y1 band at either end of its edge.
            double precisionValue = 0.00001d;
            // The inset is the smallest of half of x1, half of y1 and 0.75·dm. For example,
            // x1=300, y1=400 and dm=20 give min(150, 200, 15) = 15.
            m_c3 = Math.Min(Math.Min(modelRm.x1 / 2d, modelRm.y1 / 2d), 0.75 * modelRm.dm);
            m_c4 = m_c3;

            double lengthHeight = modelRm.y - 2 * m_c3;
            double lengthWidth = modelRm.x - 2 * m_c4;

            // Bar counts along the vertical edges (longSide, from y) and the horizontal edges
            // (shortSide, from x). Each is MathPlus.RoundUp of the clear length over 1.5·dm, plus
            // one. A non-positive clear length gives a single bar.
            int longSide = lengthHeight > 0 ? MathPlus.RoundUp<int>(lengthHeight / (1.5 * modelRm.dm)) + 1 : 1; // 长边的矩形钢筋
            int shortSide = lengthWidth > 0 ? MathPlus.RoundUp<int>(lengthWidth / (1.5 * modelRm.dm)) + 1 : 1; // 短边的矩形钢筋

            double angle_point = m_angle / (this.m_secondaryRailCount + 1);
            int frirstSecondaryRailHorizontalCountMax = MathPlus.Round<int>(90 / angle_point);//十字轴另一侧筋加上

            // 存在转角墙
            double localx = modelRm.x / 2;
            double localy = modelRm.y / 2;
            double local_x1 = modelRm.x1 / 2;
            double local_y1 = modelRm.y1 / 2;
            // exist_x or exist_y is true when x differs from x1 (or y from y1) by more than
            // 0.0001. That marks the corner-wall case, where only the end bands of an edge get
            // main bars.
            double spacing_x = Math.Abs(modelRm.x - modelRm.x1);
            double spacing_y = Math.Abs(modelRm.y - modelRm.y1);
            bool exist_x = spacing_x > 0.0001;
            bool exist_y = spacing_y > 0.0001;

            // The spacing spreads the clear length evenly across count−1 gaps. For example, a
            // clear length of 300 with 3 bars gives a spacing of 150. A single bar gives a spacing
            // of 0, avoiding a divide by zero.
            double intervalLongSide = (longSide - 1 > 0) ? lengthHeight / (longSide - 1) : 0;
            double intervalShortSide = (shortSide - 1 > 0) ? lengthWidth / (shortSide - 1) : 0;

            // 净距太小，长边的钢筋间距为原矩形钢筋间距
            if (intervalLongSide < 0.75 * modelRm.dm)
            {
                // If the spacing would fall below 0.75·dm, the edge keeps one bar. The loops below
                // then place that bar at the midpoint of the edge.
                longSide = 1;
                intervalLongSide = 0;
            }

            // 净距太小，短边的钢筋间距为原矩形钢筋间距
            if (intervalShortSide < 0.75 * modelRm.dm)
            {
                shortSide = 1;
                intervalShortSide = 0;
            }

            #region 右侧纵向钢筋

            Vector2D pointStartRight = null;
            Vector2D actual_right = null;
            // Inset corner point in the top-right quadrant. Adding (0, m_c3) in the loop moves it
            // out onto the top edge at y/2.
            pointStartRight = new Vector2D(modelRm.x / 2 - m_c4, modelRm.y / 2 - m_c3);

            // 钢筋，大于450,角钢筋代替第一排构造筋
            if (rightTop)
                AddConerElements(vector_Rm, longSide, shortSide, false, true, true, false);

            // The top edge is filled when either top corner is flagged. Its own corner fan is
            // added first, and AddConerElements mirrors it for the left or bottom corners.
            if ((rightTop | leftTop) == true)
            {
                for (int i = 0; i < shortSide; i++)
                {
                    // With several bars, X starts at x/2−m_c4 and steps left by the spacing. With
                    // one bar, the −pointStartRight.X term cancels the start, so X = 0.
                    actual_right = new Vector2D(shortSide == 1 ? -pointStartRight.X : 0, m_c3);
                    actual_right += pointStartRight;
                    actual_right.X -= intervalShortSide * i;
                    // In the corner-wall case a bar is MainRail only if it lies within x1/2 of
                    // either end. For example, x=1000 and x1=300 make X ≤ −350 or X ≥ 350 main
                    // bars. A bar nearer the middle, such as X=0, becomes ConstructiveRail, and
                    // only when IsFutherRailsAllowed is set; otherwise it is left out.
                    if (exist_x == true) // 转角墙
                    {
                        if ((actual_right.X <= 0.0d + precisionValue && actual_right.X <= -localx + local_x1 + precisionValue)
                        || (actual_right.X >= 0.0d - precisionValue && actual_right.X >= localx - local_x1 - precisionValue))
                        {
                            var posandirction = new PositionAndDirection(actual_right, 90);
                            posandirction.IsTypeOf = EPositionAndDirection.MainRail;
                            vector_Rm.Add(posandirction);
                        }
                        else
                            if (this.m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            var posandirction = new PositionAndDirection(actual_right, 90);
                            posandirction.IsTypeOf = EPositionAndDirection.ConstructiveRail;
                            vector_Rm.Add(posandirction);
                        }
                    }
                    else
                    {
                        var posandirction = new PositionAndDirection(actual_right, 90);
                        posandirction.IsTypeOf = EPositionAndDirection.MainRail;
                        vector_Rm.Add(posandirction);
                    }
                }
            }


            #endregion

            #region 左侧纵向

            Vector2D pointStartLeft = null;
            Vector2D actual_left = null;
            // Left edge, filled when either left corner is flagged. The start is the top-left
            // inset point, and adding −m_c4 moves it onto the edge at X = −x/2, with direction
            // 180.
            pointStartLeft = new Vector2D(-modelRm.x / 2 + m_c4, modelRm.y / 2 - m_c3);

            // 钢筋，大于450,角钢筋代替第一排构造筋
            if (leftTop)
                AddConerElements(vector_Rm, longSide, shortSide, true, false, true, false);
            if ((leftTop | leftBottom) == true)
            {
                for (int i = 0; i < longSide; i++)
                {
                    // Y starts at y/2−m_c3 and steps down by the longSide spacing, or is 0 when
                    // there is a single bar. The y1 band test below mirrors the x1 test on the top
                    // edge.
                    actual_left = new Vector2D(-m_c4, longSide == 1 ? -pointStartLeft.Y : 0);
                    actual_left += pointStartLeft;
                    actual_left.Y -= intervalLongSide * i;
                    if (exist_y == true)
                    {
                        if ((actual_left.Y <= 0.0d + precisionValue && actual_left.Y <= -localy + local_y1 + precisionValue)
                        || (actual_left.Y >= 0.0d - precisionValue && actual_left.Y >= localy - local_y1 - precisionValue))
                        {
                            var posandirction = new PositionAndDirection(actual_left, 180);
                            posandirction.IsTypeOf = EPositionAndDirection.MainRail;
                            vector_Rm.Add(posandirction);
                        }
                        else
                            if (this.m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            var posandirction = new PositionAndDirection(actual_left, 180);
                            posandirction.IsTypeOf = EPositionAndDirection.ConstructiveRail;
                            vector_Rm.Add(posandirction);
                        }
                    }
                    else
                    {
                        var posandirction = new PositionAndDirection(actual_left, 180);
                        posandirction.IsTypeOf = EPositionAndDirection.MainRail;
                        vector_Rm.Add(posandirction);
                    }
                }
            }


            #endregion

            #region 底部纵向 钢筋，大于450,角钢筋代替第一排构造筋

            Vector2D pointStartBottom = null;
            Vector2D actual_bottom = null;
            // Bottom edge, at Y = −y/2 with direction 270. It runs from the left inset point
            // towards +X and is filled when either bottom corner is flagged.
            pointStartBottom = new Vector2D(-modelRm.x / 2 + m_c4, -modelRm.y / 2 + m_c3);

            if (leftBottom)
                AddConerElements(vector_Rm, longSide, shortSide, true, false, false, true);

            if ((leftBottom | rightBottom) == true)
            {
                for (int i = 0; i < shortSide; i++)
                {
                    actual_bottom = new Vector2D(shortSide == 1 ? -pointStartBottom.X : 0, -m_c3);
                    actual_bottom += pointStartBottom;
                    actual_bottom.X += intervalShortSide * i;
                    if (exist_x == true) // 转角墙
                    {
                        if ((actual_bottom.X <= 0.0d + precisionValue && actual_bottom.X <= -localx + local_x1 + precisionValue)
                        || (actual_bottom.X >= 0.0d - precisionValue && actual_bottom.X >= localx - local_x1 - precisionValue))
                        {
                            var posandirction = new PositionAndDirection(actual_bottom, 270);
                            posandirction.IsTypeOf = EPositionAndDirection.MainRail;
                            vector_Rm.Add(posandirction);
                        }
                        else
                            if (this.m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            var posandirction = new PositionAndDirection(actual_bottom, 270);
                            posandirction.IsTypeOf = EPositionAndDirection.ConstructiveRail;
                            vector_Rm.Add(posandirction);
                        }
                    }
                    else
                    {
                        var posandirction = new PositionAndDirection(actual_bottom, 270);
                        posandirction.IsTypeOf = EPositionAndDirection.MainRail;
                        vector_Rm.Add(posandirction);
                    }
                }
            }


            #endregion

            #region 右侧底部纵向 钢筋，大于450,角钢筋代替第一排构造筋

            Vector2D pointStartBottomRight = null;
            // Right edge, at X = x/2 with direction 0. It runs upwards from the bottom-right inset
            // point. The variable actual_left is reused here to hold those positions.
            pointStartBottomRight = new Vector2D(modelRm.x / 2 - m_c4, -modelRm.y / 2 + m_c3);

            if (rightBottom)
                AddConerElements(vector_Rm, longSide, shortSide, false, true, false, true);
            if ((rightBottom | rightTop) == true)
            {
                for (int i = 0; i < longSide; i++)
                {
                    actual_left = new Vector2D(m_c4, longSide == 1 ? -pointStartBottomRight.Y : 0);
                    actual_left += pointStartBottomRight;
                    actual_left.Y += intervalLongSide * i;
                    if (exist_y == true)
                    {
                        if ((actual_left.Y <= 0.0d + precisionValue && actual_left.Y <= -localy + local_y1 + precisionValue)
                        || (actual_left.Y >= 0.0d - precisionValue && actual_left.Y >= localy - local_y1 - precisionValue))
                        {
                            var posandirction = new PositionAndDirection(actual_left, 0);
                            posandirction.IsTypeOf = EPositionAndDirection.MainRail;
                            vector_Rm.Add(posandirction);
                        }
                        else
                            if (this.m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            var posandirction = new PositionAndDirection(actual_left, 0);
                            posandirction.IsTypeOf = EPositionAndDirection.ConstructiveRail;
                            vector_Rm.Add(posandirction);
                        }
                    }
                    else
                    {
                        var posandirction = new PositionAndDirection(actual_left, 0);
                        posandirction.IsTypeOf = EPositionAndDirection.MainRail;
                        vector_Rm.Add(posandirction);
                    }
                }
            }
            #endregion

            #region 转角墙钢筋

            // Gap markers and opening points are added after all rail bars, so the final sort
            // orders them together with the rails.
            this.CreateGrapPoint(vector_Rm, rightTop, leftTop, leftBottom, rightBottom);

            #endregion

            // The order comes from the elements' own comparison, not from the order in which they
            // were added.
            vector_Rm.Sort();
            return vector_Rm;
        }

        #region M形 

        /// <summary>
        /// Adds two GapPoint markers on each edge next to a flagged corner, but only when that
        /// edge's corner-wall flag is true. They sit at ±spacing/2 from the edge midpoint. With
        /// x=1000 and x1=300, spacing_x is 700, so the top markers fall at X=±350. These are the
        /// same limits that separate main bars from constructive bars above.
        /// </summary>
        private void CreateGrapPoint(List<IPositionAndDirection> list, bool rightTop, bool leftTop, bool leftBottom, bool rightBottom)
        {
            IColumnRectangleModel modelRm = m_model as IColumnRectangleModel;
            // 转角墙钢筋
            double localx = modelRm.x / 2;
            double localy = modelRm.y / 2;
            double spacing_x = Math.Abs(modelRm.x - modelRm.x1);
            double spacing_y = Math.Abs(modelRm.y - modelRm.y1);
            bool exist_x = spacing_x > 0.0001;
            bool exist_y = spacing_y > 0.0001;
            if (exist_x == true && (rightTop | leftTop) == true)
            {
                list.Add(new PositionAndDirection(new Vector2D(spacing_x / 2, localy), 90)
                { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-spacing_x / 2, localy), 90)
                { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            if (exist_y == true && (leftTop | leftBottom) == true)
            {
                list.Add(new PositionAndDirection(new Vector2D(-localx, spacing_y / 2), 180)
                { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-localx, -spacing_y / 2), 180)
                { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            if (exist_x == true && (leftBottom | rightBottom) == true)
            {
                list.Add(new PositionAndDirection(new Vector2D(-spacing_x / 2, -localy), 270)
                { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(spacing_x / 2, -localy), 270)
                { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            if (exist_y == true && (rightBottom | rightTop) == true)
            {
                list.Add(new PositionAndDirection(new Vector2D(localx, -spacing_y / 2), 0)
                { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(localx, spacing_y / 2), 0)
                { IsTypeOf = EPositionAndDirection.GapPoint });
            }

            // Points from the model's openings are appended only when the model has openings and
            // the helper returns at least one point.
            if (m_model.Openings.Count > 0)
            {
                var vectorAry = this.CreatePositionAndDirectionFromOpenings();
                if (vectorAry.Count() > 0)
                {
                    list.AddRange(vectorAry);
                }
            }
        }

        #endregion

        #region 切线构造筋
        /// <summary>
        /// Finds where a tangent line meets the section outline, whose half-sizes depend on the
        /// model type. The edges are tried in the order right, top, left, bottom. The first hit is
        /// returned as a GapPoint that points along the line, and null is returned when no edge is
        /// hit.
        /// </summary>
        protected override PositionAndDirection CreatePositionAndDirectionFromTangente(ILineSection line)
        {
            double localx, localy;
            if (m_model is IColumnRectangleModel)
            {
                IColumnRectangleModel tmpModel = m_model as IColumnRectangleModel;
                localx = tmpModel.x / 2;
                localy = tmpModel.y / 2;
            }
            else if (m_model is IColumnWallendModel)
            {
                IColumnWallendModel tmpModel = m_model as IColumnWallendModel;
                localx = tmpModel.Wallthickness / 2;
                localy = tmpModel.LengthOfInfluence / 2;
            }
            else if (m_model is IColumnInternalCornerModel)
            {
                IColumnInternalCornerModel tmpModel = m_model as IColumnInternalCornerModel;
                localx = tmpModel.LengthOfInfluence / 2;
                localy = tmpModel.LengthOfInfluence / 2;
            }
            else
            {
                // Only the three model kinds above have known half-sizes; any other kind stops
                // here with an exception.
                throw new NotImplementedException();
            }

            Vector2D temp1 = new Vector2D(localx, -localy);
            Vector2D temp2 = new Vector2D(localx, localy);
            ILineSection tldLine = line;
            // The right edge runs from (localx, −localy) to (localx, localy). The later calls go
            // round the rectangle counter-clockwise in the same way.
            Vector2D resultVector = VectorGeo.IntersectionLineLine(temp1, temp2, tldLine.StartVector, tldLine.EndVector, true, true);
            if (resultVector != null)
            {
                return new PositionAndDirection(resultVector,
                    ((Vector2D)tldLine.DirectionVector).Angle)
                { IsTypeOf = EPositionAndDirection.GapPoint };
            }

            temp1 = new Vector2D(localx, localy);
            temp2 = new Vector2D(-localx, localy);
            resultVector = VectorGeo.IntersectionLineLine(temp1, temp2, tldLine.StartVector, tldLine.EndVector, true, true);
            if (resultVector != null)
            {
                return new PositionAndDirection(resultVector,
                    ((Vector2D)tldLine.DirectionVector).Angle)
                { IsTypeOf = EPositionAndDirection.GapPoint };
            }

            temp1 = new Vector2D(-localx, localy);
            temp2 = new Vector2D(-localx, -localy);
            resultVector = VectorGeo.IntersectionLineLine(temp1, temp2, tldLine.StartVector, tldLine.EndVector, true, true);
            if (resultVector != null)
            {
                return new PositionAndDirection(resultVector,
                    ((Vector2D)tldLine.DirectionVector).Angle)
                { IsTypeOf = EPositionAndDirection.GapPoint };
            }

            temp1 = new Vector2D(-localx, -localy);
            temp2 = new Vector2D(localx, -localy);
            resultVector = VectorGeo.IntersectionLineLine(temp1, temp2, tldLine.StartVector, tldLine.EndVector, true, true);
            if (resultVector != null)
            {
                return new PositionAndDirection(resultVector,
                    ((Vector2D)tldLine.DirectionVector).Angle)
                { IsTypeOf = EPositionAndDirection.GapPoint };
            }
            return null;
        }
        #endregion

        #region 最内部造筋
        /// <summary>
        /// Uses the insets stored by CreatePositionAndDirection. Called before that method has run,
        /// it works with zero insets.
        /// </summary>
        protected void AddConerElements(List<IPositionAndDirection> mainList, int ns1, int ns2, bool left, bool right, bool top, bool bottom)
        {
            AddConerElements(mainList, ns1, ns2, left, right, top, bottom, m_c3, m_c4);
        }

        /// <summary>
        /// 矩形柱最内侧径向
        /// </summary>
        /// <param name="ns1"></param>
        /// <param name="ns2"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        protected void AddConerElements(List<IPositionAndDirection> mainList, int ns1, int ns2, bool left, bool right, bool top, bool bottom, double local_c3, double local_c4)
        {

            // Builds a fan of radial bars for one corner. It first computes them for the top-right
            // corner around the inset point, then mirrors them into the requested quadrant. Angles
            // run from one step above 0 to one step below 90. The exact 0 and 90 directions are
            // left to the edge loops.
            double para;
            Vector2D per = null;
            // For example, m_angle=15 with 2 secondary bars gives a step of 5. The count is then
            // round(90/5)−1 = 17, so temp runs over 5, 10, …, 85.
            double angle_point = m_angle / (this.m_secondaryRailCount + 1);
            int frirstSecondaryRailHorizontalCountMax = MathPlus.Round<int>(90 / angle_point) - 1;
            var conerElementList = new List<IPositionAndDirection>();

            Vector2D pointStart = null;
            if (m_model is IColumnRectangleModel)
            {
                IColumnRectangleModel tmpModel = m_model as IColumnRectangleModel;
                // Corner point moved inwards by both insets. Each model kind gives its own
                // half-width and half-height.
                pointStart = new Vector2D(tmpModel.x / 2 - local_c4, tmpModel.y / 2 - local_c3);
            }
            else if (m_model is IColumnWallendModel)
            {
                IColumnWallendModel tmpModel = m_model as IColumnWallendModel;
                pointStart = new Vector2D(tmpModel.Wallthickness / 2 - local_c4, tmpModel.LengthOfInfluence / 2 - local_c3);
            }
            else if (m_model is IColumnInternalCornerModel)
            {
                IColumnInternalCornerModel tmpModel = m_model as IColumnInternalCornerModel;
                pointStart = new Vector2D(tmpModel.LengthOfInfluence / 2 - local_c4, tmpModel.LengthOfInfluence / 2 - local_c3);
            }
            else
            {
                throw new NotImplementedException();
            }

            for (int i = 1; i <= frirstSecondaryRailHorizontalCountMax; i++)// 钢筋径向
            {
                var temp = angle_point * i;
                // This covers multiples of m_angle and every angle strictly between m_angle and
                // 90−m_angle. With m_angle=15 that is 15 to 75 by 5. Only 5, 10, 80 and 85 go to
                // the else branch.
                if (temp % m_angle < 0.01 || (temp > m_angle && 90 - m_angle > temp))
                {
                    // Projects from the inset point onto the outer edge. Rotating (c4/cos t, 0) by
                    // t gives (c4, c4·tan t), which lies on the right edge. Above 45 the
                    // 1/cos(90−t) factor gives (c4·cot t, c4), which lies on the top edge, and at
                    // 45 the point is the outer corner itself.
                    para = 1d / Math.Cos(temp <= 45.00001 ? temp / 180 * Math.PI : (90 - temp) / 180 * Math.PI);
                    per = new Vector2D(local_c4 * para, 0);
                    per.Rotate(temp);
                    per += pointStart;
                    // The direction is the angle itself, and whole multiples of m_angle (to within
                    // 0.01) are main bars.
                    conerElementList.Add(new PositionAndDirection(per, temp) { IsTypeOf = temp % m_angle < 0.01 ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail });
                }
                else
                {
                    Vector2D v1 = null;
                    Vector2D vs = null;
                    // Near the axes, bars are spaced evenly along the edge between the edge points
                    // at two main angles, rather than by angle. For example, temp=5 with
                    // m_angle=15 and 2 secondary bars gives v1=(c4,0), v2=(c4, c4·tan15) and index
                    // 1. The point then lies one third of the way from v1 to v2.
                    if (temp <= 45)
                    {
                        var divisor = Math.Truncate(temp / m_angle) * m_angle;
                        var tagat = Math.Min(45, divisor + m_angle);
                        v1 = new Vector2D(local_c4 * 1 / Math.Cos(divisor * Math.PI / 180), 0);
                        v1.Rotate(divisor);
                        var v2 = new Vector2D(local_c4 * 1 / Math.Cos(tagat * Math.PI / 180), 0);
                        v2.Rotate(tagat);
                        // Position of temp within its m_angle interval, counted in steps. For
                        // example, 10 % 15 = 10 over a step of 5 gives 2.
                        int index = (int)Math.Round((temp % m_angle) / angle_point);
                        vs = v2 - v1;
                        vs *= index / (this.m_secondaryRailCount + 1.0);
                        // When the vertical edges keep only one bar at Y=0, the first interval is
                        // stretched down towards that bar. Adding −pointStart.Y·(n+1−index)/(n+1)
                        // lowers the point by more the nearer it is to 0°. For example, with n=2
                        // and index 1 it moves down by two thirds of pointStart.Y.
                        if (temp < m_angle && ns1 == 1)
                        {
                            var x = (-pointStart.Y) / (this.m_secondaryRailCount + 1.0);
                            vs.Y += x * (this.m_secondaryRailCount + 1.0 - index);
                        }
                    }
                    else
                    {
                        // Mirror of the case above for angles over 45, measured from the top edge.
                        // The bounds are clamped to 45 and 90, so at 90 v2 is (0, c4), straight
                        // above the inset point.
                        var divisor = Math.Max(45, Math.Truncate(temp / m_angle) * m_angle);
                        var tagat = Math.Min(90, Math.Truncate(temp / m_angle + 1) * m_angle);
                        v1 = new Vector2D(local_c4 * 1 / Math.Cos((90 - divisor) * Math.PI / 180), 0);
                        v1.Rotate(divisor);
                        var v2 = new Vector2D(local_c4 * 1 / Math.Cos((90 - tagat) * Math.PI / 180), 0);
                        v2.Rotate(tagat);
                        int index = (int)Math.Round((temp % m_angle) / angle_point);
                        vs = v2 - v1;
                        vs *= index / (this.m_secondaryRailCount + 1.0);
                        // When the horizontal edges keep only one bar at X=0, each point near 90°
                        // is shifted towards that midpoint by index/(n+1) of pointStart.X. For
                        // example, temp=85 with n=2 gives index 2 and a shift of two thirds.
                        if (temp > 90 - m_angle && ns2 == 1)
                        {
                            var x = (-pointStart.X) / (this.m_secondaryRailCount + 1.0);
                            vs.X += x * index;
                        }
                    }
                    per = v1 + vs;
                    var cc = per.Angle;
                    per += pointStart;
                    conerElementList.Add(new PositionAndDirection(per, temp) { IsTypeOf = temp % m_angle < 0.01 ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail });

                }
            }

            // 镜像,Indicate Position is in right then transform horizontal
            if (right && top)
            {
                // do nothing, default conerElements coordinate system
            }
            else if (right && bottom)
            {
                // The fan was built for the top-right corner. Flipping Y maps it to bottom-right,
                // and the position and direction both go through the same matrix.
                Matrix temp = new Matrix(1, 0, 0, -1, 0, 0);
                foreach (var item in conerElementList)
                {
                    Extensions.TransformVector2D(temp, item.Position);
                    Extensions.TransformVector2D(temp, item.Direction as Vector2D);
                }
            }
            else if (left && top)
            {
                // Flipping X maps the top-right fan to the top-left corner.
                Matrix temp = new Matrix(-1, 0, 0, 1, 0, 0);
                foreach (var item in conerElementList)
                {
                    Extensions.TransformVector2D(temp, item.Position);
                    Extensions.TransformVector2D(temp, item.Direction as Vector2D);
                }
            }
            else if (left && bottom)
            {
                // Flipping both axes maps it to the bottom-left corner. Any flag combination not
                // tested above, including right with top, keeps the top-right layout.
                Matrix temp = new Matrix(-1, 0, 0, -1, 0, 0);
                foreach (var item in conerElementList)
                {
                    Extensions.TransformVector2D(temp, item.Position);
                    Extensions.TransformVector2D(temp, item.Direction as Vector2D);
                }
            }
            // The fan is sorted on its own before being appended, so its elements keep that order
            // at the end of the caller's list.
            conerElementList.Sort();
            conerElementList.ForEach(n => mainList.Add(n));
        }
        #endregion
        #endregion
    }
}
