/*
 * Counts x anchors along a straight part of length a - b and y along each half circle of diameter
 * b for a column at a slab corner. After each yield, x grows while its spacing is at least the arc
 * chord or y is maxed; otherwise y grows. The walk stops when y is maxed and x cannot grow.
 * GetMatrixPerEdge then places the counts, using the corner's edge along the longer axis to decide
 * whether the straight side facing it keeps its anchors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    internal class OvalCornerMatrixProvider : MatrixProviderBase, IArrangementMatrixProvider<OvalCornerMatrixParameter>
    {
        public IEnumerable<int[,]> GetMatrix(OvalCornerMatrixParameter parameter)
        {
            double a = Math.Max(parameter.ColumnLengthHorizontal, parameter.ColumnLengthVertical);
            double b = Math.Min(parameter.ColumnLengthHorizontal, parameter.ColumnLengthVertical);

            MinMax anchorsHorizontal = GetAnchorCount(a - b, parameter.StaticHeight, parameter.DiameterAnchor);
            // A straight part under 0.75·StaticHeight leaves a single straight anchor, and from
            // there only y is stepped.
            if (a - b < 0.75 * parameter.StaticHeight)
            {
                anchorsHorizontal.Max = 1;
            }
            else
            {
                // At least two, so (a - b)/(x - 1) is defined.
                anchorsHorizontal.Min = Math.Max(2, anchorsHorizontal.Min);
            }

            double alpha = (6.283185307179586) / 2;
            double r0 = (b) / 2d + parameter.sr0;
            double n = (50 + 3 * parameter.DiameterAnchor) / (2 * r0);
            double theta = 2 * Math.Asin(n);
            // Arc anchors fitting on half a circle, less one, kept as a whole number.
            int nanchorsAnarc = MathPlus.RoundDown<int>(alpha / theta - 1d);
            int nanchorsAnarcMin = 2; // Eurocode
            MinMax anchorsArc = new MinMax() { Min = nanchorsAnarcMin, Max = nanchorsAnarc };

            int x = anchorsHorizontal.Min;
            int y = anchorsArc.Min;

            // Outer radius, sr beyond r0, at which the chord between arc anchors is measured.
            double r = (b) / 2d + parameter.sr0 + parameter.sr;

            while (true)
            {
                int[,] matrix = GetMatrixPerEdge(x, y, parameter);
                yield return matrix;

                if (x == 1)
                {
                    if (y >= anchorsArc.Max) break;
                    y++;
                }
                else
                {
                    // tcalc is the straight spacing, and lmax is the chord on radius r between arc
                    // anchors dividing π into y + 1 parts. For example, r = 250 and y = 3 give
                    // 500·sin(π/8) ≈ 191.
                    double tcalc = (a - b) / (x - 1);
                    double lmax = 2 * r * Math.Sin(Math.PI / (y + 1) / 2);
                    if (x < anchorsHorizontal.Max && (tcalc >= lmax || y == anchorsArc.Max))
                    {
                        x++;
                        continue;
                    }
                    else if (y >= anchorsArc.Max || tcalc >= lmax && x != anchorsHorizontal.Max) break;

                    // Reached only while y is below its maximum and the arc chord is still wider
                    // or x is maxed.
                    y++;
                }
            };
        }

        /// <summary>
        /// Columns at least as wide as tall are placed by the top or bottom edge, others by the
        /// left or right one. Any other edge value gives an all-zero matrix.
        /// </summary>
        private int[,] GetMatrixPerEdge(int x, int y, OvalCornerMatrixParameter parameter)
        {
            int[,] matrix = new int[3, 3];// top, left

            if (parameter.ColumnLengthHorizontal >= parameter.ColumnLengthVertical)
            {
                switch (parameter.EdgeLocalisationX)
                {
                    case EEdgeLocalisation.Top: return GetMatrixPerEdge_Top(x, y, parameter);
                    case EEdgeLocalisation.Bottom: return GetMatrixPerEdge_Bottom(x, y, parameter);
                    default:
                        break;
                }
            }
            else
            {
                switch (parameter.EdgeLocalisationY)
                {
                    case EEdgeLocalisation.Left: return GetMatrixPerEdge_Left(x, y, parameter);
                    case EEdgeLocalisation.Right: return GetMatrixPerEdge_Right(x, y, parameter);
                    default:
                        break;
                }
            }
            return matrix;
        }

        private int[,] GetMatrixPerEdge_Top(int x, int y, OvalCornerMatrixParameter parameter)
        {
            double cd = parameter.EdgeDistanceX - minAxialdistanceOfRailFromEdge;
            // The straight side facing the top edge keeps x anchors only if a two-anchor rail fits
            // within EdgeDistanceX less 50. For example, 200 leaves 150, enough for a 120 rail.
            int cx = parameter.RailLengthWithTwoAnchors <= cd ? x : 0;
            return new int[,] {
                        { 0,cx,0 },
                        { y,0,y },
                        { 0,x,0 },
                    };
        }
        /// <summary>
        /// Mirror of the top case: the bottom row carries the edge-checked count.
        /// </summary>
        private int[,] GetMatrixPerEdge_Bottom(int x, int y, OvalCornerMatrixParameter parameter)
        {
            double cd = parameter.EdgeDistanceX - minAxialdistanceOfRailFromEdge;
            int cx = parameter.RailLengthWithTwoAnchors <= cd ? x : 0;
            return new int[,] {
                        { 0,x,0 },
                        { y,0,y },
                        { 0,cx,0 },
                    };
        }

        /// <summary>
        /// Same check against EdgeDistanceY; the left column's middle cell gets the checked count.
        /// </summary>
        private int[,] GetMatrixPerEdge_Left(int x, int y, OvalCornerMatrixParameter parameter)
        {
            double cd = parameter.EdgeDistanceY - minAxialdistanceOfRailFromEdge;
            int cx = parameter.RailLengthWithTwoAnchors <= cd ? x : 0;
            return new int[,] {
                        { 0,y,0 },
                        { cx,0,x },
                        { 0,y,0 },
                    };
        }

        /// <summary>
        /// As the left case, but the right column's middle cell may drop to zero.
        /// </summary>
        private int[,] GetMatrixPerEdge_Right(int x, int y, OvalCornerMatrixParameter parameter)
        {
            double cd = parameter.EdgeDistanceY - minAxialdistanceOfRailFromEdge;
            int cx = parameter.RailLengthWithTwoAnchors <= cd ? x : 0;
            return new int[,] {
                        { 0,y,0 },
                        { x,0,cx },
                        { 0,y,0 },
                    };
        }
    }
}
