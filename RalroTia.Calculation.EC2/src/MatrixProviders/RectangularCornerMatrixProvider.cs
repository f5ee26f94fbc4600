/*
 * Enumerates rail arrangements for a rectangular column at a slab corner: nx straight anchors
 * along the horizontal side, ny along the vertical side and d diagonals in the matrix corners.
 * Side lengths are first shortened where an edge is closer than half a rail width plus 50, then
 * both counts start at the minimum GetAnchorCount returns. After each yielded matrix the count
 * with the wider spacing grows, ties going to the smaller count, until ny is maxed and nx cannot
 * grow. Per-corner helpers build the 3x3 matrix, zeroing rails that do not fit within the edge
 * distances.
 */
using SellaVia.Math;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    /// <summary>
    /// Generates the arrangements for a rectangular corner column.
    /// </summary>
    public class RectangularCornerMatrixProvider : MatrixProviderBase, IArrangementMatrixProvider<RectangularCornerMatrixParameter>
    {
        /// <summary>
        /// Enumerates the machine readable configurations of row spacing.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public IEnumerable<int[,]> GetMatrix(RectangularCornerMatrixParameter parameter)
        {

            int d = GetDiagonals(parameter.ArrangementType);
            double x = parameter.ColumnLengthHorizontal;
            double y = parameter.ColumnLengthVertical;
            // A top or bottom edge shortens the vertical length by however much EdgeDistanceX
            // falls below bL/2 + 50 (60 with the base defaults); for example, 40 removes 20. Any
            // other value throws, and because this is an iterator the throw surfaces on the first
            // MoveNext rather than at the call.
            switch (parameter.EdgeLocalisationX)
            {
                case EEdgeLocalisation.Top:
                    y += Math.Min(0, parameter.EdgeDistanceX - bL / 2 - minAxialdistanceOfRailFromEdge);
                    break;
                case EEdgeLocalisation.Bottom:
                    y += Math.Min(0, parameter.EdgeDistanceX - bL / 2 - minAxialdistanceOfRailFromEdge);
                    break;
                default:
                    throw new NotImplementedException();
            }
            // The same shortening applies to the horizontal length from EdgeDistanceY for a left
            // or right edge.
            switch (parameter.EdgeLocalisationY)
            {
                case EEdgeLocalisation.Left:
                    x += Math.Min(0, parameter.EdgeDistanceY - bL / 2 - minAxialdistanceOfRailFromEdge);
                    break;
                case EEdgeLocalisation.Right:
                    x += Math.Min(0, parameter.EdgeDistanceY - bL / 2 - minAxialdistanceOfRailFromEdge);
                    break;
                default:
                    throw new NotImplementedException();
            }
            // Counts come from the shortened lengths, but the spacings below use the full ones.
            MinMax anchorsX = GetAnchorCount(x, parameter.StaticHeight, parameter.DiameterAnchor);
            MinMax anchorsY = GetAnchorCount(y, parameter.StaticHeight, parameter.DiameterAnchor);

            int nx = anchorsX.Min;
            int ny = anchorsY.Min;

            while (true)
            {
                var matrix = GetMatrixPerEdge(nx, ny, d, parameter);
                yield return matrix;

                // A single anchor gets a spacing one above the full side length, larger than any
                // spacing that side can have with two or more anchors.
                var a = nx == 1 ? parameter.ColumnLengthHorizontal + 1 : parameter.ColumnLengthHorizontal / (nx - 1);
                var b = ny == 1 ? parameter.ColumnLengthVertical + 1 : parameter.ColumnLengthVertical / (ny - 1);

                // With equal spacings the smaller count grows, nx on a tie. For example, 600 by
                // 400 at (4, 3) gives 200 each, and since 4 > 3, ny grows.
                if (Math.Abs(a - b) < 0.001)
                {
                    if (nx < anchorsX.Max && (nx <= ny || ny == anchorsY.Max))
                    {
                        nx++;
                        continue;
                    }
                    else if (ny >= anchorsY.Max || ny > nx && nx != anchorsX.Max) break;

                    ny++;
                }
                else
                {
                    // nx grows when its spacing is wider or ny is maxed. For example, 600 by 400
                    // with StaticHeight 200, DiameterAnchor 10 and distant edges starts at (3, 3)
                    // with 300 against 200, so nx becomes 4.
                    if (nx < anchorsX.Max && (a >= b || ny == anchorsY.Max))
                    {
                        nx++;
                        continue;
                    }
                    else if (ny >= anchorsY.Max || b < a && nx != anchorsX.Max) break;

                    // Reached while ny is below its maximum and either the vertical spacing is
                    // wider or nx is maxed.
                    ny++;
                }
            };
        }

        /// <summary>
        /// Picks the helper for the pair of edge locations; any other combination returns an
        /// all-zero matrix.
        /// </summary>
        private int[,] GetMatrixPerEdge(int x, int y, int d, RectangularCornerMatrixParameter parameter)
        {
            int[,] matrix = new int[3, 3];// top, left

            switch (parameter.EdgeLocalisationX)
            {
                case EEdgeLocalisation.Top:
                    switch (parameter.EdgeLocalisationY)
                    {
                        case EEdgeLocalisation.Left:
                            {
                                return GetMatrixPerEdge_TopLeft(x, y, d, parameter);
                            }
                        case EEdgeLocalisation.Right:
                            {
                                return GetMatrixPerEdge_TopRight(x, y, d, parameter);
                            }
                        default:
                            return matrix;
                    }
                case EEdgeLocalisation.Bottom:
                    switch (parameter.EdgeLocalisationY)
                    {
                        case EEdgeLocalisation.Left:
                            {
                                return GetMatrixPerEdge_BottomLeft(x, y, d, parameter);
                            }
                        case EEdgeLocalisation.Right:
                            {
                                return GetMatrixPerEdge_BottomRight(x, y, d, parameter);
                            }
                        default:
                            return matrix;
                    }
                default:
                    return matrix;
            }
        }

        private int[,] GetMatrixPerEdge_TopLeft(int x, int y, int d, RectangularCornerMatrixParameter parameter)
        {
            // c splits a quarter turn into d + 1 angles (π/6 for d = 2). Diagonals are kept toward
            // the X edge when sin(c) times the rail length fits within EdgeDistanceX less 50, and
            // the straight count is kept when the whole rail does. For example, rail 200 and edge
            // 180 keep 2 diagonals (100 ≤ 130) but drop x (200 > 130).
            double c = 0.5 * Math.PI / (d + 1);
            double lcalc = Math.Sin(c) * parameter.RailLengthWithTwoAnchors;
            double lr = parameter.EdgeDistanceX - minAxialdistanceOfRailFromEdge;
            int cx = lcalc <= lr ? d : 0;
            int ctopleft = parameter.RailLengthWithTwoAnchors <= lr ? x : 0;

            // The same two tests against EdgeDistanceY decide dx and dtopleft.
            double ld = Math.Sin(c) * parameter.RailLengthWithTwoAnchors;
            double dr = parameter.EdgeDistanceY - minAxialdistanceOfRailFromEdge;
            int dx = ld <= dr ? d : 0;
            int dtopleft = parameter.RailLengthWithTwoAnchors <= dr ? y : 0;

            // The top row and left column take the tested straight counts, the top-right and
            // bottom-left corners the tested diagonals, and the other two corners keep d.
            return new int[,] {
                { d, ctopleft, cx },
                { dtopleft, 0, y },
                { dx, x, d },
            };
        }

        /// <summary>
        /// Same tests as the top-left case, laid out as its left-right mirror, so the tested
        /// straight counts sit in the top row and right column.
        /// </summary>
        private int[,] GetMatrixPerEdge_TopRight(int x, int y, int d, RectangularCornerMatrixParameter parameter)
        {
            double c = 0.5 * Math.PI / (d + 1);
            double lcalc = Math.Sin(c) * parameter.RailLengthWithTwoAnchors;
            double lr = parameter.EdgeDistanceX - minAxialdistanceOfRailFromEdge;
            int cx = lcalc <= lr ? d : 0;
            int ctopleft = parameter.RailLengthWithTwoAnchors <= lr ? x : 0;

            double ld = Math.Sin(c) * parameter.RailLengthWithTwoAnchors;
            double dr = parameter.EdgeDistanceY - minAxialdistanceOfRailFromEdge;
            int dx = ld <= dr ? d : 0;
            int dtopleft = parameter.RailLengthWithTwoAnchors <= dr ? y : 0;

            return new int[,] {
                { cx, ctopleft, d },
                { y, 0, dtopleft },
                { d, x, dx },
            };
        }

        /// <summary>
        /// Top-to-bottom mirror of the top-left layout: the bottom row and left column carry the
        /// tested straight counts.
        /// </summary>
        private int[,] GetMatrixPerEdge_BottomLeft(int x, int y, int d, RectangularCornerMatrixParameter parameter)
        {
            double c = 0.5 * Math.PI / (d + 1);
            double lcalc = Math.Sin(c) * parameter.RailLengthWithTwoAnchors;
            double lr = parameter.EdgeDistanceX - minAxialdistanceOfRailFromEdge;
            int cx = lcalc <= lr ? d : 0;
            int ctopleft = parameter.RailLengthWithTwoAnchors <= lr ? x : 0;

            double ld = Math.Sin(c) * parameter.RailLengthWithTwoAnchors;
            double dr = parameter.EdgeDistanceY - minAxialdistanceOfRailFromEdge;
            int dx = ld <= dr ? d : 0;
            int dtopleft = parameter.RailLengthWithTwoAnchors <= dr ? y : 0;

            return new int[,] {
                { dx, x, d },
                { dtopleft, 0, y },
                { d, ctopleft, cx },
            };
        }

        /// <summary>
        /// Top-to-bottom mirror of the top-right layout: the bottom row and right column hold the
        /// tested straight counts, and the top-right and bottom-left corners hold the tested
        /// diagonals.
        /// </summary>
        private int[,] GetMatrixPerEdge_BottomRight(int x, int y, int d, RectangularCornerMatrixParameter parameter)
        {
            double c = 0.5 * Math.PI / (d + 1);
            double lcalc = Math.Sin(c) * parameter.RailLengthWithTwoAnchors;
            double lr = parameter.EdgeDistanceX - minAxialdistanceOfRailFromEdge;
            int cx = lcalc <= lr ? d : 0;
            int ctopleft = parameter.RailLengthWithTwoAnchors <= lr ? x : 0;

            double ld = Math.Sin(c) * parameter.RailLengthWithTwoAnchors;
            double dr = parameter.EdgeDistanceY - minAxialdistanceOfRailFromEdge;
            int dx = ld <= dr ? d : 0;
            int dtopleft = parameter.RailLengthWithTwoAnchors <= dr ? y : 0;

            return new int[,] {
                { d, x, dx },
                { y, 0, dtopleft },
                { cx, ctopleft, d },
            };
        }
    }
}
