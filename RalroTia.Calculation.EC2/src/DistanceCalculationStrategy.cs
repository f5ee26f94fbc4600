/*
 * Finds the largest spacing between neighbouring rails along the sides of a column: sx comes from
 * the top and bottom sides, sy from the left and right. Rails and gap points from the arrangement
 * are merged into one sorted list and split per side by position beyond the column's reduced
 * half-size and by direction. The largest adjacent rail spacing on each side is then taken. When a
 * result is 0 but a side holds exactly one main rail, it falls back to that rail's distance from
 * the first anchor of a main rail on a neighbouring side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2
{
    internal class DistanceCalculationStrategy
    {
        private enum Side {
            Top,
            Bottom,
            Left,
            Right
        }

        public void CruciformAnchorDistance_Max_sx_sy(IArrangement arrangement, RectangleF columnBounds, out double sx, out double sy)
        {
            // Both results stay 0 when the arrangement is null or holds nothing.
            sx = sy = 0;

            var positions = GetAllPositions(arrangement);
            if (positions.Count == 0)
                return;

            // Each limit is half the width or height less 10, clamped at 0: width 400 gives 190
            // and width 15 gives 0.
            double x_2 = Math.Max(0d, (columnBounds.Width / 2d) - 10d), y_2 = Math.Max(0d, (columnBounds.Height / 2d) - 10d);
            
            sx = Math.Max(GetMaxAnchorDistance(FilterBySide(positions, Side.Top, x_2, y_2)),
                GetMaxAnchorDistance(FilterBySide(positions, Side.Bottom, x_2, y_2)));

            sy = Math.Max(GetMaxAnchorDistance(FilterBySide(positions, Side.Left, x_2, y_2)),
                GetMaxAnchorDistance(FilterBySide(positions, Side.Right, x_2, y_2)));

            // A null from HandleSpecialCase keeps the spacing just found. For sy the reference
            // sides are top and bottom; for sx they are left and right.
            sy = HandleSpecialCase(sy, positions, x_2, y_2, Side.Left, Side.Right, Side.Top, Side.Bottom, true) ?? sy;
            sx = HandleSpecialCase(sx, positions, x_2, y_2, Side.Top, Side.Bottom, Side.Left, Side.Right, false) ?? sx;
        }

        private List<IPositionAndDirection> GetAllPositions(IArrangement arrangement)
        {
            var positionAndDirection = arrangement?.Rails.OfType<IPositionAndDirection>().ToList() ?? new List<IPositionAndDirection>();
            if (arrangement != null && arrangement.Gaps.Any())
                positionAndDirection.AddRange(arrangement.Gaps);
            // FilterBySide reorders with a stable OrderByDescending, so this default sort, which
            // needs the items to be comparable, decides the order of items with equal coordinates.
            positionAndDirection.Sort();
            return positionAndDirection;
        }

        private List<IPositionAndDirection> FilterBySide(List<IPositionAndDirection> positions, Side side, double x_2, double y_2)
        {
            // Top and bottom lists are ordered by X descending, and left and right lists by Y
            // descending. This puts neighbours along a side next to each other in the list, which
            // GetMaxAnchorDistance relies on.
            switch (side)
            {
                case Side.Top:
                    // Corner (secondary) rails count on every side they lie beyond; other items only when their
                    // direction is within 1 degree of the side's outward normal.
                    return positions.Where(p => p.Position.Y > y_2 && (p.IsTypeOf == EPositionAndDirection.SecondaryRail || Math.Abs(p.Direction.AngleMod360 - 90) < 1)).OrderByDescending(p => p.Position.X).ToList();
                case Side.Bottom:
                    return positions.Where(p => p.Position.Y < -y_2 && (p.IsTypeOf == EPositionAndDirection.SecondaryRail || Math.Abs(p.Direction.AngleMod360 - 270) < 1)).OrderByDescending(p => p.Position.X).ToList();
                case Side.Left:
                    return positions.Where(p => p.Position.X < -x_2 && (p.IsTypeOf == EPositionAndDirection.SecondaryRail || Math.Abs(p.Direction.AngleMod360 - 180) < 1)).OrderByDescending(p => p.Position.Y).ToList();
                case Side.Right:
                    // An angle just below 360 also counts, because the direction wraps around 0.
                    return positions.Where(p => p.Position.X > x_2 && (p.IsTypeOf == EPositionAndDirection.SecondaryRail || Math.Abs(p.Direction.AngleMod360) < 1 || Math.Abs(p.Direction.AngleMod360) > 359)).OrderByDescending(p => p.Position.Y).ToList();
                default:
                    return new List<IPositionAndDirection>();
            }
        }

        /// <summary>
        /// A replacement is returned only when value is 0 and side1 or side2 holds exactly one main
        /// rail; otherwise the result is null.
        /// </summary>
        private double? HandleSpecialCase(double value, List<IPositionAndDirection> positions, double x_2, double y_2, Side side1, Side side2, Side refSide1, Side refSide2, bool isSy)
        {
            var filtered1 = FilterBySide(positions, side1, x_2, y_2);
            var filtered2 = FilterBySide(positions, side2, x_2, y_2);

            if (value == 0 && (filtered1.Count(n => n.IsTypeOf == EPositionAndDirection.MainRail) == 1 || filtered2.Count(n => n.IsTypeOf == EPositionAndDirection.MainRail) == 1))
            {
                // pos is the first main rail on side1, else on side2. corner is the first main
                // rail on refSide1, else on refSide2, following the descending order from
                // FilterBySide.
                var pos = filtered1.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail) as IRail ?? filtered2.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail) as IRail;
                var corner = FilterBySide(positions, refSide1, x_2, y_2).FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail) as IRail ?? FilterBySide(positions, refSide2, x_2, y_2).FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail) as IRail;

                if (pos != null && corner != null)
                {
                    if (isSy)
                    {
                        // A corner whose first anchor is at Y = −50 and a rail at Y = 150 give
                        // 200.
                        return Math.Abs(corner.AnchorPositions.First().Y - pos.Position.Y);
                    }
                    else
                    {
                        return Math.Abs(corner.AnchorPositions.First().X - pos.Position.X);
                    }
                }
            }
            return null;
        }

        private double GetMaxAnchorDistance(List<IPositionAndDirection> positionAndDirection)
        {
            // Needs two items and at least one that is not a corner (secondary) rail, otherwise 0.
            if (positionAndDirection == null || positionAndDirection.Count < 2 || !positionAndDirection.Any(p => p.IsTypeOf != EPositionAndDirection.SecondaryRail))
                return 0;

            double maxSpacing = 0;
            // Rails at X 300, 150 and 0 give spacings of 150 and 150, so the result is 150. With a
            // gap point in the middle, both pairs are skipped and the result is 0.
            for (int i = 0; i < positionAndDirection.Count - 1; i++)
            {
                var current = positionAndDirection[i];
                var next = positionAndDirection[i + 1];

                // Only pairs of rails next to each other count; any pair touching a corner rail or gap
                // is skipped.
                if (current.IsTypeOf != EPositionAndDirection.SecondaryRail && next.IsTypeOf != EPositionAndDirection.SecondaryRail &&
                    current.IsTypeOf != EPositionAndDirection.GapPoint && next.IsTypeOf != EPositionAndDirection.GapPoint)
                {
                    var spacing = VectorGeo.Distance(current.Position, next.Position);
                    maxSpacing = Math.Max(maxSpacing, spacing);
                }
            }
            return maxSpacing;
        }
    }


}
