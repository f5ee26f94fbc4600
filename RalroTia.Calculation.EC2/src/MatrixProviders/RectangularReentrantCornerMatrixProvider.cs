/*
 * Yields 3x3 anchor matrices for a rectangular column at a re-entrant corner, using the same
 * growth from minimum to maximum counts as the inner provider. Each corner cell keeps its own
 * variable, but all four start from the arrangement's diagonal count and keep it in every yield.
 * So the matrices here match those of the inner provider for the same inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    public sealed class RectangularReentrantCornerMatrixProvider : MatrixProviderBase, IArrangementMatrixProvider<RectangularCornerMatrixParameter>
    {
        public RectangularReentrantCornerMatrixProvider()
            : base()
        {
        }

        public IEnumerable<int[,]> GetMatrix(RectangularCornerMatrixParameter parameter)
        {
            int diagonals = GetDiagonals(parameter.ArrangementType);

            int diagonalsLeftTop = diagonals;
            int diagonalsLeftBottom = diagonals;
            int diagonalsRightTop = diagonals;
            int diagonalsRightBottom = diagonals;

            // Full column lengths set the count limits here, with no edge reduction.
            var anchorsX = GetAnchorCount(parameter.ColumnLengthHorizontal, parameter.StaticHeight, parameter.DiameterAnchor);
            var anchorsY = GetAnchorCount(parameter.ColumnLengthVertical, parameter.StaticHeight, parameter.DiameterAnchor);

            int countX = anchorsX.Min;
            int countY = anchorsY.Min;

            while (true)
            {
                int[,] matrix = new int[,]
                {
                    { diagonalsLeftTop, countX, diagonalsRightTop },
                    { countY, 0, countY },
                    { diagonalsLeftBottom, countX, diagonalsRightBottom },
                };

                yield return matrix;

                // A count of one uses the length plus one as its spacing, avoiding division by
                // zero.
                double densityHorizontal = countX == 1 ? parameter.ColumnLengthHorizontal + 1 : parameter.ColumnLengthHorizontal / (countX - 1);
                double densityVertical = countY == 1 ? parameter.ColumnLengthVertical + 1 : parameter.ColumnLengthVertical / (countY - 1);

                // Equal spacing within 0.001 grows the smaller count, and X wins a tie; otherwise
                // the sparser side grows until both sides reach their maxima, which ends the
                // sequence.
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
