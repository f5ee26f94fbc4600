using System;
using System.Linq;
using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    public class MatrixProviderBase
    {
        /// <summary>
        /// The minimum axial distance of a rail from the slab edge.
        /// </summary>
        protected double minAxialdistanceOfRailFromEdge = 50d;
        /// <summary>
        /// The width of a rail.
        /// </summary>
        protected double bL = 20d;

        /// <summary>
        /// Minimum and maximum number of anchors.
        /// </summary>
        protected struct MinMax
        {
            public int Min;
            public int Max;
        }

        /// <summary>
        /// Gets the minimum and maximum number of anchors along one side.
        /// </summary>
        /// <returns></returns>
        protected MinMax GetAnchorCount(double columnSide, double d, int diameterAnchorHead)
        {
            // Rows along a side must be no more than 1.5 d apart, which gives the minimum count;
            // the minimum gap 50 + 3 × head diameter gives the maximum.
            double minAxialAnchorDistance = 1.5 * d;
            int minAnchorDistance = 50 + 3 * diameterAnchorHead;
            // For example a 600 mm side with d = 200 gives ceil(2) + 1 = 3 as the minimum.
            int anchorCount = (int)System.Math.Ceiling(columnSide / minAxialAnchorDistance) + 1;
            int maxAnchorCount = (int)System.Math.Truncate(columnSide / minAnchorDistance) + 1;
            // With 1 or 2 anchors, a single anchor is used if two could not stand at least 0.75 d
            // inward from both ends.
            if (anchorCount > 0 && anchorCount < 3)
            {
                double minDistCenterToCenterTwoIntAnchors = d * 3 / 4;
                double nxMin = System.Math.Min(columnSide / 2, minDistCenterToCenterTwoIntAnchors);
                double dGross = columnSide - 2 * nxMin;
                // Differences below 0.001 are treated as zero so rounding does not create a tiny
                // positive gap.
                double dNet = Math.Abs(dGross) < 0.001 ? 0 : dGross / 2;
                double dcalcTotal = dNet - minDistCenterToCenterTwoIntAnchors;
                if (dcalcTotal < 0.001) anchorCount = 1;
            }
            return new MinMax()
            {
                Max = maxAnchorCount,
                Min = anchorCount,
            };
        }

        /// <summary>
        /// Number of diagonal rails per corner: 2 for a radial 30 degree arrangement, 1 for a radial
        /// 45 degree one, otherwise none.
        /// </summary>
        protected int GetDiagonals(EArrangementType arrangementType)
        {
            switch (arrangementType)
            {
                case EArrangementType.Radial_30_Degree:
                    return 2;
                case EArrangementType.Radial_45_Degree:
                    return 1;
                default:
                    return 0;
            }
        }
    }
}
