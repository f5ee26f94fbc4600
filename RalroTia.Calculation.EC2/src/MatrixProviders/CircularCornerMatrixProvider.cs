/*
 * Lazily yields 3x3 matrices whose centre cell alone holds an anchor count around the full circle
 * of the longer column side, stepping by one from six up to the most that fit; six is yielded once
 * even when fewer fit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    internal class CircularCornerMatrixProvider : MatrixProviderBase, IArrangementMatrixProvider<CircularCornerMatrixParameter>
    {
        public IEnumerable<int[,]> GetMatrix(CircularCornerMatrixParameter parameter)
        {
            double d = Math.Max(parameter.ColumnLengthHorizontal, parameter.ColumnLengthVertical);
            double alpha = 6.283185307179586;
            double r0 = (d) / 2d + parameter.sr0;
            double n = (50 + 3 * parameter.DiameterAnchor) / (2 * r0);
            // Angle each anchor takes up: that of a chord of 50 + 3·DiameterAnchor at radius r0.
            // For example, chord 80 and r0 200 give n = 0.2, a ≈ 0.403 rad and 2π/a ≈ 15.6,
            // rounded down.
            double a = 2 * Math.Asin(n);
            int nanchorsAnarc = MathPlus.RoundDown<int>(alpha / a);
            int nanchorsAnarcMin = 6; // Eurocode
            MinMax anchorsArc = new MinMax() { Min = nanchorsAnarcMin, Max = nanchorsAnarc };
            int y = anchorsArc.Min;
            while (true)
            {
                int[,] matrix = new int[3, 3];
                matrix[1, 1] = y;
                yield return matrix;
                if (y >= anchorsArc.Max) break;
                y++;
            }
        }
    }
}
