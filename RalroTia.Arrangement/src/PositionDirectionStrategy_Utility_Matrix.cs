/*
 * Decides how many secondary rails go in the gap between two neighbouring rails. For each anchor
 * distance it measures the spacing between the matching anchors on both rails, finds the first
 * spacing over its limit and turns the spacings into a count. It also updates the model's shared
 * firstAnchorWithSecondaryRail, which callers read right after the call.
 */
using FentaVan.Extensions;
using RalroTia.Contracts;
using SellaVia.Math;
using System;
using System.Collections.Generic;
using System.Linq;


namespace RalroTia.Arrangement
{
    /// <summary>
    /// 若螺栓排列方式为：“转矩矩阵型”、“水平直线带状并次轨type3B矩阵型”、“水平直线带状并次轨type3C矩阵型”、“水平直线带状并次轨type4D矩阵型”、“水平直线带状并次轨type6E矩阵型”、“正交异形柱-梁-腹板阳角矩阵”、“正交异形柱-梁-翼缘阳角矩阵”、“正交异形柱-梁-腹板阴角矩阵”、“正交异形柱-梁-翼缘阴角矩阵”
    /// Class PositionDirectionStrategy_Utility_Matrix.
    /// </summary>
    internal static class PositionDirectionStrategy_Utility_Matrix
    {
        

        /// <summary>
        /// Initializes static members of the <see cref="PositionDirectionStrategy_Utility_Matrix"/> class.
        /// </summary>
        static PositionDirectionStrategy_Utility_Matrix()
        {

        }

       

        /// <summary>
        /// Secondaries the rails count.
        /// </summary>
        /// <param name="matrixArrangementModel">The matrix arrangement model.</param>
        /// <param name="preRail">The pre rail.</param>
        /// <param name="currentRail">The current rail.</param>
        /// <returns>System.Int32.</returns>
        public static int SecondaryRailsCount(IEC2MatrixArrangementModel matrixArrangementModel, IPositionAndDirection preRail, IPositionAndDirection currentRail)
        {

            //若角度方向上的最小锚栓中心间距＜最大允许间距，则不布置锚栓次轨；
            //若角度方向上：第3个锚栓（含）之前的锚栓中心间距最大值>最大允许间距，则在该区域靠近柱转角端，加入1根锚栓次轨；
            //若角度方向上：第4个锚栓（含）至最远端的锚栓中心间距最大值>最大允许间距，则在该区域靠近柱转角端，加入1根锚栓次轨；

            if (matrixArrangementModel?.AnchorDistancesToColumn == null || matrixArrangementModel.AnchorDistancesToColumn.Length == 0 || preRail == null || currentRail == null)
            {
                // A missing model, an empty distance list or a null rail gives 0 and leaves
                // firstAnchorWithSecondaryRail unchanged.
                return 0;
            }

            var anchorCenterDistance = new List<double>();

            var index = -1;
            var count = 0;
            //计算与柱端之间的等效最小间距。
            for (var i = 0; i < matrixArrangementModel.AnchorDistancesToColumn.Length; i++)
            {
                // The anchor at distance d lies along a unit vector turned to the rail's angle
                // from the rail's position; the gap between the two such points is the spacing at
                // anchor i.
                var pre = new SellaVia.Math.Vector2D(1, 0);
                pre.Rotate((preRail.Direction as Vector2D).AngleMod360);
                pre = pre * matrixArrangementModel.AnchorDistancesToColumn[i];
                pre = pre + preRail.Position;

                var curr = new SellaVia.Math.Vector2D(1, 0);
                curr.Rotate((currentRail.Direction as Vector2D).AngleMod360);
                curr = curr * matrixArrangementModel.AnchorDistancesToColumn[i];
                curr = curr + currentRail.Position;
                anchorCenterDistance.Add((curr - pre).Length);
            }


            //查询不满足间距的位置。
            for (var i = 0; i < matrixArrangementModel.AnchorDistancesToColumn.Length; i++)
            {
                // Anchors 0 to 2 use the up-to-third limit and later anchors the over-third limit;
                // a spacing counts only when it exceeds the limit by more than 0.001.
                var maxdis = i < 3 ? matrixArrangementModel.maxAllowAnchorDistanceUpToThridAnchor : matrixArrangementModel.maxAllowAnchorDistanceOverThridAnchor;
                //距离大于最大允许值
                if (anchorCenterDistance[i] - maxdis > 0.001)
                {
                    index = i;
                    break;
                }
            }
            
            //如果没有理论上必须的锚栓，现在加入最小要求。
            if (index < 0 && matrixArrangementModel.MinimumNumberOfSecondaryRails > 0 && matrixArrangementModel.AnchorDistancesToColumn.Length > 3)
            {
                // With no spacing too wide but a required minimum, the second-to-last anchor is
                // used, so five anchors give index 3.
                index = Math.Max(1, matrixArrangementModel.AnchorDistancesToColumn.Length - 2);
            }

            if (index >= 0)
            {
                //位置落到最后的不足2个数内，那么强行前移。
                if (matrixArrangementModel.AnchorDistancesToColumn.Length - index < 2)
                {
                    // Only the last anchor gives a difference of 1, and it is moved back one.
                    index = Math.Max(0, index - 1);
                }
                //从柱端规定的第三个孔开始修改
                var c1 = SellaVia.Math.MathPlus.RoundDown<int>(anchorCenterDistance[Math.Min(2, anchorCenterDistance.Count - 1)] /
                    matrixArrangementModel.maxAllowAnchorDistanceUpToThridAnchor);

                //如果长度小于四个，那么多出来的一根也会非常大，不需要添加。
                var c2 = matrixArrangementModel.AnchorDistancesToColumn.Length < 4 ? 0 : SellaVia.Math.MathPlus.RoundDown<int>(anchorCenterDistance[matrixArrangementModel.AnchorDistancesToColumn.Length  - 1] /
                    matrixArrangementModel.maxAllowAnchorDistanceOverThridAnchor);
                // For limits 300 and 400 and spacings 100, 200, 650, 900, 1300, index is 2, c1 =
                // 650/300 rounded down = 2 and c2 = 1300/400 rounded down = 3, so the count is 3
                // unless the minimum is larger.
                count = Math.Max(c1, c2);
                count = Math.Max(count, matrixArrangementModel.MinimumNumberOfSecondaryRails);
            }

            // A negative stored value is replaced, even by -1; otherwise it only moves down,
            // keeping the smallest index found across calls.
            if (matrixArrangementModel.firstAnchorWithSecondaryRail < 0)
            {
                matrixArrangementModel.firstAnchorWithSecondaryRail = index;
            }
            else if (index >= 0)
            {
                matrixArrangementModel.firstAnchorWithSecondaryRail = Math.Min(matrixArrangementModel.firstAnchorWithSecondaryRail, index);
            }

            return count;


        }

    }
}
