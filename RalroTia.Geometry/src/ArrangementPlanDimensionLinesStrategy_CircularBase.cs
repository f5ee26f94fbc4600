/*
 * Builds non-editable rail-distance dimension lines along one side of the column bounds, with one
 * helper for each side, for the strategies that derive from this class. Each helper keeps the
 * rails in m_Arrangement.Rails that lie beyond its side and whose direction is within one degree
 * of that side's angle (90, 270, 180 or 0). It sorts them along the side in the requested
 * direction, takes the first main rail (or else the first rail) and the rail right after it, and
 * appends one line between the two to the caller's list. The helpers only add to the list, so a
 * caller can stack several sides into one result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal abstract class ArrangementPlanDimensionLinesStrategy_CircularBase : ArrangementPlanDimensionLinesStrategy_Base
    {
        public ArrangementPlanDimensionLinesStrategy_CircularBase(IGeometryModel model, IArrangement arrangement) : base(model, arrangement)
        {
        }

        /// <summary>
        /// Top side: rails with Y above ColumnBounds.Bottom minus one and direction near 90,
        /// measured along X and drawn at Y = ColumnBounds.Bottom. Example with isLeftToRight true
        /// and rails at X 100, 400 (main) and 700: the order is 100, 400, 700, so the first rail is
        /// 400, the second is 700, Start is (700, Bottom) and End is (400, Bottom). With false the
        /// order reverses, the second rail is 100, Start is (400, Bottom) and End is (100, Bottom).
        /// </summary>
        protected void Create_Top(List<IDimensionLineGeometry> dimensionLines, bool isLeftToRight, double baseDistance = 0)
        {
            // The one-unit margin lets a rail lying exactly on the bound pass the strict
            // greater-than test.
            var topLimit = m_Model.ColumnBounds.Bottom - 1;
            // rails is a deferred query, so each later Count, FirstOrDefault and SkipWhile runs it
            // again over m_Arrangement.Rails; that collection must not change while the method
            // runs.
            var rails = m_Arrangement.Rails.Where(n => n.Position.Y > topLimit && Math.Abs(n.Direction.AngleMod360 - 90) < 1).OrderBy(n => n.Position.X);

            if (rails.Count() == 0) return;

            // This sort replaces the X sort above, and it decides which rail comes first when no
            // main rail exists and which neighbour becomes the second rail.
            if (isLeftToRight)
            {
                rails = rails.OrderBy(n => n.Position.X);
            }
            else
            {
                rails = rails.OrderByDescending(n => n.Position.X);
            }

            // Prefers the first main rail in the chosen order and falls back to the first rail of
            // any type.
            var firstLeftRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);

            if (firstLeftRail == null)
            {
                firstLeftRail = rails.First();
            }

            // A single rail gives nothing to measure, so no line is added.
            if (rails.Count() > 1)
            {
                // The second rail is the one directly after the first rail in the sorted order,
                // which need not be the second element.
                var secondLeftRail = rails.SkipWhile(x => x != firstLeftRail).Skip(1).FirstOrDefault();

                // When the main rail is last in the order, no rail follows it and this side gets
                // no line.
                if (secondLeftRail == null) return;

                var item = new DimensionLine(EIdentifier.RailDistance)
                {
                    IsEditable = false
                };

                if (isLeftToRight)
                {
                    item.Start = new Vector2D(secondLeftRail.Position.X, m_Model.ColumnBounds.Bottom);
                    item.End = new Vector2D(firstLeftRail.Position.X, m_Model.ColumnBounds.Bottom);
                }
                else
                {
                    item.End = new Vector2D(secondLeftRail.Position.X, m_Model.ColumnBounds.Bottom);
                    item.Start = new Vector2D(firstLeftRail.Position.X, m_Model.ColumnBounds.Bottom);
                }

                item.Distance = baseDistance + (firstLeftRail.Position.X < m_Model.ColumnBounds.Left ? 200 : 0);
                dimensionLines.Add(item);
            }
        }

        /// <summary>
        /// Mirrors Create_Top for rails with Y below ColumnBounds.Top plus one and direction near
        /// 270, drawn at Y = ColumnBounds.Top. Start and End are swapped relative to Create_Top, so
        /// with isLeftToRight true Start is on the first rail and End is on the second.
        /// </summary>
        protected void Create_Bottom(List<IDimensionLineGeometry> dimensionLines, bool isLeftToRight, double baseDistance = 0)
        {
            var bottomLimit = m_Model.ColumnBounds.Top + 1;
            var rails = m_Arrangement.Rails.Where(n => n.Position.Y < bottomLimit && Math.Abs(n.Direction.AngleMod360 - 270) < 1).OrderBy(n => n.Position.X);

            if (rails.Count() == 0) return;

            if (isLeftToRight)
            {
                rails = rails.OrderBy(n => n.Position.X);
            }
            else
            {
                rails = rails.OrderByDescending(n => n.Position.X);
            }

            var firstLeftRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);

            if (firstLeftRail == null)
            {
                firstLeftRail = rails.First();
            }

            if (rails.Count() > 1)
            {
                var secondLeftRail = rails.SkipWhile(x => x != firstLeftRail).Skip(1).FirstOrDefault();

                if (secondLeftRail == null) return;

                var item = new DimensionLine(EIdentifier.RailDistance)
                {
                    IsEditable = false
                };

                if (isLeftToRight)
                {
                    item.End = new Vector2D(secondLeftRail.Position.X, m_Model.ColumnBounds.Top);
                    item.Start = new Vector2D(firstLeftRail.Position.X, m_Model.ColumnBounds.Top);
                }
                else
                {
                    item.Start = new Vector2D(secondLeftRail.Position.X, m_Model.ColumnBounds.Top);
                    item.End = new Vector2D(firstLeftRail.Position.X, m_Model.ColumnBounds.Top);
                }

                item.Distance = baseDistance + (firstLeftRail.Position.X < m_Model.ColumnBounds.Left ? 200 : 0);
                dimensionLines.Add(item);
            }
        }

        /// <summary>
        /// Left side: rails with X below ColumnBounds.Left plus one and direction near 180, sorted
        /// by Y and drawn at X = ColumnBounds.Left. With isBottomToTop true the Y order is
        /// ascending, Start is on the second rail and End is on the first.
        /// </summary>
        protected void Create_Left(List<IDimensionLineGeometry> dimensionLines, bool isBottomToTop, double baseDistance = 0)
        {
            var leftLimit = m_Model.ColumnBounds.Left + 1;
            var rails = m_Arrangement.Rails.Where(n => n.Position.X < leftLimit && Math.Abs(n.Direction.AngleMod360 - 180) < 1);

            if (rails.Count() == 0) return;

            if (isBottomToTop)
            {
                rails = rails.OrderBy(n => n.Position.Y);
            }
            else
            {
                rails = rails.OrderByDescending(n => n.Position.Y);
            }

            var firstBottomRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);

            if (firstBottomRail == null)
            {
                firstBottomRail = rails.First();
            }

            if (rails.Count() > 1)
            {
                var secondBottomRail = rails.SkipWhile(x => x != firstBottomRail).Skip(1).FirstOrDefault();

                if (secondBottomRail == null) return;

                var item = new DimensionLine(EIdentifier.RailDistance)
                {
                    IsEditable = false
                };

                if (isBottomToTop)
                {
                    item.Start = new Vector2D(m_Model.ColumnBounds.Left, secondBottomRail.Position.Y);
                    item.End = new Vector2D(m_Model.ColumnBounds.Left, firstBottomRail.Position.Y);
                }
                else
                {
                    item.End = new Vector2D(m_Model.ColumnBounds.Left, secondBottomRail.Position.Y);
                    item.Start = new Vector2D(m_Model.ColumnBounds.Left, firstBottomRail.Position.Y);
                }

                // The extra 200 here depends on the first rail's Y lying below ColumnBounds.Y, in
                // place of the X test used on the top and bottom sides.
                item.Distance = baseDistance + (firstBottomRail.Position.Y < m_Model.ColumnBounds.Y ? 200 : 0);                                
                dimensionLines.Add(item);
            }
        }

        /// <summary>
        /// Right side: rails with X above ColumnBounds.Right minus one whose AngleMod360 is below
        /// one in absolute value, drawn at X = ColumnBounds.Right. Unlike Create_Left,
        /// isBottomToTop true puts Start on the first rail and End on the second.
        /// </summary>
        protected void Create_Right(List<IDimensionLineGeometry> dimensionLines, bool isBottomToTop, double baseDistance = 0)
        {
            var rightLimit = m_Model.ColumnBounds.Right - 1;
            var rails = m_Arrangement.Rails.Where(n => n.Position.X > rightLimit && Math.Abs(n.Direction.AngleMod360) < 1);

            if (rails.Count() == 0)
            {
                return;
            }

            if (isBottomToTop)
            {
                rails = rails.OrderBy(n => n.Position.Y);
            }
            else
            {
                rails = rails.OrderByDescending(n => n.Position.Y);
            }

            var firstBottomRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);

            if (firstBottomRail == null)
            {
                firstBottomRail = rails.First();
            }

            if (rails.Count() > 1)
            {
                var secondBottomRail = rails.SkipWhile(x => x != firstBottomRail).Skip(1).FirstOrDefault();

                if (secondBottomRail == null) return;

                var item = new DimensionLine(EIdentifier.RailDistance)
                {
                    IsEditable = false
                };

                if (isBottomToTop)
                {
                    item.End = new Vector2D(m_Model.ColumnBounds.Right, secondBottomRail.Position.Y);
                    item.Start = new Vector2D(m_Model.ColumnBounds.Right, firstBottomRail.Position.Y);
                }
                else
                {
                    item.Start = new Vector2D(m_Model.ColumnBounds.Right, secondBottomRail.Position.Y);
                    item.End = new Vector2D(m_Model.ColumnBounds.Right, firstBottomRail.Position.Y);
                }

                // Uses the same Y test against ColumnBounds.Y as Create_Left.
                item.Distance = baseDistance  + (firstBottomRail.Position.Y < m_Model.ColumnBounds.Y ? 200 : 0);
                dimensionLines.Add(item);
            }
        }
    }
}
