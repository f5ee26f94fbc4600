/*
 * Builds radial stud-rail points for an interior circular column, where no slab edge limits any
 * ray. Ny main rails start at 0 degrees and are spaced evenly at 360 / Ny. Secondary rails are
 * generated between every adjacent pair, including the last and first. Opening points are appended
 * when the model has openings, and the whole list is sorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// 基于数量的径向布置 -- 内部焊钉布点：都经过柱形截面中心点
    /// </summary>
    class PositionDirectionStrategy_CircularInternal_Matrix_Radial : PositionDirectionStrategy_Circular_Base_Matrix
    {
        public PositionDirectionStrategy_CircularInternal_Matrix_Radial(IArrangementModel model, double angle, int secondaryRailCount) :
            base(model, angle, secondaryRailCount)
        { }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            List<IPositionAndDirection> PAD = new List<IPositionAndDirection>();
            IColumnCircleModel model = m_model as IColumnCircleModel;
            var R = model.d / 2;// 柱半径
            int Ny = arrangementMatrix[1, 1];
            // Example Ny = 6: dA = 60, and main rails sit at 0, 60, 120, 180, 240 and 300 degrees,
            // every one of type MainRail.
            double dA = 360.0 / Ny;    //圆周上布置的间隔角度
            /// 1.1 向外形成的射线（相当于极坐标下纵坐标沿圆周均匀分布，圆心处为横坐标零点）
            for (int i = 0; i < Ny; i++)
            {
                double angle = dA * i;        //逆时针角度
                var v = new Vector2D(R, 0);
                v.Rotate(angle);
                var mya = new PositionAndDirection(v, angle)
                {
                    IsTypeOf = EPositionAndDirection.MainRail
                };
                PAD.Add(mya);
            }
            // Sorted so that consecutive entries, plus the wrap from last to first, form the
            // neighbour pairs used below.
            PAD.Sort();
            //// 2. 提取辐射筋与竖直边界相交点（配筋钉方向设为射线方向）
            List<IPositionAndDirection> pandCross = new List<IPositionAndDirection>(); //竖直边界与辐射筋的交点
            //计算副筋（交替布置的加劲筋）序列点
            var center = new Vector2D(0, 0);//柱中心点
            for (int i = 0; i < PAD.Count; i++)
            {
                // For i = 0 the previous entry is the last one; with Ny = 6 this pairs 300 with 0.
                int ithPre = (((i - 1) + PAD.Count) % PAD.Count);
                IPositionAndDirection pdPre = PAD[ithPre], //前一基准配筋钉点
                                     pdnow = PAD[i];       //后一基准配筋钉点
                if (Math.Abs(pdPre.Direction.AngleMod360 - pdnow.Direction.AngleMod360) < 1e-3)  // 相同直线上配筋钉允许最小误差为0.001
                    continue;
                // Every entry here is a main rail, so unlike the edge and corner layouts, no type
                // check is needed before counting secondary rails.
                int N = PositionDirectionStrategy_Utility_Matrix.SecondaryRailsCount(matrixArrangementModel, pdPre, pdnow);//副筋序列数量（副筋限制条件基于第一根锚杆）
                if (N <= 0)
                    continue;
                Vector2D p1 = pdPre.Direction * matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail] + pdPre.Position;//前一配筋钉点
                Vector2D p2 = pdnow.Direction * matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail]; p2 += pdnow.Position;//后一配筋钉点
                List<Vector2D> nEvenDisVected1 = VectorGeo.EvenDistributionBetWeenVectors(p1, p2, N),
                    nEvenDisVected2 = VectorGeo.EvenDistributionBetWeenVectors(pdPre.Position, pdnow.Position, N);
                for (int j = 0; j < nEvenDisVected1.Count; j++)
                {
                    double angle = (nEvenDisVected1[j] - nEvenDisVected2[j]).AngleMod360;//副筋交点的切线方向的角度

                    // The second window is queried only when the first yields no intersection, so
                    // each secondary-rail line adds at most one point.
                    Vector2D cross = VectorGeo.IntersectionLineCircle(center, R, nEvenDisVected2[j], nEvenDisVected1[j], -90, 90, true); //选取射线方向正交方向上Ｘ轴负方向上的交点
                    if (cross != null)
                    { pandCross.Add(new PositionAndDirection(cross, angle) { IsTypeOf = EPositionAndDirection.SecondaryRail }); continue; }

                    cross = VectorGeo.IntersectionLineCircle(center, R, nEvenDisVected2[j], nEvenDisVected1[j], 90, 270, true); //选取射线方向正交方向上Ｘ轴正方向上的交点
                    if (cross != null)
                        pandCross.Add(new PositionAndDirection(cross, angle) { IsTypeOf = EPositionAndDirection.SecondaryRail });

                }
            }
            if (pandCross.Count > 0)
                PAD.AddRange(pandCross);
            /// 钢板开孔相交点
            if (m_model.Openings.Count > 0)
            {
                // Opening points are built only when the model lists at least one opening, and
                // they are appended only when that call returns any.
                List<IPositionAndDirection> PutPositionsFromArray = CreatePositionAndDirectionFromOpenings();
                if (PutPositionsFromArray.Count() > 0)
                    PAD.AddRange(PutPositionsFromArray);
            }
            // The final sort mixes main rails, secondary rails and opening points into one ordered
            // list.
            PAD.Sort();
            return PAD;
        }
    }
}
