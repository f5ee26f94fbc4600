/*
 * Lazily yields 3x3 matrices whose centre cell counts anchors along three quarters of a circle of
 * radius half the longer column side plus sr0. Counts start at seven and rise by one to the fitted
 * maximum, always yielding seven at least once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    internal class CircularReentrantCornerMatrixProvider : MatrixProviderBase, IArrangementMatrixProvider<CircularCornerMatrixParameter>
    {
        public IEnumerable<int[,]> GetMatrix(CircularCornerMatrixParameter parameter)
        {
            double d = Math.Max(parameter.ColumnLengthHorizontal, parameter.ColumnLengthVertical);
            // (2π·3)/4. With a 0.403 rad step per anchor this fits about 11.7, so counts run 7 to
            // 11.
            double alpha = (6.283185307179586) * 3/4;
            double r0 = (d) / 2d + parameter.sr0;
            double n = (50 + 3 * parameter.DiameterAnchor) / (2 * r0);
            double a = 2 * Math.Asin(n);
            int nanchorsAnarc = MathPlus.RoundDown<int>(alpha / a);
            int nanchorsAnarcMin = 7;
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
