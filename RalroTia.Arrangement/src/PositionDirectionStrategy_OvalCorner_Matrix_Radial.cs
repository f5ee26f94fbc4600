/*
 * Builds candidate anchor positions and directions for a corner column whose oval outline is two
 * end semicircles joined by straight sides, sometimes with a lead line. CreatePositionAndDirection
 * picks one of four corners from the edge directions. Only the top-left layout is computed
 * directly; the other three corners replace the shared arrangementMatrix field with a reordered
 * copy, call the top-left builder and then mirror every result. The top-left builder hands off to
 * a second routine when oval.x does not exceed oval.y. Each builder places rails along the
 * straight sides and around the arcs, sorts them, derives secondary rails between neighbouring
 * main rails, adds gap points and sorts again.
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
    /// 用于创建椭圆形端柱中非端部锚杆设计点的策略类（最大可能型集合）
    /// [1]对于角端柱，有主体和过线两部分，锚杆与端柱边线的最小距离是根据与主体而来的，所以主体的锚杆与端柱边线的最小距离是已知的，
    ///    而与过线相关的锚杆与端柱边线的最小距离，一方面简单起见是随与主体而来的，但也没有硬性要求必须与主体相同，要是创建有难度，可另行处理。
    /// [2]过线一般是0.5D，而主体的锚杆与端柱边线的最小距离是0.25D，这意味着主体与过线的交线位置至多可以放置1根锚杆，这个锚杆被认为属于主体。
    /// </summary>
    internal class PositionDirectionStrategy_OvalCorner_Matrix_Radial : PositionDirectionStrategy_Oval_Base_Matrix
    {
        /// <summary>
        /// Copies the nine counts of OrthoMatrix into arrangementMatrix in top-left order. The
        /// other three corner builders overwrite this field with a reordered copy before
        /// delegating, and the field keeps that reordering after they return.
        /// </summary>
        public PositionDirectionStrategy_OvalCorner_Matrix_Radial(IArrangementModel model, double angle, int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        {
            this.arrangementMatrix = new int[3, 3]
            {
                { matrixArrangementModel.OrthoMatrix[0, 0], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 2] },
                { matrixArrangementModel.OrthoMatrix[1, 0], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 2] },
                { matrixArrangementModel.OrthoMatrix[2, 0], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 2] }
            };
        }

        /// <summary>
        /// 创建锚杆位置和方向
        /// </summary>    
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null || m_model.EdgeType != EColumnLocation.Corner)
            {
                // A null model or a non-corner column yields null rather than an empty list.
                return null;
            }


            // The pair of edge directions selects the corner. Positive/Negative is top-left, Positive/Positive
            // top-right, Negative/Negative bottom-left and Negative/Positive bottom-right. Any other pair falls through
            // to null.
            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                // Only this branch asks the shared builder for opening gap points; the other
                // corners add them after mirroring, so those points land in final coordinates.
                return CreatePositionAndDirection_CornerTopLeft(true);

            }
            else if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerTopRight();

            }
            else if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_CornerBottomLeft();
            }
            else if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerBottomRight();
            }

            // Also reached when either edge is null.
            return null;
        }

        /// <summary>
        /// 创建左上角端柱中锚杆的位置和方向模型,该模式下长轴处于X轴正方向
        /// </summary>
        /// <param name="withGrapPointsForOpenings">是否创建过洞点</param>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft(bool withGrapPointsForOpenings)
        {
            IColumnOvalModel oval = m_model as IColumnOvalModel;
            // An equal oval.x and oval.y also goes to the vertical-axis routine.
            if (oval.x <= oval.y)//转换到上部”b大于a“的方案中计算
            {
                return CreatePositionAndDirectionForB_GT_A(withGrapPointsForOpenings);
            }


            List<IPositionAndDirection> allPDs = new List<IPositionAndDirection>(); //全部锚杆位置和方向模型
            double delta = 0.00001;

            #region 以下都是几何参数
            // The long axis lies on X here. x is the end-circle radius and y is half the straight
            // length, so the circle centres are at (±y, 0). For example, oval.x = 1000 and oval.y
            // = 600 give x = 300 and y = 200, with the straight edges running from X = -200 to 200
            // at Y = ±300.
            double x = oval.y / 2.0;
            double y = (oval.x - oval.y) / 2.0;
            // Any difference between oval.x and oval.x1 at or below 0.0001 counts as no lead line.
            double leadLineLength = Math.Abs(oval.x - oval.x1);
            double a = oval.x / 2.0;
            double a1 = oval.x1 / 2.0;
            bool hasLeadLine = leadLineLength > 0.0001;
            #endregion

            #region 以下都是矩阵布置锚杆相关参数
            // The PI factors cancel, leaving 180 / (matrix[1,0] + 1) degrees. With matrix[1,0] = 3
            // the step is 45 and i runs 1..3, giving 45, 90 and 135, so 0 and 180 on the straight
            // edges are skipped.
            double delta_angle = Math.PI / (this.arrangementMatrix[1, 0] + 1) * 180.0 / Math.PI;
            int startIndex = 1;
            int endIndex = this.arrangementMatrix[1, 0] + 1;
            #endregion




            //开始创建
            int pCount_0 = arrangementMatrix[0, 1];
            // Row 0 column 1 counts the rails on the upper straight edge; row 2 column 1 counts
            // those on the lower edge.
            int pCount_1 = arrangementMatrix[2, 1];
            double sr = ((m_ArrangementModel as IEC2MatrixArrangementModel) as IEC2ArrangementModel).sr;
            double sr0 = ((m_ArrangementModel as IEC2MatrixArrangementModel) as IEC2ArrangementModel).sr0;
            // With a single rail it sits at the middle. Otherwise the rails span from +y to -y.
            // For example, 3 rails with y = 200 sit at 200, 0 and -200. The single-rail case also
            // avoids dividing by zero.
            double start = pCount_0 == 1 ? 0 : y;
            double delta2 = pCount_0 == 1 ? 0 : 2 * y / (pCount_0 - 1);
            // dist_0 is the mean of the minimum axial rail-to-edge distance and half of bL; every
            // capacity formula below subtracts it from the edge distance.
            double dist_0 = (this.minAxialdistanceOfRailFromEdge + this.bL / 2.0) / 2;
            //①↑
            if (pCount_0 > 0)
            {
                // Capacity of a rail aimed straight at edge X: (r - dist_0 - 2*sr0)/sr + 1, passed
                // through RoundDown. For r = 1000, dist_0 = 100, sr0 = 50 and sr = 200 this gives
                // 800/200 + 1 = 5. The upper rails are added only when more than one anchor fits;
                // otherwise none of them are added.
                int count = SellaVia.Math.MathPlus.RoundDown<int>((m_model.EdgeX.r - dist_0 - 2.0 * sr0) / sr + 1);
                if (count > 1)
                {
                    for (int i = 0; i < pCount_0; i++)
                    {
                        // Each rail starts on the upper straight edge at Y = x and points up at 90
                        // degrees.
                        Vector2D v = new Vector2D(0, x);
                        v.Translate(start - delta2 * i, 0);
                        allPDs.Add(new PositionAndDirection(v, 90) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = count, IsBetweenEdgeAndColumn = true });
                    }
                }
            }

            //以下创建①↗ ⑥↙ ④↘ ⑧↖
            for (int i = startIndex; i < endIndex; i++)
            {

                double angle = delta_angle * i;
                // Points on the right end circle: (0, -x) is rotated by the angle and shifted
                // right by y, and the direction is 270 + angle.
                Vector2D v = new Vector2D(0, -x);
                v.Rotate(angle);
                v.Translate(y, 0);
                // Past 90 degrees (0.01 tolerance) the rail leans toward edge X and is kept only
                // when at least two anchors fit. At or below 90 it is added as a plain point with
                // no type set here.
                if (angle - 90.0 > 0.01)//⑧↖允许安置不止1根
                {
                    double a1_ = (angle - 90) * Math.PI / 180.0;
                    // Dividing the perpendicular reach (r + x - dist_0) by the sine of the tilt
                    // past 90 degrees gives the length along the slanted rail. x is then removed
                    // again because the rail starts on the circle. At 135 degrees the sine is
                    // about 0.707, so the reach grows by about 1.41.
                    int map_0 = SellaVia.Math.MathPlus.RoundDown<int>(((m_model.EdgeX.r + x - dist_0) / Math.Sin(a1_) - x - 2.0 * sr0) / sr + 1);
                    if (map_0 >= 2)
                    {
                        PositionAndDirection pd = new PositionAndDirection(new Vector2D(v), 270 + angle) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = map_0, IsBetweenEdgeAndColumn = true };
                        allPDs.Add(pd);
                    }
                }
                else
                {
                    allPDs.Add(new PositionAndDirection(v, 270 + angle));
                }
            }
       

            //⑤↓和④↘⑤↓延伸交线附近放置：如果存在⑤，那么应该存在两个，相对于a轴对称。
            if (hasLeadLine)
            {
                // Two upward gap points on the upper edge at ±leadLineLength/2, symmetric about
                // the Y axis.
                allPDs.Add(new PositionAndDirection(new Vector2D(leadLineLength / 2.0, x), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
                allPDs.Add(new PositionAndDirection(new Vector2D(-leadLineLength / 2.0, x), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
               
            }


            //以下创建⑤↓ ③↙ ⑦↘ ①↗
            start = pCount_1 == 1 ? 0 : y;
            delta2 = pCount_1 == 1 ? 0 : 2 * y / (pCount_1 - 1);
            for (int i = 0; i < pCount_1; i++)
            {
                // Lower-edge rails sit at Y = -x and point down at 270 degrees, spaced by the same
                // rule as the upper edge.
                Vector2D v = new Vector2D(0, -x);
                v.Translate(start - delta2 * i, 0);
                if (hasLeadLine)
                {
                    //如果是"X花样"，过滤超出a边界的情况
                    if ((v.X <= 0 + delta && v.X <= -a + a1+delta) || (v.X >= -0 - delta && v.X >= a-a1 - delta))
                    {
                        allPDs.Add(new PositionAndDirection(v, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        // A rail failing that test becomes an edge-side point only when further
                        // rails are allowed; otherwise it is dropped.
                        allPDs.Add(new PositionAndDirection(v, 270) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle });
                    }
                }
                else
                {
                    allPDs.Add(new PositionAndDirection(v, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }
            
            for (int i = startIndex; i < endIndex; i++)
            {
                double angle = delta_angle * i;
                // Points on the left end circle: (0, x) is rotated and shifted left by y, and the
                // direction is 90 + angle.
                Vector2D v = new Vector2D(0, x);
                v.Rotate(angle);
                v.Translate(-y, 0);
                double a1_ = (90.0 - angle) * Math.PI / 180.0;
                // Below 90 degrees the rail leans toward edge X, and map_0 bounds it through
                // sin(90 - angle). From 90 on, int.MaxValue removes that bound, so only edge Y
                // limits the rail.
                int map_0 = 90.0 - angle > 0.01 ? SellaVia.Math.MathPlus.RoundDown<int>(((m_model.EdgeX.r + x - dist_0) / Math.Sin(a1_) - x - 2.0 * sr0) / sr + 1) : int.MaxValue;
                double a1_1 = (angle) * Math.PI / 180.0;
                // map_1 bounds the lean toward edge Y through sin(angle), which stays positive
                // because the angle lies strictly between 0 and 180.
                int map_1 = SellaVia.Math.MathPlus.RoundDown<int>(((m_model.EdgeY.r + x - dist_0) / Math.Sin(a1_1) - x - 2.0 * sr0) / sr + 1);
                // A point is added only when both bounds allow two or more anchors, and it takes
                // the smaller of the two. This loop has no plain fallback.
                if (map_0 >= 2 && map_1 >= 2)
                {
                    PositionAndDirection pd = new PositionAndDirection(new Vector2D(v), 90 + angle) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = Math.Min(map_0, map_1), IsBetweenEdgeAndColumn = true };
                    allPDs.Add(pd);
                }
            }
            


            //②↑
            PositionAndDirection pd_2 = new PositionAndDirection(new Vector2D(0, x), 90) { IsTypeOf = EPositionAndDirection.GapPoint };
            // Gap point at the top centre (0, x), pointing up.
            allPDs.Add(pd_2);



            // The pairing pass below treats neighbouring list entries as adjacent rails, so the
            // order produced here, from the elements' own comparison, decides which pairs are
            // tested.
            allPDs.Sort();

            #region 主、过线交点
            List<IPositionAndDirection> listOfIntersection = new List<IPositionAndDirection>();
            // The upper and lower straight edges as segments, plus the two end-circle centres for
            // the arc tests.
            Vector2D left = new Vector2D(-y, x);
            Vector2D right = new Vector2D(y, x);
            Vector2D lbelow = new Vector2D(-y, -x);
            Vector2D rbelow = new Vector2D(y, -x);
            Vector2D belowLeft = new Vector2D(-y, 0);
            Vector2D belowRight = new Vector2D(y, 0);

            for (int i = 0; i < allPDs.Count; i++)
            {
                // Despite its name, next_index is the previous entry. It wraps, so entry 0 pairs
                // with the last entry.
                int next_index = (i - 1 + allPDs.Count) % allPDs.Count;
                IPositionAndDirection pd1 = allPDs[next_index];
                IPositionAndDirection pd2 = allPDs[i];
                //两条线必须不重合
                if (Math.Abs(((Vector2D)pd1.Direction).AngleMod360 - ((Vector2D)pd2.Direction).AngleMod360) < 0.001)
                    continue;
                //检查两条线是否必须主体线
                if (pd1.IsTypeOf != EPositionAndDirection.MainRail || pd2.IsTypeOf != EPositionAndDirection.MainRail)
                {
                    continue;
                }
                // Secondary rails are sought only between two main rails with different
                // directions. The helper decides how many fit between them, and zero or fewer
                // means none.
                int railNumber = PositionDirectionStrategy_Utility_Matrix.SecondaryRailsCount(this.matrixArrangementModel, pd1, pd2);
                if (railNumber <= 0)
                {
                    continue;
                }


                // Each main rail is extended along its direction by the anchor distance at
                // firstAnchorWithSecondaryRail to get an outer point; p2 is built the same way in
                // two steps.
                Vector2D p1 = (Vector2D)pd1.Direction * this.matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail] + pd1.Position;
                Vector2D p2 = (Vector2D)pd2.Direction * this.matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail];
                p2 += pd2.Position;
                // railNumber points are spread evenly between the two outer points and between the
                // two base points. The j-th pair of points defines one secondary rail, directed
                // from base toward outer point.
                List<Vector2D> start_positions = VectorGeo.EvenDistributionBetWeenVectors(p1, p2, railNumber);
                List<Vector2D> ends = VectorGeo.EvenDistributionBetWeenVectors(pd1.Position, pd2.Position, railNumber);

                for (int j = 0; j < start_positions.Count; j++)
                {
                    double angle = (start_positions[j] - ends[j]).AngleMod360;
                    // The rail base is moved onto the outline. The top edge is tried first, then
                    // the bottom edge, then the right arc from -90 to 90, then the left arc from
                    // 90 to 270. The first hit wins, and a line that meets none of them adds
                    // nothing.
                    Vector2D v = VectorGeo.IntersectionLineLine(left, right, ends[j], start_positions[j], true, true);
                    if (v != (Vector2D)null)
                    {
                        listOfIntersection.Add(new PositionAndDirection(v, angle) { IsTypeOf = EPositionAndDirection.SecondaryRail });
                    }
                    else if ((v = VectorGeo.IntersectionLineLine(lbelow, rbelow, ends[j], start_positions[j], true, true)) != (Vector2D)null)
                    {
                        listOfIntersection.Add(new PositionAndDirection(v, angle) { IsTypeOf = EPositionAndDirection.SecondaryRail });
                    }
                    else if ((v = VectorGeo.IntersectionLineCircle(belowRight, x, ends[j], start_positions[j], -90, 90, true)) != (Vector2D)null)
                    {
                        listOfIntersection.Add(new PositionAndDirection(v, angle) { IsTypeOf = EPositionAndDirection.SecondaryRail });
                    }
                    else if ((v = VectorGeo.IntersectionLineCircle(belowLeft, x, ends[j], start_positions[j], 90, 270, true)) != (Vector2D)null)
                    {
                        listOfIntersection.Add(new PositionAndDirection(v, angle) { IsTypeOf = EPositionAndDirection.SecondaryRail });
                    }
                }
            }


            // The new rails are collected separately and appended only after the loop, so the
            // pairing pass never sees them and the list is not changed while it is being iterated.
            if (listOfIntersection.Count > 0)//添加
            {
                allPDs.AddRange(listOfIntersection);
            }
            #endregion



            //如果端柱有点外挑：则需要底部和点外挑之间区域创造锚杆，但是这两个部位能否创建锚杆需要验证，所以和前面主要区域上不能一次性创建
            //如果有点挑出来，需要把点两侧挑出来的线创建上锚杆
            if (hasLeadLine)
            {
                // The lower gap points are added after the pairing pass, so they never take part
                // in it as neighbours.
                allPDs.Add(new PositionAndDirection(new Vector2D(-leadLineLength / 2.0, -x), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                allPDs.Add(new PositionAndDirection(new Vector2D(leadLineLength / 2.0, -x), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
            }


            //如果是原来“b小于a”，则左右翻转
            if (oval.x < oval.y)
            {
                //左右翻转：直径翻转；矩形宽（x）、高(y)翻转；sx跟随x关系而来的不用翻转； sy跟随y关系而来不用翻转
                Matrix mat2 = Matrix.Identity;
                mat2.Rotate(90);
                foreach (IPositionAndDirection pd in allPDs)
                {
                    mat2.TransformVector2D(pd.Position);
                    mat2.TransformVector2D((Vector2D)pd.Direction);
                }
            }

            //创建过洞点，从左上角开始，逆时针
            if (withGrapPointsForOpenings)
            {
                // The corner variants pass false here and add these points themselves after
                // mirroring.
                CreateGrapPointForOpenings(allPDs);
            }


            // Sorted again because secondary rails and gap points were appended at the end.
            allPDs.Sort();
            return allPDs;
        }

        /// <summary>
        /// 创建右上角端柱中锚杆的位置和方向模型,该模式下长轴处于X轴正方向
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            //矩阵模板需要左右对调,①~⑧需要与左上角端柱一一对应，所以以左上角端柱为参照，
            //变换矩阵中“0、1、2列”的位置即可
            arrangementMatrix = new int[3, 3]
            {
                { matrixArrangementModel.OrthoMatrix[0, 2], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 0] },
                { matrixArrangementModel.OrthoMatrix[1, 2], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 0] },
                { matrixArrangementModel.OrthoMatrix[2, 2], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 0] }
            };


            //直接创建左上角端柱的锚杆模式，但是需要让模式双方向代入计算：x取反，y取反
            //中间检查必须无条件确定：否则翻转参数会重复代入翻转，就不对了
            m_model.EdgeX.Angle *= -1;
            // Both edge angles are negated only around the shared top-left build and negated back
            // right after it, so the model keeps its original angles once this method returns; the
            // two pairs of negations must stay matched.
            m_model.EdgeY.Angle *= -1;
            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft(false);
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;


            //需要把左上角端柱左右对调
            Matrix mat = new Matrix(-1, 0, 0, 1, 0, 0);
            if (list == null)
            {
                return null;
            }
            // Matrix(-1, 0, 0, 1, 0, 0) maps (X, Y) to (-X, Y), a mirror across the Y axis,
            // applied to every position and direction; for example, (200, 300) becomes (-200,
            // 300).
            foreach (IPositionAndDirection pd in list)
            {
                mat.TransformVector2D(pd.Position);
                mat.TransformVector2D((Vector2D)pd.Direction);
            }

            //创建过洞点，从右上角开始，顺时针
            CreateGrapPointForOpenings(list);

            // Sorted again after the mirroring and the added gap points.
            list.Sort();
            return list;
        }

        /// <summary>
        /// 创建左下角端柱中锚杆的位置和方向模型,该模式下长轴处于X轴正方向
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            //矩阵模板需要上下对调,①~⑧需要与左上角端柱一一对应，所以以左上角端柱为参照，
            //变换矩阵中“0、1、2行”的位置即可
            arrangementMatrix = new int[3, 3]
            {
                { matrixArrangementModel.OrthoMatrix[2, 0], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 2] },
                { matrixArrangementModel.OrthoMatrix[1, 0], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 2] },
                { matrixArrangementModel.OrthoMatrix[0, 0], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 2] }
            };

            //直接创建左上角端柱的锚杆模式，但是需要让模式双方向代入计算：x取反，y取反
            //中间检查必须无条件确定：否则翻转参数会重复代入翻转，就不对了
            m_model.EdgeX.Angle *= -1;
            // Rows 0 and 2 were swapped above, and the edge angles are negated and restored as in
            // the top-right case.
            m_model.EdgeY.Angle *= -1;
            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft(false);
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;


            //需要把左上角端柱上下对调
            Matrix mat = new Matrix(1, 0, 0, -1, 0, 0);
            if (list == null)
            {
                return null;
            }
            // Matrix(1, 0, 0, -1, 0, 0) maps (X, Y) to (X, -Y), a mirror across the X axis.
            foreach (IPositionAndDirection pd in list)
            {
                mat.TransformVector2D(pd.Position);
                mat.TransformVector2D((Vector2D)pd.Direction);
            }

            //创建过洞点，从左下角开始，顺时针
            CreateGrapPointForOpenings(list);
            list.Sort();
            return list;
        }

        /// <summary>
        /// 创建右下角端柱中锚杆的位置和方向模型,该模式下长轴处于X轴正方向
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            //矩阵模板需要上下左右对调,①~⑧需要与左上角端柱一一对应，所以以左上角端柱为参照，    
            //变换矩阵中“0、1、2行”和“0、1、2列”的位置即可
            arrangementMatrix = new int[3, 3]
            {
                { matrixArrangementModel.OrthoMatrix[2, 2], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 0] },
                { matrixArrangementModel.OrthoMatrix[1, 2], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 0] },
                { matrixArrangementModel.OrthoMatrix[0, 2], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 0] }
            };


            //直接创建左上角端柱的锚杆模式
            //中间检查必须无条件确定：否则翻转参数会重复代入翻转，就不对了
            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft(false);


            //需要把左上角端柱左右对调和上下对调
            Matrix mat = new Matrix(-1, 0, 0, -1, 0, 0);
            if (list == null)
            {
                return null;
            }
            // Matrix(-1, 0, 0, -1, 0, 0) negates both coordinates, combining both mirrors. Unlike
            // the other two corners, the edge angles are not negated around the build here.
            foreach (IPositionAndDirection pd in list)
            {
                mat.TransformVector2D(pd.Position);
                mat.TransformVector2D((Vector2D)pd.Direction);
            }


            //创建过洞点，从右下角开始，逆时针
            CreateGrapPointForOpenings(list);


            list.Sort();
            return list;
        }

        /// <summary>
        /// 创建左上角端柱中锚杆的位置和方向模型,该模式下长轴处于Y轴正方向
        /// </summary>
        /// <param name="withGrapPointsForOpenings">是否创建过洞点</param>
        private List<IPositionAndDirection> CreatePositionAndDirectionForB_GT_A(bool withGrapPointsForOpenings)
        {
            IColumnOvalModel oval = m_model as IColumnOvalModel;
            List<IPositionAndDirection> allPDs = new List<IPositionAndDirection>(); //全部锚杆位置和方向模型
            double delta = 0.00001;

            #region 以下都是几何参数
            // x and y are the half width and half height. Because this routine runs only when
            // oval.x ≤ oval.y, a equals x and is the end-circle radius, with the circle centres at
            // (0, ±(y - a)).
            double x = oval.x / 2.0;
            double y = oval.y / 2.0;
            double a = Math.Min(oval.x, oval.y) / 2.0;
            #endregion

            #region 以下都是矩阵布置锚杆相关参数
            // The step is 180 / (matrix[0,1] + 1) degrees, and endIndex turns 180 / step back into
            // matrix[0,1] + 1 through Convert.ToInt32 rounding. With matrix[0,1] = 3 the step is
            // 45 and i runs 1..3.
            double delta_angle = Math.PI / (this.arrangementMatrix[0, 1] + 1) * 180.0 / Math.PI;
            int startIndex = 1;
            int endIndex = Convert.ToInt32(180.0 / delta_angle);
            // b is the lead-line length along Y, the difference between oval.y and oval.y1.
            double b = Math.Abs(oval.y - oval.y1);
            bool hasLeadLine = b > 0.0001;
            #endregion

            //①↗和⑥↖
            double sr = ((m_ArrangementModel as IEC2MatrixArrangementModel) as IEC2ArrangementModel).sr;
            double sr0 = ((m_ArrangementModel as IEC2MatrixArrangementModel) as IEC2ArrangementModel).sr0;
            double dist_0 = (this.minAxialdistanceOfRailFromEdge + this.bL / 2.0) / 2;
            for (int i = startIndex; i < endIndex; i++)
            {
                int index = i;
                // The angles run from 180 + step up to below 360, for example 225, 270 and 315
                // with a 45 degree step, on the lower end circle: (a, 0) is rotated and shifted
                // down to the centre (0, -(y - a)).
                double angle1 = (delta_angle * index + 180) % 360;


                //开始创建①↗和⑥↖的小旋线
                Vector2D vector = new Vector2D(a, 0);
                vector.Rotate(angle1);
                vector.Y += (-y + a);
                // Below 270 degrees (0.01 tolerance) the rail leans toward edge Y and is kept only
                // with room for two or more anchors, bounded through sin(270 - angle1). From 270
                // on it is a plain point with no type set here.
                if (angle1 - 270 < -0.01)
                {
                    double a1 = (270 - angle1) * Math.PI / 180.0;
                    int map_0 = SellaVia.Math.MathPlus.RoundDown<int>(((m_model.EdgeY.r + a - dist_0) / Math.Sin(a1) - a - 2.0 * sr0) / sr + 1);
                    if (map_0 >= 2)
                    {
                        PositionAndDirection pd = new PositionAndDirection(new Vector2D(vector), angle1) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = map_0, IsBetweenEdgeAndColumn = true };
                        allPDs.Add(pd);
                    }
                }
                else
                {
                    allPDs.Add(new PositionAndDirection(vector, angle1));
                }
            }




            //②←
            PositionAndDirection pd_2 = new PositionAndDirection(new Vector2D(0, oval.y / 2.0), 90) { IsTypeOf = EPositionAndDirection.GapPoint };
            // Gap point at the top of the outline, (0, y), pointing up.
            allPDs.Add(pd_2);


            //有点挑出来场合
            if (hasLeadLine)
            {
                // Four gap points on the long sides at Y = ±b/2, pointing outward: 180 on the left
                // and 0 on the right.
                allPDs.Add(new PositionAndDirection(new Vector2D(-x, -b / 2.0), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                allPDs.Add(new PositionAndDirection(new Vector2D(-x, b / 2.0), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                allPDs.Add(new PositionAndDirection(new Vector2D(x, -b / 2.0), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
                allPDs.Add(new PositionAndDirection(new Vector2D(x, b / 2.0), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
            }


            //⑤←和③→
            double b1 = oval.y1 / 2.0;
            // c_1 is half the straight side length. For oval.y = 1000 and oval.x = 600, c_1 = 200,
            // and three rails sit at Y = -200, 0 and 200; a single rail sits at Y = 0.
            double c_1 = (oval.y - oval.x) / 2.0;//g......h
            // Row 1 column 0 counts the left-side rails, which point left at 180 degrees.
            int pCount_0 = arrangementMatrix[1, 0];
            double start = pCount_0 == 1 ? 0 : -c_1;
            double delta2 = pCount_0 == 1 ? 0 : (oval.y - oval.x) / (pCount_0 - 1);


            if (pCount_0 > 0)
            {
                // The same straight-edge capacity rule, bounded here by edge Y; below two anchors
                // none of the left-side rails are added.
                int count = MathPlus.RoundDown<int>((m_model.EdgeY.r - dist_0 - 2.0 * sr0) / sr + 1);
                if (count > 1)
                {
                    for (int i = 0; i < pCount_0; i++)
                    {
                        Vector2D v = new Vector2D(-x, start); v.Y += delta2 * i;
                        allPDs.Add(new PositionAndDirection(v, 180) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = count, IsBetweenEdgeAndColumn = true });
                    }
                }
            }


            //④
            pCount_0 = arrangementMatrix[1, 2];
            start = pCount_0 == 1 ? 0 : -c_1;
            delta2 = pCount_0 == 1 ? 0 : (oval.y - oval.x) / (pCount_0 - 1);
            for (int i = 0; i < pCount_0; i++)
            {
                Vector2D v = new Vector2D(x, start);
                v.Y += delta2 * i;
                // With a lead line, a rail stays a main rail only when |Y| is at least y - b1,
                // within delta. For y = 500 and b1 = 400 that means |Y| ≥ 100, so a rail at Y = 0
                // is dropped, or kept as an edge-side point when further rails are allowed.
                if (hasLeadLine)
                {
                    //如果是"X花样"，在过线上让开a边界
                    if ((v.Y <= 0 + delta && v.Y <= -y + b1 + delta) || (v.Y >= -0 - delta && v.Y >= y - b1 - delta))
                    {
                        allPDs.Add(new PositionAndDirection(v, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        allPDs.Add(new PositionAndDirection(v, 0) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle });
                    }
                }
                else
                {
                    allPDs.Add(new PositionAndDirection(v, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }


            //↖↗
            for (int i = startIndex; i < endIndex; i++)
            {
                // Points on the upper end circle, centred at (0, y - a), for example at 45, 90 and
                // 135 degrees; the direction equals the angle.
                double angle2 = delta_angle * i % 360;
                double a1_ = angle2 * Math.PI / 180.0;//⑧最多可布置的锚杆数
                // map_0 bounds the lean toward edge X through sin(angle2), which is positive
                // strictly between 0 and 180.
                int map_0 = SellaVia.Math.MathPlus.RoundDown<int>(((m_model.EdgeX.r + a - dist_0) / Math.Sin(a1_) - a - 2.0 * sr0) / sr + 1);


                double a1_1 = Math.Abs(90 - angle2) * Math.PI / 180.0;//①最多可布置的锚杆数
                // map_1 applies only past 90 degrees; at or below 90, int.MaxValue lifts the edge
                // Y bound.
                int map_1 = 90 - angle2 < -0.01 ? SellaVia.Math.MathPlus.RoundDown<int>(((m_model.EdgeY.r + a - dist_0) / Math.Sin(a1_1) - a - 2.0 * sr0) / sr + 1) : int.MaxValue;
                // Points failing either bound are skipped, with no plain fallback, unlike the
                // lower-circle loop.
                if (map_0 >= 2 && map_1 >= 2)
                {
                    Vector2D vector = new Vector2D(a, 0);
                    vector.Rotate(angle2);
                    vector.Y += (y - a);

                    PositionAndDirection pd = new PositionAndDirection(vector, angle2) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = Math.Min(map_0, map_1), IsBetweenEdgeAndColumn = true };
                    allPDs.Add(pd);
                }
            }


            // Sorted before pairing, since adjacent entries become rail pairs.
            allPDs.Sort();


            #region 求主、过线交点
            List<IPositionAndDirection> listOfIntersection = new List<IPositionAndDirection>();


            // Outline pieces for the base test: the left and right straight sides at X = ±a and
            // the lower end-circle centre. The upper arc is not among them.
            Vector2D left_above = new Vector2D(-a, c_1);
            Vector2D right_above = new Vector2D(a, c_1);
            Vector2D left_below = new Vector2D(-a, -c_1);
            Vector2D right_below = new Vector2D(a, -c_1);
            Vector2D below_center = new Vector2D(0, -c_1);
            for (int i = 0; i < allPDs.Count; i++)
            {
                int next_index = (i - 1 + allPDs.Count) % allPDs.Count;
                IPositionAndDirection pd1 = allPDs[next_index];
                IPositionAndDirection pd2 = allPDs[i];
                if (Math.Abs(((Vector2D)pd1.Direction).AngleMod360 - ((Vector2D)pd2.Direction).AngleMod360) < 0.001)
                    continue;
                if (pd1.IsTypeOf != EPositionAndDirection.MainRail || pd2.IsTypeOf != EPositionAndDirection.MainRail)
                {
                    continue;
                }
                int railNumber = PositionDirectionStrategy_Utility_Matrix.SecondaryRailsCount(this.matrixArrangementModel, pd1, pd2);

                if (railNumber <= 0)
                {
                    continue;
                }


                Vector2D p1 = (Vector2D)pd1.Direction * this.matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail] + pd1.Position;
                Vector2D p2 = (Vector2D)pd2.Direction * this.matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail];
                p2 += pd2.Position;
                List<Vector2D> start_positions = VectorGeo.EvenDistributionBetWeenVectors(p1, p2, railNumber);
                List<Vector2D> ends = VectorGeo.EvenDistributionBetWeenVectors(pd1.Position, pd2.Position, railNumber);

                for (int j = 0; j < start_positions.Count; j++)
                {
                    double angle = (start_positions[j] - ends[j]).AngleMod360;
                    // Bases are placed on the left side first, then the right side, then the lower
                    // arc from 180 to 360; a line meeting none of them adds no rail.
                    Vector2D v = VectorGeo.IntersectionLineLine(left_above, left_below, ends[j], start_positions[j], true, true);
                    if (v != (Vector2D)null)
                    {
                        listOfIntersection.Add(new PositionAndDirection(v, angle) { IsTypeOf = EPositionAndDirection.SecondaryRail });
                    }
                    else if ((v = VectorGeo.IntersectionLineLine(right_below, right_above, ends[j], start_positions[j], true, true)) != (Vector2D)null)
                    {
                        listOfIntersection.Add(new PositionAndDirection(v, angle) { IsTypeOf = EPositionAndDirection.SecondaryRail });
                    }
                    else if ((v = VectorGeo.IntersectionLineCircle(below_center, a, ends[j], start_positions[j], 180, 360, true)) != (Vector2D)null)
                    {
                        listOfIntersection.Add(new PositionAndDirection(v, angle) { IsTypeOf = EPositionAndDirection.SecondaryRail });
                    }
                }
            }


            if (listOfIntersection.Count > 0)
            {
                allPDs.AddRange(listOfIntersection);
            }
            #endregion




            //创建过洞点，从左上角开始，逆时针
            if (withGrapPointsForOpenings)
            {
                // Added only when requested; calls made on behalf of the other corners pass false.
                CreateGrapPointForOpenings(allPDs);
            }


            // Final sort after the secondary rails and gap points were appended.
            allPDs.Sort();
            return allPDs;
        }
    }
}
