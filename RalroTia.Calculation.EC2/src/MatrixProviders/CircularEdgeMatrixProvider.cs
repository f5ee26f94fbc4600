/*
 * Lazily yields 3x3 matrices for the edge parameter set. Each is zero except the centre cell,
 * which counts anchors spaced around a full circle of radius half the longer column side plus sr0.
 * Counts run from six to the fitted maximum, and the first matrix is yielded before the maximum is
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    internal class CircularEdgeMatrixProvider : MatrixProviderBase, IArrangementMatrixProvider<EdgeCircularMatrixParameter>
    {
        public IEnumerable<int[,]> GetMatrix(EdgeCircularMatrixParameter parameter)
        {
            double d = Math.Max(parameter.ColumnLengthHorizontal, parameter.ColumnLengthVertical);
            double alpha = 6.283185307179586;
            double r0 = (d) / 2d + parameter.sr0;
            double n = (50 + 3 * parameter.DiameterAnchor) / (2 * r0);
            double a = 2 * Math.Asin(n);
            // Only whole anchors count, so about 15.6 fitting angles become 15.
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
