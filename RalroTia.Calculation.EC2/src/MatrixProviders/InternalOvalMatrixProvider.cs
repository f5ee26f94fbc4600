/*
 * Treats the column as a straight part of length a - b between two half circles of diameter b,
 * with x counting anchors on the straight part and y on each half circle. Both counts start at
 * their minimums. After each yielded matrix, x is raised when the straight spacing is at least the
 * arc spacing or y is maxed; otherwise y is raised. This continues until y is maxed and x cannot
 * grow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    /// <summary>
    /// Calculation of the row distances for the <see cref="InternalOvalColumn"/>.
    /// </summary>
    /// <seealso cref="RalroTia.Calculation.EC2.MatrixProviders.IArrangementMatrixProvider{RalroTia.Calculation.EC2.MatrixProviders.InternalOvalMatrixParameter}" />
    internal class InternalOvalMatrixProvider : MatrixProviderBase, IArrangementMatrixProvider<InternalOvalMatrixParameter>
    {
        /// <summary>
        /// Enumerates the machnine readable configurations of row spacing.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public IEnumerable<int[,]> GetMatrix(InternalOvalMatrixParameter parameter)
        {
            double a = Math.Max(parameter.ColumnLengthHorizontal, parameter.ColumnLengthVertical);
            double b = Math.Min(parameter.ColumnLengthHorizontal, parameter.ColumnLengthVertical);

            MinMax anchorsHorizontal = GetAnchorCount(a - b, parameter.StaticHeight, parameter.DiameterAnchor);
            // Below 0.75·StaticHeight only one straight anchor is allowed, and GetAnchorCount
            // already returns a minimum of 1 there for a positive StaticHeight.
            if (a - b < 0.75 * parameter.StaticHeight)
            {
                anchorsHorizontal.Max = 1;
            }
            else
            {
                // Two or more keep the division by x - 1 below defined.
                anchorsHorizontal.Min = Math.Max(2, anchorsHorizontal.Min);
            }

            double alpha = (6.283185307179586) / 2;
            double r0 = b / 2d + parameter.sr0;
            double n = (50 + 3 * parameter.DiameterAnchor) / (2 * r0);
            double theta = 2 * Math.Asin(n);
            // For example, r0 = 200 and a chord of 80 give theta 0.403 rad and π/0.403 - 1 = 6.8,
            // so at most 6.
            int nanchorsAnarc = MathPlus.RoundDown<int>(alpha / theta - 1);
            int nanchorsAnarcMin = 2; // Eurocode
            MinMax anchorsArc = new MinMax() { Min = nanchorsAnarcMin, Max = nanchorsAnarc };

            int x = anchorsHorizontal.Min;
            int y = anchorsArc.Min;

            // Radius sr beyond r0, at which the chord between arc anchors is measured.
            double r = (b) / 2d + parameter.sr0 + parameter.sr;

            while (true)
            {
                int[,] matrix = GetMatrix(x, y, parameter);
                yield return matrix;

                if (x == 1)
                {
                    if (y >= anchorsArc.Max) break;
                    y++;
                }
                else
                {
                    // Straight spacing against the chord between arc anchors when the half circle
                    // is cut into y + 1 equal angles. For example, 300/1 against 2·250·sin(π/6) =
                    // 250 moves x from 2 to 3.
                    double tcalc = (a - b) / (x - 1);
                    double lmax = 2 * r * Math.Sin(Math.PI / (y + 1) / 2);
                    if (x < anchorsHorizontal.Max && (tcalc >= lmax || y == anchorsArc.Max))
                    {
                        x++;
                        continue;
                    }
                    else if (y >= anchorsArc.Max || tcalc >= lmax && x != anchorsHorizontal.Max) break;

                    // Reached while y is below its maximum and either the arc spacing is wider or
                    // x is at its maximum.
                    y++;
                }
            };
        }

        /// <summary>
        /// x goes to the middle cells of the top and bottom rows and y to those of the side
        /// columns; they swap when the vertical length is the larger.
        /// </summary>
        private int[,] GetMatrix(int x, int y, InternalOvalMatrixParameter parameter)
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
                return new int[,] {
                        { 0,y,0 },
                        { x,0,x },
                        { 0,y,0 },
                    };
            }
        }
    }
}
