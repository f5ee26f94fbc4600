/*
 * Lazily yields 3x3 matrices, zero but for the centre cell, counting anchors evenly around a full
 * circle of radius half the longer column side plus sr0. Each anchor takes the angle of a chord of
 * 50 + 3·DiameterAnchor. Counts go from six up to 2π divided by that angle, rounded down, and six
 * is yielded once even if fewer fit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    internal class InternalCircularMatrixProvider : MatrixProviderBase, IArrangementMatrixProvider<InternalCircularMatrixParameter>
    {
        public IEnumerable<int[,]> GetMatrix(InternalCircularMatrixParameter parameter)
        {
            double d = Math.Max(parameter.ColumnLengthHorizontal, parameter.ColumnLengthVertical);
            double alpha = 6.283185307179586;
            double r0 = (d) / 2d + parameter.sr0;
            double n = (50 + 3 * parameter.DiameterAnchor) / (2 * r0);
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
