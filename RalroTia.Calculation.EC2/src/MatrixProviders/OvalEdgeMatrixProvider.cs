/*
 * Yields anchor arrangements for a column seen as a straight part of length a - b flanked by half
 * circles of diameter b, next to one slab edge. Counts x (straight, per side) and y (per half
 * circle) start at their minimums. After each matrix the count with the wider spacing grows, with
 * x taking ties, until y is maxed and x can no longer grow. GetMatrixPerEdge zeroes the straight
 * anchors on the side facing the edge when a two-anchor rail does not fit in the edge distance,
 * but only when that side holds the straight count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    /// <summary>
    /// Calculation of the row distances for the <see cref="EdgeOvalColumn"/>.
    /// </summary>
    /// <seealso cref="RalroTia.Calculation.EC2.MatrixProviders.IArrangementMatrixProvider{RalroTia.Calculation.EC2.MatrixProviders.OvalEdgeMatrixParameter}" />
    internal class OvalEdgeMatrixProvider : MatrixProviderBase, IArrangementMatrixProvider<OvalEdgeMatrixParameter>
    {
        /// <summary>
        /// Enumerates the machnine readable configurations of row spacing.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public IEnumerable<int[,]> GetMatrix(OvalEdgeMatrixParameter parameter)
        {
            double a = Math.Max(parameter.ColumnLengthHorizontal, parameter.ColumnLengthVertical);
            double b = Math.Min(parameter.ColumnLengthHorizontal, parameter.ColumnLengthVertical);

            MinMax anchorsHorizontal = GetAnchorCount(a - b, parameter.StaticHeight, parameter.DiameterAnchor);
            // When the straight part is shorter than 0.75·StaticHeight, x is pinned to one anchor
            // and the loop only walks y.
            if (a - b < 0.75 * parameter.StaticHeight)
            {
                anchorsHorizontal.Max = 1;
            }
            else
            {
                // Raising the minimum to two keeps x - 1 nonzero in the spacing below.
                anchorsHorizontal.Min = Math.Max(2, anchorsHorizontal.Min);
            }

            double alpha = (6.283185307179586) / 2;
            double r0 = (b) / 2d + parameter.sr0;
            double n = (50 + 3 * parameter.DiameterAnchor) / (2 * r0);
            double theta = 2 * Math.Asin(n);
            // For example, b = 300 and sr0 = 50 give r0 = 200, and chord 80 (DiameterAnchor 10)
            // gives theta = 2·asin(0.2) ≈ 0.403, so 7.8 - 1 rounds down to 6.
            int nanchorsAnarc = MathPlus.RoundDown<int>(alpha / theta - 1);
            int nanchorsAnarcMin = 2; // Eurocode
            MinMax anchorsArc = new MinMax() { Min = nanchorsAnarcMin, Max = nanchorsAnarc };

            int x = anchorsHorizontal.Min;
            int y = anchorsArc.Min;

            // Radius of the arc rails for the spacing check, r0 plus sr.
            double r = (b) / 2d + parameter.sr0 + parameter.sr;

            while (true)
            {
                int[,] matrix = GetMatrixPerEdge(x, y, parameter);
                yield return matrix;

                // A single straight anchor has no spacing, so only y advances.
                if (x == 1)
                {
                    if (y >= anchorsArc.Max) break;
                    y++;
                }
                else
                {
                    // Straight spacing versus the chord between neighbouring arc anchors when π is
                    // split into y + 1 angles.
                    double tcalc = (a - b) / (x - 1);
                    double lmax = 2 * r * Math.Sin(Math.PI / (y + 1) / 2);
                    // x grows if room remains and its spacing is at least the arc chord, or if y
                    // is already maxed. For example, tcalc 150 against lmax 191 at y = 3 falls
                    // through to y++.
                    if (x < anchorsHorizontal.Max && (tcalc >= lmax || y == anchorsArc.Max))
                    {
                        x++;
                        continue;
                    }
                    else if (y >= anchorsArc.Max || tcalc >= lmax && x != anchorsHorizontal.Max) break;

                    y++;
                }
            };
        }

        /// <summary>
        /// Dispatches on the single edge location; an unknown value yields an all-zero matrix.
        /// </summary>
        private int[,] GetMatrixPerEdge(int x, int y, OvalEdgeMatrixParameter parameter)
        {
            int[,] matrix = new int[3, 3];

            switch (parameter.EdgeLocalisation)
            {
                case EEdgeLocalisation.Top: return GetMatrixPerEdge_Top(x, y, parameter);
                case EEdgeLocalisation.Bottom: return GetMatrixPerEdge_Bottom(x, y, parameter);
                case EEdgeLocalisation.Left: return GetMatrixPerEdge_Left(x, y, parameter);
                case EEdgeLocalisation.Right: return GetMatrixPerEdge_Right(x, y, parameter);
                default:
                    break;
            }
            return matrix;
        }

        /// <summary>
        /// If the column is at least as wide as tall, the top row's straight count survives only
        /// when the rail fits within EdgeDistance less 50. Otherwise the straight counts lie in the
        /// side columns and nothing is removed.
        /// </summary>
        private int[,] GetMatrixPerEdge_Top(int x, int y, OvalEdgeMatrixParameter parameter)
        {
            if (parameter.ColumnLengthHorizontal >= parameter.ColumnLengthVertical)
            {
                double cd = parameter.EdgeDistance - minAxialdistanceOfRailFromEdge;
                int cx = parameter.RailLengthWithTwoAnchors <= cd ? x : 0;
                return new int[,] {
                        { 0,cx,0 },
                        { y,0,y },
                        { 0,x,0 },
                    };
            }
            else
            {
                return new int[,] {
                        { 0,y,0 },
                        { x,0,x },
                        { 0,y,0 },
                    };
            }
        }
        /// <summary>
        /// Mirrors the top case, testing the bottom row's straight count.
        /// </summary>
        private int[,] GetMatrixPerEdge_Bottom(int x, int y, OvalEdgeMatrixParameter parameter)
        {
            if (parameter.ColumnLengthHorizontal >= parameter.ColumnLengthVertical)
            {
                double cd = parameter.EdgeDistance - minAxialdistanceOfRailFromEdge;
                int cx = parameter.RailLengthWithTwoAnchors <= cd ? x : 0;
                return new int[,] {
                        { 0,x,0 },
                        { y,0,y },
                        { 0,cx,0 },
                    };
            }
            else
            {
                return new int[,] {
                        { 0,y,0 },
                        { x,0,x },
                        { 0,y,0 },
                    };
            }
        }

        /// <summary>
        /// Columns at least as wide as tall keep all counts. Taller ones test the left column's
        /// straight count against EdgeDistance less 50; for example, 130 leaves 80, too short for a
        /// 120 rail.
        /// </summary>
        private int[,] GetMatrixPerEdge_Left(int x, int y, OvalEdgeMatrixParameter parameter)
        {
            if (parameter.ColumnLengthHorizontal >= parameter.ColumnLengthVertical)
            {
                return new int[,] {
                        { 0,x,0 },
                        { y,0,y },
                        { 0,x,0 },
                    };
            }
            else
            {
                double cd = parameter.EdgeDistance - minAxialdistanceOfRailFromEdge;
                int cx = parameter.RailLengthWithTwoAnchors <= cd ? x : 0;
                return new int[,] {
                        { 0,y,0 },
                        { cx,0,x },
                        { 0,y,0 },
                    };
            }
        }

        /// <summary>
        /// Mirrors the left case on the right column.
        /// </summary>
        private int[,] GetMatrixPerEdge_Right(int x, int y, OvalEdgeMatrixParameter parameter)
        {
            if (parameter.ColumnLengthHorizontal >= parameter.ColumnLengthVertical)
            {
                return new int[,] {
                        { 0,x,0 },
                        { y,0,y },
                        { 0,x,0 },
                    };
            }
            else
            {
                double cd = parameter.EdgeDistance - minAxialdistanceOfRailFromEdge;
                int cx = parameter.RailLengthWithTwoAnchors <= cd ? x : 0;
                return new int[,] {
                        { 0,y,0 },
                        { x,0,cx },
                        { 0,y,0 },
                    };
            }
        }
    }
}
