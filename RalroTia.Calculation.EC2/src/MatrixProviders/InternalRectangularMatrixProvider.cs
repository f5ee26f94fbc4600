/*
 * Yields a lazy sequence of 3x3 anchor matrices for a rectangular column: corners hold the
 * diagonal count, top and bottom the horizontal count, left and right the vertical count, and the
 * centre zero. It starts at the minimum counts and, after each yield, adds one anchor to one side
 * until both sides reach their maxima.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    public sealed class InternalRectangularMatrixProvider : MatrixProviderBase, IArrangementMatrixProvider<InternalRectangularMatrixParameter>
    {
        public InternalRectangularMatrixProvider()
            : base()
        {
        }

        public IEnumerable<int[,]> GetMatrix(InternalRectangularMatrixParameter parameter)
        {
            int d = GetDiagonals(parameter.ArrangementType);

            var anchorsX = GetAnchorCount(parameter.ColumnLengthHorizontal, parameter.StaticHeight, parameter.DiameterAnchor);
            var anchorsY = GetAnchorCount(parameter.ColumnLengthVertical, parameter.StaticHeight, parameter.DiameterAnchor);

            int countX = anchorsX.Min;
            int countY = anchorsY.Min;

            while (true)
            {
                int[,] matrix = new int[,]
                {
                    { d, countX, d },
                    { countY, 0, countY },
                    { d, countX, d },
                };

                yield return matrix;

                // A count of one has no spacing, so the side length plus one stands in, avoiding
                // division by zero. Example: length 300 with 3 anchors gives 150.
                double densityHorizontal = countX == 1 ? parameter.ColumnLengthHorizontal + 1 : parameter.ColumnLengthHorizontal / (countX - 1);
                double densityVertical = countY == 1 ? parameter.ColumnLengthVertical + 1 : parameter.ColumnLengthVertical / (countY - 1);

                // With equal spacing the smaller count grows first, and X wins a tie in counts.
                if (Math.Abs(densityHorizontal - densityVertical) < 0.001)
                {
                    if (countX < anchorsX.Max && (countX <= countY || countY == anchorsY.Max))
                        countX++;
                    else if (countY < anchorsY.Max && (countY <= countX || countX == anchorsX.Max))
                        countY++;
                    else
                        yield break;
                }
                else
                {
                    // The sparser side grows, and a side at its maximum hands growth to the other.
                    // Example: 300 and 200 with 2 anchors each compare 300 to 200, so countX
                    // becomes 3; then 150 to 200 raises countY.
                    if (countX < anchorsX.Max && (densityHorizontal >= densityVertical || countY == anchorsY.Max))
                        countX++;
                    else if (countY < anchorsY.Max && (densityVertical >= densityHorizontal || countX == anchorsX.Max))
                        countY++;
                    else
                        yield break;
                }
            }
        }
    }
}
