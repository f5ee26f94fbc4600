/*
 * Builds the radial stud-rail points for a circular column at a single slab edge.
 * CreatePositionAndDirection reads which edge is set from InnerPerimeterAdditionalProperties.
 * CreatePositionAndDirection_EdgeTop does the real work: evenly spaced rays, anchor caps for rays
 * reaching toward the edge, a gap point, and secondary rails between adjacent main rails. Bottom,
 * left and right call it without opening points, transform positions and directions with a WPF
 * matrix, add opening points and sort. Left and right temporarily move the model's EdgeY into
 * EdgeX and null EdgeY, because the top builder reads only model.EdgeX, then put both back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// 边部抗剪钉点集生成，点集从 X 轴箍筋坐标开始，顺时针方向布置最上到最下
    /// </summary>
    class PositionDirectionStrategy_CircularEdge_Matrix_Radial : PositionDirectionStrategy_Circular_Base_Matrix
    {
        public PositionDirectionStrategy_CircularEdge_Matrix_Radial(IArrangementModel model, double angle, int secondaryRailCount) :
            base(model, angle, secondaryRailCount)
        { }

        /// <summary>
        /// Exactly one of EdgeX and EdgeY must be set. Positive X selects top, negative X bottom,
        /// negative Y left and positive Y right. Any other combination, a missing model, or a
        /// location other than Edge returns null.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null || m_model.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
                return null;
            if (m_model.InnerPerimeterAdditionalProperties.EdgeX != null        // EdgeX 有数据
                && m_model.InnerPerimeterAdditionalProperties.EdgeY == null     // EdgeY 无数据
                && m_model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
                return CreatePositionAndDirection_EdgeTop(true);
                    
            else if (m_model.InnerPerimeterAdditionalProperties.EdgeX != null       // EdgeX 有数据
                && m_model.InnerPerimeterAdditionalProperties.EdgeY == null     // EdgeY 无数据
                && m_model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
                return CreatePositionAndDirection_EdgeBottom();

            else if (m_model.InnerPerimeterAdditionalProperties.EdgeY != null       // EdgeY 有数据
                && m_model.InnerPerimeterAdditionalProperties.EdgeX == null     // EdgeX 无数据
                && m_model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
                return CreatePositionAndDirection_EdgeLeft();

            else if (m_model.InnerPerimeterAdditionalProperties.EdgeY != null       // EdgeY 有数据
                && m_model.InnerPerimeterAdditionalProperties.EdgeX == null     // EdgeX 无数据
                && m_model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
                return CreatePositionAndDirection_EdgeRight();

            else
                return null;
        }
        /// <summary>
        /// 上边缘(反向切线方向的扇形区域末端是左应力边，正向切线方向的扇形区域末端是右应力边)，新建坐标系（上横轴为X轴，右纵轴为Y轴，原点为：左顶梁的底面与柱中心线的交点）下的新的布点点集坐标
        /// </summary>
        /// <param name="withGrapPointsForOpenings">是否生成与开孔相交的点</param>
        /// <returns></returns>
        public List<IPositionAndDirection> CreatePositionAndDirection_EdgeTop(bool withGrapPointsForOpenings)
        {
            /// 1. 先创建顶梁底面与柱中线面的交点序列
            List<IPositionAndDirection> PAD = new List<IPositionAndDirection>();
            // The edge cap is read from model.EdgeX on this interface view, not from
            // InnerPerimeterAdditionalProperties, so callers must place the relevant edge there.
            IColumnCircleModel model = m_model as IColumnCircleModel;
            var R = model.d / 2;// 柱半径
            int Ny = arrangementMatrix[1, 1];
            // The offset applies only for odd Ny. Example Ny = 7: dA ≈ 51.43, 180 % dA ≈ 25.71,
            // and startAngle ≈ 12.86, giving rays at 12.86, 64.29, 115.71, 167.14, 218.57, 270 and
            // 321.43 degrees. Even Ny starts at 0.
            double dA = 360.0 / Ny;    //圆周上布置的间隔角度
            //起始角度（在y轴方向上的点，射线方向子长轴方向，会取消[索引]）
            double startAngle = ((Ny % 2 == 0) ? 0 : 180 % dA) / 2; ; //起始角度偏移
            double sr = (m_ArrangementModel as IEC2MatrixArrangementModel).sr,
                     sr0 = (m_ArrangementModel as IEC2MatrixArrangementModel).sr0;
            double MinDistant = (minAxialdistanceOfRailFromEdge + bL / 2) / 2;  //borderModel存储的是双数
            /// 1.1 从柱外侧向外形成的与柱中心线横纵坐标垂直的
            for (int i = 0; i < Ny; i++)
            {
                double angle = startAngle + dA * i;        //逆时针角度
                double rad_angle = angle * Math.PI / 180;                    //逆时针弧度
                var v = new Vector2D(R, 0);
                v.Rotate(angle);
                // Only rays strictly between 0.01 and 180 degrees are capped by the edge. For Ny =
                // 7 the first four rays above are checked and the last three become main rails;
                // for Ny = 8, 0 and 180 through 315 are main rails.
                if (angle > 0.01 && angle < 180) ////垂直坐标系上方向量不考虑(垂直方向向量由独立条件进行约束)
                {
                    // With EdgeX.r 300, R 200, MinDistant 50, sr0 25 and sr 75 at 90 degrees: 450
                    // - 200 - 50 = 200, and 200 / 75 + 1 ≈ 3.67 before MathPlus.RoundDown. Rays
                    // nearer 0 or 180 have a smaller sine and a longer run to the edge.
                    int N_flageX                     //横坐标序列锚杆数量先根据位置方向计算上限
                          = MathPlus.RoundDown<int>(((model.EdgeX.r + R - MinDistant) / Math.Sin(rad_angle) - R - 2 * sr0) / sr + 1); //上侧默认起步为2（锚杆数默认为偶数，这样中心线处锚杆数为最大值）
                    // Rays allowing fewer than 2 anchors are left out, so PAD can hold fewer than
                    // Ny entries.
                    if (N_flageX >= 2)//必须允许布置锚杆
                    {
                        var mya = new PositionAndDirection(new Vector2D(v), angle)
                        {
                            IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                            maxAnchorCount = N_flageX,
                            IsBetweenEdgeAndColumn = true
                        };
                        PAD.Add(mya);
                    }
                }
                else
                {
                    var mya = new PositionAndDirection(v, angle)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    };
                    PAD.Add(mya);
                }
            }
            //////  添加钢柱中心线交点
            var mya90 = new PositionAndDirection(new Vector2D(0, model.Radius), 90)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            };
            // The gap point sits at 90 degrees, at (0, model.Radius). For even Ny a kept ray also
            // lies at 90, and the direction check in the loop skips that pair.
            PAD.Add(mya90);
            // The loop below pairs each entry with the one before it in this order, wrapping
            // around.
            PAD.Sort();
            //// 2. 提取辐射筋与竖直边界相交点（配筋钉方向设为射线方向）
            List<IPositionAndDirection> pandCross = new List<IPositionAndDirection>(); //竖直边界与辐射筋的交点
            //计算副筋（交替布置的加劲筋）序列点
            var center = new Vector2D(0, 0);//柱中心点
            for (int i = 0; i < PAD.Count; i++)
            {
                // For i = 0 the previous entry is the last one.
                int ithPre = (((i - 1) + PAD.Count) % PAD.Count);
                IPositionAndDirection pdPre = PAD[ithPre], //前一基准配筋钉点
                                     pdnow = PAD[i];       //后一基准配筋钉点
                if (Math.Abs(pdPre.Direction.AngleMod360 - pdnow.Direction.AngleMod360) < 1e-3)  // 相同直线上配筋钉允许最小误差为0.001
                    continue;
                // Only a pair of main rails receives secondary rails.
                if (pdPre.IsTypeOf == EPositionAndDirection.MainRail &&
                    pdnow.IsTypeOf == EPositionAndDirection.MainRail)
                {
                    int N = PositionDirectionStrategy_Utility_Matrix.SecondaryRailsCount(matrixArrangementModel, pdPre, pdnow);//副筋序列数量（副筋限制条件基于第一根锚杆）
                    if (N <= 0)
                        continue;
                    // Both end points sit at the offset of the first anchor that carries a
                    // secondary rail, measured along each rail's direction.
                    Vector2D p1 = pdPre.Direction * matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail] + pdPre.Position;//前一配筋钉点
                    Vector2D p2 = pdnow.Direction * matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail]; p2 += pdnow.Position;//后一配筋钉点
                    // Index j of the two lists forms one secondary-rail line, running from the
                    // circle-side point toward the anchor-side point.
                    List<Vector2D> nEvenDisVected1 = VectorGeo.EvenDistributionBetWeenVectors(p1, p2, N),
                        nEvenDisVected2 = VectorGeo.EvenDistributionBetWeenVectors(pdPre.Position, pdnow.Position, N);
                    for (int j = 0; j < nEvenDisVected1.Count; j++)
                    {
                        double angle = (nEvenDisVected1[j] - nEvenDisVected2[j]).AngleMod360;//副筋交点的切线方向的角度

                        // The first window wins when it yields an intersection; otherwise the
                        // second window is tried, and no point is stored if both miss.
                        Vector2D cross = VectorGeo.IntersectionLineCircle(center, R, nEvenDisVected2[j], nEvenDisVected1[j], -90, 90, true); //选取负Ｘ轴方向上的交点
                        var PandB = cross;
                        if (PandB != null)
                        { pandCross.Add(new PositionAndDirection(cross, angle) { IsTypeOf = EPositionAndDirection.SecondaryRail }); continue; }

                        cross = VectorGeo.IntersectionLineCircle(center, R, nEvenDisVected2[j], nEvenDisVected1[j], 90, 270, true); //选取正Ｘ轴方向上的交点
                        var PandA = cross;
                        if (PandA != null)
                            pandCross.Add(new PositionAndDirection(cross, angle) { IsTypeOf = EPositionAndDirection.SecondaryRail });
                    }
                }
            }//(包络体可被开孔相交)
            // Appended after the loop, so these points never act as neighbours there. EdgeTop
            // creates opening points only when called directly with true.
            if (pandCross.Count > 0)
                PAD.AddRange(pandCross);
            /// 创建与开孔相交点
            if (withGrapPointsForOpenings)
                CreateGrapPointForOpenings(PAD);
            PAD.Sort();
            return PAD;
        }

        /// <summary>
        /// 下边缘
        /// </summary>
        /// <returns></returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeBottom()
        {
            /// 生成上边缘布点
            var pos = CreatePositionAndDirection_EdgeTop(false);
            // Maps (x, y) to (-x, -y), so the gap point moves to (0, -R), at 270 degrees.
            var s = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0); //绕Z轴镜像，进行方向调整
            if (pos == null)
                return null;
            foreach (var item in pos)    //参考上边缘布置的点和方向（翻转）
            {
                s.TransformVector2D(item.Position);
                s.TransformVector2D(item.Direction);
            }
            //（生成方向为原点的射线与开孔相交点）
            CreateGrapPointForOpenings(pos);
            pos.Sort();
            return pos;
        }

        /// <summary>
        /// 左边缘
        /// </summary>
        /// <returns></returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeLeft()
        {
            var model = m_model as IColumnCircleModel;
            var tmpP_DAndM = model.EdgeY;
            // The Y edge is moved into the X slot and EdgeY is cleared, so the top builder sees a
            // single X edge.
            model.EdgeX = tmpP_DAndM;            //生成上边缘布点，须将Y方向边界作为X方向边界
            model.EdgeY = null;
            var pos = CreatePositionAndDirection_EdgeTop(false);
            // Restored before the null check, so the model is back in its original state even when
            // null is returned.
            model.EdgeX = null;
            model.EdgeY = tmpP_DAndM;
            // WPF's Rotate(90) maps (x, y) to (-y, x), so the gap point (0, R) moves to (-R, 0),
            // at 180 degrees.
            var s = System.Windows.Media.Matrix.Identity;   //绕Z轴逆时针旋转90度，进行方向调整
            s.Rotate(90);
            if (pos == null)
                return null;
            foreach (var item in pos)    //参考上边缘布置的点和方向（翻转）
            {
                s.TransformVector2D(item.Position);
                s.TransformVector2D(item.Direction);
            }
            //（生成方向为原点的射线与开孔相交点）
            CreateGrapPointForOpenings(pos);
            pos.Sort();
            return pos;
        }

        /// <summary>
        /// 右边缘
        /// </summary>
        /// <returns></returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeRight()
        {
            var model = m_model as IColumnCircleModel;
            var tmpP_DAndM = model.EdgeY;        //生成上边缘布点，须将Y方向边界作为X方向边界
            model.EdgeX = tmpP_DAndM;
            model.EdgeY = null;
            var pos = CreatePositionAndDirection_EdgeTop(false);
            model.EdgeX = null;
            model.EdgeY = tmpP_DAndM;
            var s = System.Windows.Media.Matrix.Identity;
            s.Rotate(90);
            // Combining -I with the rotation maps (x, y) to (y, -x). The gap point (0, R) lands at
            // (R, 0), at 0 degrees.
            s = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0) * s; //（绕Z轴逆时针旋转90度，再镜像）
            if (pos == null)
                return null;
            foreach (var item in pos)    //参考上边缘布置的点和方向（翻转）
            {
                s.TransformVector2D(item.Position);
                s.TransformVector2D(item.Direction);
            }
            //（生成方向为原点的射线与开孔相交点）
            CreateGrapPointForOpenings(pos);
            pos.Sort();
            return pos;
        }
    }

}
