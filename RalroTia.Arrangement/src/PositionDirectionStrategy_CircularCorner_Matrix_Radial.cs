/*
 * Builds the radial stud-rail points for a circular column at a slab corner, each with a position
 * on the column circle, a direction and a type. CreatePositionAndDirection picks one of four
 * corners from the directions of EdgeX and EdgeY. Only the top-left builder computes points: it
 * spaces Ny rays evenly, caps rays running toward an edge by how many anchors fit, adds a gap
 * point and fills secondary rails between adjacent main rails. The other three corners call it
 * without opening points, pass every position and direction through a fixed WPF matrix, then add
 * opening points and sort. Top-right and bottom-left also negate both edges' Angle on the shared
 * model for the duration of that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// 角部抗剪钉点集生成，点集从 X 轴箍筋坐标开始，顺时针方向布置最上到最下
    /// </summary>
    class PositionDirectionStrategy_CircularCorner_Matrix_Radial : PositionDirectionStrategy_Circular_Base_Matrix
    {
        public PositionDirectionStrategy_CircularCorner_Matrix_Radial(IArrangementModel model, double angle, int secondaryRailCount):
            base(model, angle, secondaryRailCount)
        { }

        /// <summary>
        /// Returns null when the model is missing, is not a corner column, has a null edge, or has
        /// a direction pair that matches none of the four cases. Positive X with negative Y is
        /// top-left, both positive is top-right, both negative is bottom-left, and negative X with
        /// positive Y is bottom-right.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null || m_model.EdgeType != EColumnLocation.Corner)
                return null;
            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Negative)
                return CreatePositionAndDirection_CornerTopLeft(true);
            else if (m_model.EdgeX != null    && m_model.EdgeY != null  &&  m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Positive)
                return CreatePositionAndDirection_CornerTopRight();
            else if (m_model.EdgeY != null  && m_model.EdgeX != null  &&  m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Negative)
                return CreatePositionAndDirection_CornerBottomLeft();
            else if (m_model.EdgeY != null && m_model.EdgeX != null  &&  m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Positive)
                return CreatePositionAndDirection_CornerBottomRight();
            else
                return null;
        }
        /// <summary>
        /// 左上角，新建坐标系（左横轴为X轴，下纵轴为Y轴，原点为：上顶梁的底面与柱中心线的交点）下的新的布点点集坐标
        /// </summary>
        /// <param name="withGrapPointsForOpenings">是否创建与开孔相交的点</param>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft(bool withGrapPointsForOpenings)
        {
            /// 1. 先创建顶梁底面与柱中线面的交点序列
            List<IPositionAndDirection> PAD = new List<IPositionAndDirection>();
            IColumnCircleModel model            = m_model as IColumnCircleModel;
            var R = model.d / 2;// 柱半径
            int Ny                              = arrangementMatrix[1, 1];
            // Ny comes from arrangementMatrix[1, 1]. The start offset uses C#'s remainder, which
            // keeps the dividend's sign. Example Ny = 7: dA ≈ 51.43 and 270 % dA ≈ 12.86, which is
            // not below 1, so startAngle = (-90 % dA) / 2 ≈ -38.57 / 2 ≈ -19.29. The rays then sit
            // at -19.29, 32.14, 83.57, 135, … degrees. For Ny = 8, 270 is a multiple of 45, so the
            // offset is 0.
            double dA = 360.0 / Ny;    //圆周上布置的间隔角度
            //起始角度（每次间隔一个角度，竖直角度不允许，会取消）
            double startAngle = (270 % dA < 1) ? 0 : ((-90) % dA)/2;   //起始角度偏移     
            // In the cap formula below, sr0 is subtracted twice from the available length and lsr
            // divides what remains.
            double lsr  = (m_ArrangementModel as IEC2MatrixArrangementModel).sr,
                     sr0 = (m_ArrangementModel as IEC2MatrixArrangementModel).sr0;
            double  MinDistant= (minAxialdistanceOfRailFromEdge + bL / 2) / 2;  //borderModel存储的是双数
            /// 1.1 从柱外侧向外形成的与柱中心线横纵坐标垂直的
            ///  角度偏移量：(-90) % dA / 2
            for(int i=0;i<Ny;i++)
            {
                double angle = startAngle + dA * i;           //逆时针角度
                double rad_angle = angle * Math.PI / 180;                    //逆时针弧度
                double rad_angle90 = (angle - 90) * Math.PI / 180;           //减去90度后的弧度
                var v = new Vector2D(R, 0);
                v.Rotate(angle);
                // Only rays strictly between 0.01 and 270 degrees are checked against the edges. A
                // ray at 0, a ray at 270 or above, and a negative start ray become uncapped main
                // rails. For Ny = 8, rays 45 through 225 are checked, and 0, 270 and 315 are main
                // rails.
                if (angle > 0.01 && angle < 270) ////垂直坐标系上方向量不考虑(垂直方向向量由独立条件进行约束)
                {
                    // Worked example with EdgeX.r 300, R 200, MinDistant 50, sr0 25 and lsr 75, on
                    // a ray at 90 degrees: 450 / 1 - 200 - 50 = 200, and 200 / 75 + 1 ≈ 3.67
                    // before MathPlus.RoundDown. A smaller sine gives a longer path to the edge.
                    // Rays at 180 degrees or more get int.MaxValue, so this edge does not limit
                    // them.
                    int N_flageX                     //横坐标序列锚杆数量先根据位置方向计算上限
                          = (angle < 180) ?      //左侧默认起步为2（锚杆数默认为偶数，这样中心线处锚杆数为最大值）
                        MathPlus.RoundDown<int>(((model.EdgeX.r + R - MinDistant) / Math.Sin(rad_angle) - R - 2 * sr0) / lsr + 1) : int.MaxValue;
                    // This uses the sine of angle - 90 and applies only inside (90, 270). Rays at
                    // or below 90 get int.MaxValue, so Math.Min below takes the cap from whichever
                    // edge actually bounds the ray.
                    int N_flageY                      //纵坐标序列锚杆数量先根据位置方向计算上限
                        = (angle > 90 && angle < 270) ?    //右侧默认起步为2（锚杆数默认为偶数，这样中心线处锚杆数为最大值）
                        MathPlus.RoundDown<int>(((model.EdgeY.r + R - MinDistant) / Math.Sin(rad_angle90) - R -2* sr0) / lsr + 1) : int.MaxValue;
                    // A ray whose count is below 2 for either edge is dropped entirely, so PAD can
                    // end up with fewer than Ny entries.
                    if (N_flageX >= 2 && N_flageY >= 2)//必须横纵坐标均允许布置锚杆
                    {
                        var mya = new PositionAndDirection(new Vector2D(v), angle)
                        {
                            IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                            maxAnchorCount = Math.Min(N_flageX, N_flageY),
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
            var mya90 = new PositionAndDirection(new Vector2D(-model.Radius / Math.Sqrt(2), model.Radius / Math.Sqrt(2)), 135)
            {
                // The gap point lies at 135 degrees on a circle of model.Radius. Its type is not
                // MainRail, so no secondary rails are generated between it and a neighbour. If a
                // kept ray also sits at 135, the 1e-3 check skips that pair.
                IsTypeOf = EPositionAndDirection.GapPoint
            };
            PAD.Add(mya90);
            // The pairing loop below treats consecutive entries, wrapping from the last back to
            // the first, as neighbours, so it depends on this sort.
            PAD.Sort();

            //// 2. 提取辐射筋与竖直边界相交点（配筋钉方向设为射线方向）
            List<IPositionAndDirection> pandCross = new List<IPositionAndDirection>(); //竖直边界与辐射筋的交点
            //计算副筋（交替布置的加劲筋）序列点
            var center = new Vector2D(0, 0);//柱中心点
            for (int i = 0; i < PAD.Count; i++)
            {
                // For i = 0 the previous entry is PAD[PAD.Count - 1], which closes the circle.
                int ithPre = (((i - 1) + PAD.Count) % PAD.Count);
                IPositionAndDirection pdPre = PAD[ithPre], //前一基准配筋钉点
                                     pdnow = PAD[i];       //后一基准配筋钉点
                if (Math.Abs(pdPre.Direction.AngleMod360 - pdnow.Direction.AngleMod360) < 1e-3)  // 相同直线上配筋钉允许最小误差为0.001
                    continue;
                // Secondary rails are made only between two main rails. Capped edge-side rays and
                // the gap point never get them.
                if (pdPre.IsTypeOf == EPositionAndDirection.MainRail &&
                    pdnow.IsTypeOf == EPositionAndDirection.MainRail)
                {
                    // Skip the pair when the utility returns zero or a negative count.
                    int N = PositionDirectionStrategy_Utility_Matrix.SecondaryRailsCount(matrixArrangementModel, pdPre, pdnow);//副筋序列数量（副筋限制条件基于第一根锚杆）
                    if (N <= 0)
                        continue;
                    // p1 and p2 lie along each rail's direction, at the offset of the anchor
                    // indexed by firstAnchorWithSecondaryRail, measured from the rail's circle
                    // point.
                    Vector2D p1 = pdPre.Direction * matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail] + pdPre.Position;//前一配筋钉点
                    Vector2D p2 = pdnow.Direction * matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail]; p2 += pdnow.Position;//后一配筋钉点
                    // Both lists hold N points spread between their ends. Index j pairs a point
                    // near the column with a point at the anchor offset; that pair defines one
                    // secondary-rail line, and the line's direction gives the stored angle.
                    List<Vector2D> nEvenDisVected1 = VectorGeo.EvenDistributionBetWeenVectors(p1, p2, N),
                        nEvenDisVected2 = VectorGeo.EvenDistributionBetWeenVectors(pdPre.Position, pdnow.Position, N);
                    for (int j = 0; j < nEvenDisVected1.Count; j++)
                    {
                        double angle = (nEvenDisVected1[j] - nEvenDisVected2[j]).AngleMod360;//副筋交点的切线方向的角度

                        // The first angular window is tried first. A hit is added and the second
                        // query is skipped. If neither window gives an intersection, that rail is
                        // dropped.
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
            // Secondary rails are appended after the pairing loop, so they never serve as
            // neighbours in it. Opening points are made here only when the flag is set; the
            // transformed corners pass false and add them afterwards, in final coordinates.
            if (pandCross.Count > 0)
                PAD.AddRange(pandCross);
            /// 创建与开孔相交点
            if (withGrapPointsForOpenings)
                CreateGrapPointForOpenings(PAD);
            PAD.Sort();
            return PAD;
        }
        /// <summary>
        /// 右上角
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            // Both edges' Angle is negated on the shared model while the top-left layout is built.
            // Restoring it before the null check leaves the model unchanged even when null is
            // returned.
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            //参考正左上角布置
            var pos = CreatePositionAndDirection_CornerTopLeft(false);
            m_model.EdgeX.Angle *= -1;  //恢复垂直边界布点
            m_model.EdgeY.Angle *= -1;
            // Maps (x, y) to (-x, y). Example: the gap point (-r/√2, r/√2) becomes (r/√2, r/√2),
            // at 45 degrees.
            var s = new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0); //绕Y轴镜像
            if (pos == null)
                return null;
            // The matrix is applied to both Position and Direction, so every ray keeps pointing
            // away from the column centre after the flip.
            foreach (var item in pos)    //参考正左上角布置的点和方向（翻转）
            {
                s.TransformVector2D(item.Position);
                s.TransformVector2D(item.Direction);
            }
            //（生成方向为原点的射线与开孔相交点）
            CreateGrapPointForOpenings(pos);
            // Sorted again because the transform moves every point and the opening points are new.
            pos.Sort();
            return pos;
        }
        /// <summary>
        /// 左下角
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            //参考正左上角布置
            var pos = CreatePositionAndDirection_CornerTopLeft(false);
            m_model.EdgeX.Angle *= -1;  //恢复垂直边界布点
            m_model.EdgeY.Angle *= -1;
            // Maps (x, y) to (x, -y), so the gap point moves to (-r/√2, -r/√2), at 225 degrees.
            var s = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0); //绕X轴镜像
            if (pos == null)
                return null;
            foreach (var item in pos)    //参考左上角布置的点和方向（翻转）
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
        /// 右下角
        /// </summary>
        /// <returns></returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            //参考左上角布置
            var pos = CreatePositionAndDirection_CornerTopLeft(false);
            // Maps (x, y) to (-x, -y), a half turn, so the gap point moves to 315 degrees. No edge
            // angles are negated on this path.
            var s = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);  //中心对称镜像
            if (pos == null)
                return null;
            foreach (var item in pos)    //参考左上角布置的点和方向（翻转）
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
