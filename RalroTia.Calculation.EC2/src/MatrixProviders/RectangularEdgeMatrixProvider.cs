/*
 * Yields 3x3 anchor matrices for a rectangular column next to one free edge. Widths near that edge
 * are first reduced, and the reduced widths set the minimum and maximum anchor counts. The same
 * growth loop as the inner provider then raises one side at a time. Each candidate matrix goes
 * through GetMatrixPerEdge, which zeroes the diagonal or side counts on the edge side when the
 * rail does not fit within the edge distance. The edge cases depend on bL and
 * minAxialdistanceOfRailFromEdge from MatrixProviderBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    public class RectangularEdgeMatrixProvider : MatrixProviderBase, IArrangementMatrixProvider<RectangularEdgeMatrixParameter>
    {
        public RectangularEdgeMatrixProvider()
            : base()
        {
        }

        public IEnumerable<int[,]> GetMatrix(RectangularEdgeMatrixParameter parameter)
        {
            int diagonals = GetDiagonals(parameter.ArrangementType);

            double widthHorizontal = parameter.ColumnLengthHorizontal;
            double widthVertical = parameter.ColumnLengthVertical;

            // Only the width running toward the edge shrinks, and only when the edge distance
            // minus half of bL and minAxialdistanceOfRailFromEdge is negative. Example: with
            // EdgeDistance 60, bL 60 and a minimum of 50, the result is -20, so the width loses
            // 20; with EdgeDistance 100 it is unchanged.
            switch (parameter.EdgeLocalisation)
            {
                case EEdgeLocalisation.Top:
                case EEdgeLocalisation.Bottom:
                    widthVertical += Math.Min(0d, parameter.EdgeDistance - bL / 2d - minAxialdistanceOfRailFromEdge);
                    break;
                case EEdgeLocalisation.Left:
                case EEdgeLocalisation.Right:
                    widthHorizontal += Math.Min(0d, parameter.EdgeDistance - bL / 2d - minAxialdistanceOfRailFromEdge);
                    break;
                default:
                    break;
            }

            // The reduced widths set only the count limits here; the spacing comparison below uses
            // the full column lengths.
            var anchorsX = GetAnchorCount(widthHorizontal, parameter.StaticHeight, parameter.DiameterAnchor);
            var anchorsY = GetAnchorCount(widthVertical, parameter.StaticHeight, parameter.DiameterAnchor);

            int countX = anchorsX.Min;
            int countY = anchorsY.Min;

            while (true)
            {
                // A new array is built for each candidate, so callers can keep earlier yields
                // without later ones overwriting them.
                int[,] matrix = GetMatrixPerEdge(countX, countY, diagonals, parameter);

                yield return matrix;

                double densityHorizontal = countX == 1 ? parameter.ColumnLengthHorizontal + 1 : parameter.ColumnLengthHorizontal / (countX - 1);
                double densityVertical = countY == 1 ? parameter.ColumnLengthVertical + 1 : parameter.ColumnLengthVertical / (countY - 1);

                // Equal spacing grows the smaller count first, and X wins a tie; otherwise the
                // sparser side grows, and a side at its maximum hands growth to the other.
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

        /// <summary>
        /// Each edge value picks the variant that changes the matching row or column; an undefined
        /// value gives an all-zero matrix.
        /// </summary>
        private int[,] GetMatrixPerEdge(int x, int y, int d, RectangularEdgeMatrixParameter parameter)
        {
            switch (parameter.EdgeLocalisation)
            {
                case EEdgeLocalisation.Top: return GetMatrixPerEdge_Top(x, y, d, parameter);
                case EEdgeLocalisation.Bottom: return GetMatrixPerEdge_Bottom(x, y, d, parameter);
                case EEdgeLocalisation.Left: return GetMatrixPerEdge_Left(x, y, d, parameter);
                case EEdgeLocalisation.Right: return GetMatrixPerEdge_Right(x, y, d, parameter);
                default: return new int[3, 3];
            }
        }

        /// <summary>
        /// Row 0 faces the edge. The diagonal corners there keep d only if d1, the rail length
        /// times sin(pi/2/(d+1)), fits within d2. Example: d = 1 and a rail of 200 give about
        /// 141.4. The middle cell keeps x only if the whole rail fits within d2.
        /// </summary>
        private int[,] GetMatrixPerEdge_Top(int x, int y, int d, RectangularEdgeMatrixParameter parameter)
        {
            double d1 = Math.Sin(Math.PI / 2 / (d + 1)) * parameter.RailLengthWithTwoAnchors;
            double d2 = parameter.EdgeDistance - minAxialdistanceOfRailFromEdge;

            int v = (d1 <= d2) ? d : 0;
            int h = (parameter.RailLengthWithTwoAnchors <= d2) ? x : 0;

            return new int[3, 3]
            {
                { v, h, v },
                { y, 0, y },
                { d, x, d },
            };
        }

        /// <summary>
        /// Mirrors the Top case with row 2 as the edge row, so the d1 and d2 tests decide the
        /// bottom corners and bottom middle.
        /// </summary>
        private int[,] GetMatrixPerEdge_Bottom(int x, int y, int d, RectangularEdgeMatrixParameter parameter)
        {
            double d1 = Math.Sin(Math.PI / 2 / (d + 1)) * parameter.RailLengthWithTwoAnchors;
            double d2 = parameter.EdgeDistance - minAxialdistanceOfRailFromEdge;

            int v = (d1 <= d2) ? d : 0;
            int h = (parameter.RailLengthWithTwoAnchors <= d2) ? x : 0;

            return new int[3, 3]
            {
                { d, x, d },
                { y, 0, y },
                { v, h, v },
            };
        }

        /// <summary>
        /// Column 0 faces the edge: the left corners take v, and the left middle keeps y only if
        /// the whole rail fits within d2. The right column keeps full d and y.
        /// </summary>
        private int[,] GetMatrixPerEdge_Left(int x, int y, int d, RectangularEdgeMatrixParameter parameter)
        {
            double d1 = Math.Sin(Math.PI / 2 / (d + 1)) * parameter.RailLengthWithTwoAnchors;
            double d2 = parameter.EdgeDistance - minAxialdistanceOfRailFromEdge;

            int v = (d1 <= d2) ? d : 0;
            int h = (parameter.RailLengthWithTwoAnchors <= d2) ? y : 0;

            return new int[3, 3]
            {
                { v, x, d },
                { h, 0, y },
                { v, x, d },
            };
        }

        /// <summary>
        /// Mirrors the Left case with column 2 as the edge column.
        /// </summary>
        private int[,] GetMatrixPerEdge_Right(int x, int y, int d, RectangularEdgeMatrixParameter parameter)
        {
            double d1 = Math.Sin(Math.PI / 2 / (d + 1)) * parameter.RailLengthWithTwoAnchors;
            double d2 = parameter.EdgeDistance - minAxialdistanceOfRailFromEdge;

            int v = (d1 <= d2) ? d : 0;
            int h = (parameter.RailLengthWithTwoAnchors <= d2) ? y : 0;

            return new int[3, 3]
            {
                { d, x, v },
                { y, 0, h },
                { d, x, v },
            };
        }
    }

    /// <summary>
    /// Adds the edge position and rail data the edge provider needs on top of the rectangular
    /// inputs.
    /// </summary>
    public class RectangularEdgeMatrixParameter : InternalRectangularMatrixParameter
    {
        /// <summary>
        /// Distance to the free edge; minAxialdistanceOfRailFromEdge is subtracted from it before
        /// the rail fit tests.
        /// </summary>
        public double EdgeDistance { get; set; }

        public EEdgeLocalisation EdgeLocalisation { get; set; }

        /// <summary>
        /// Rail length that the fit tests compare with the usable edge distance, directly and
        /// projected through the diagonal angle.
        /// </summary>
        public double RailLengthWithTwoAnchors { get; set; }

        public RectangularEdgeMatrixParameter()
            : base()
        {
        }
    }
}
