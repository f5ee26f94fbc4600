/*
 * Builds a perimeter of line sections around a column at a reentrant corner from a list of rail
 * positions and directions. CreatePerimeter rejects any other model, stores side-test sizes in m_x
 * and m_y, and picks a branch from the signs of the EdgeX and EdgeY directions. The top-right,
 * bottom-left and bottom-right branches reflect or rotate the rails into the top-left frame, run
 * the top-left builder, undo the change on the rails and then transform the result back. The
 * top-left builder sorts rails into top, bottom, left and right sides and picks a four-sided or
 * one of two three-sided constructions. Each construction walks the rails cyclically and joins
 * successive CutPoint results into sections. m_x and m_y are instance state written by
 * CreatePerimeter and read by every side test, so CreatePerimeter must run first, and two calls
 * running at once on one instance would share them.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// Reentrant-corner strategy: only the top-left corner is built directly, and the other three
    /// corners reuse it through a coordinate transform.
    /// </summary>
    internal class PerimeterStrategy_Angular_RectangularReentrantCorner_AS3600 : PerimeterStrategy_Angular_Rectangular_Base
    {
        /// <summary>
        /// Set on every successful type check in CreatePerimeter; protected, so derived strategies
        /// can read the model from the latest call.
        /// </summary>
        protected IGeometryModel m_model;
        /// <summary>
        /// Width basis for the side tests. It is the rectangle's x, or 0.6 × d for a circle: for
        /// example d = 500 gives 300, so a left rail needs X &lt; -149.
        /// </summary>
        private double m_x;
        /// <summary>
        /// Height basis for the side tests, taken from the rectangle's y, or equal to m_x for a
        /// circle, so a circular column is tested as a square.
        /// </summary>
        private double m_y;

        public PerimeterStrategy_Angular_RectangularReentrantCorner_AS3600()
            : base()
        {
        }

        /// <summary>
        /// Returns null for a null model, for an edge type other than ReentrantCorner, for a model
        /// that is neither a rectangle nor a circle, for a null EdgeX or EdgeY, and for any
        /// direction pair not listed below.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            if (model == null || model.EdgeType != EColumnLocation.ReentrantCorner)
            {
                return null;
            }

            // Capture external parameters
            this.m_model = model;
            // The rectangle check comes first, so a model implementing both interfaces is handled
            // as a rectangle.
            if (model is IColumnRectangleModel)
            {
                this.m_x = (model as IColumnRectangleModel).x;
                this.m_y = (model as IColumnRectangleModel).y;
            }
            else if (model is IColumnCircleModel)
            {
                // A circle is reduced to a square basis: d = 400 gives m_x = m_y = 240 for all
                // side tests.
                this.m_x = (model as IColumnCircleModel).d * 0.6;
                this.m_y = this.m_x;
            }
            else
            {
                return null;
            }

            // Catch sub-strategy
            if (model.EdgeX != null && model.EdgeY != null && model.EdgeX.Direction == EMathDirection.Positive
                && model.EdgeY.Direction == EMathDirection.Negative)
            {
                // EdgeX Positive with EdgeY Negative is the native frame; the other three pairs
                // are mapped onto it by the private corner methods below.
                return CreatePerimeter_CornerTopLeft(model, ls, positionAndDirection);
            }
            else if (model.EdgeX != null && model.EdgeY != null && model.EdgeX.Direction == EMathDirection.Positive
               && model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_CornerTopRight(model, ls, positionAndDirection);
            }
            else if (model.EdgeY != null && model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Negative
               && model.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePerimeter_CornerBottomLeft(model, ls, positionAndDirection);
            }
            else if (model.EdgeY != null && model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Negative
               && model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_CornerBottomRight(model, ls, positionAndDirection);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Keeps only MainRail entries that are not between the edge and the column. It returns a
        /// new list in input order, so callers can remove items without touching the caller's list,
        /// and cyclic index walks follow that order.
        /// </summary>
        protected List<IPositionAndDirection> MainRailsWithoutRailsToEdge(IList<IPositionAndDirection> positionAndDirection)
        {
            return positionAndDirection.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail
                 && n.IsBetweenEdgeAndColumn == false).ToList();
        }

        /// <summary>
        /// True only when at least one filtered rail passes each of the four side tests.
        /// </summary>
        protected bool IsMainRailsOnFourSides(IGeometryModel model, IList<IPositionAndDirection> positionAndDirection)
        {
            var mainRails = MainRailsWithoutRailsToEdge(positionAndDirection);

            var hasTop = this.HasTopRails(model, mainRails);
            var hasBottom = this.HasBottomRails(model, mainRails);
            var hasRight = this.HasRightRails(model, mainRails);
            var hasLeft = this.HasLeftRails(model, mainRails);

            return hasTop && hasBottom && hasRight && hasLeft;
        }

        /// <summary>
        /// Matches a rail layout with no top side but with rails on the other three sides, and
        /// needs EdgeX.r to be zero or more. It is tried after the four-sided test, so a full
        /// layout never reaches it.
        /// </summary>
        protected bool IsMainRailsOnThreeSides_EdgeX(IGeometryModel model, IList<IPositionAndDirection> positionAndDirection)
        {
            var mainRails = MainRailsWithoutRailsToEdge(positionAndDirection);

            var hasTop = this.HasTopRails(model, mainRails);
            var hasBottom = this.HasBottomRails(model, mainRails);
            var hasRight = this.HasRightRails(model, mainRails);
            var hasLeft = this.HasLeftRails(model, mainRails);

            return !hasTop && hasBottom && hasRight && hasLeft && model.EdgeX.r >= 0;
        }

        /// <summary>
        /// Same as the EdgeX variant but with the left side missing, and it tests EdgeY.r instead.
        /// </summary>
        protected bool IsMainRailsOnThreeSides_EdgeY(IGeometryModel model, IList<IPositionAndDirection> positionAndDirection)
        {
            var mainRails = MainRailsWithoutRailsToEdge(positionAndDirection);

            var hasTop = this.HasTopRails(model, mainRails);
            var hasBottom = this.HasBottomRails(model, mainRails);
            var hasRight = this.HasRightRails(model, mainRails);
            var hasLeft = this.HasLeftRails(model, mainRails);

            return hasTop && hasBottom && hasRight && !hasLeft && model.EdgeY.r >= 0;
        }

        /// <summary>
        /// A top rail lies above m_y/2 - 1 (m_y = 400 gives Y &gt; 199) and has an angle strictly
        /// between 1 and 179, so pointing straight up (90) counts. The virtual side tests share
        /// these 1-unit margins and exclusive bounds.
        /// </summary>
        protected virtual bool HasTopRails(IGeometryModel model,
            IList<IPositionAndDirection> mainRails)
        {
            // An empty list returns false, which is also what Any would give.
            if (mainRails.Count() == 0)
            {
                return false;
            }
            return mainRails.Any(n => n.Position.Y > this.m_y / 2 - 1 && ((Vector2D)n.Direction).Angle > 1 && ((Vector2D)n.Direction).Angle < 179);
        }

        /// <summary>
        /// A bottom rail lies below -m_y/2 + 1 and has an angle strictly between 181 and 359, so
        /// 270 counts and 180 or 360 do not.
        /// </summary>
        protected virtual bool HasBottomRails(IGeometryModel model,
            IList<IPositionAndDirection> mainRails)
        {
            if (mainRails.Count() == 0)
            {
                return false;
            }
            return mainRails.Any(n => n.Position.Y < -this.m_y / 2 + 1 && ((Vector2D)n.Direction).Angle > 181 && ((Vector2D)n.Direction).Angle < 359);
        }

        /// <summary>
        /// The right side's angle window wraps through zero. It accepts (271, 360] and [0, 89), so
        /// both 0 and 360 count as pointing right.
        /// </summary>
        protected virtual bool HasRightRails(IGeometryModel model,
            IList<IPositionAndDirection> mainRails)
        {
            if (mainRails.Count() == 0)
            {
                return false;
            }
            return mainRails.Any(n => n.Position.X > this.m_x / 2 - 1
                && ((((Vector2D)n.Direction).Angle > 271 && ((Vector2D)n.Direction).Angle <= 360) || (((Vector2D)n.Direction).Angle >= 0 && ((Vector2D)n.Direction).Angle < 89)));
        }

        /// <summary>
        /// A left rail lies below -m_x/2 + 1 in X and has an angle strictly between 91 and 269, so
        /// 180 counts. Angles of 89 to 91 fall only in the top window.
        /// </summary>
        protected virtual bool HasLeftRails(IGeometryModel model,
            IList<IPositionAndDirection> mainRails)
        {
            if (mainRails.Count() == 0)
            {
                return false;
            }
            return mainRails.Any(n => n.Position.X < -this.m_x / 2 + 1 && ((Vector2D)n.Direction).Angle > 91 && ((Vector2D)n.Direction).Angle < 269);
        }

        /// <summary>
        /// The order of tests matters: four sides first, then missing top, then missing left. Any
        /// other layout also falls back to the four-sided construction, which may itself return
        /// null.
        /// </summary>
        protected IPerimeter CreatePerimeter_CornerTopLeft(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            IPerimeter perimeter = null;

            if (this.IsMainRailsOnFourSides(model, positionAndDirection))
            {
                perimeter = this.CreatePerimeter_FourSides(model, ls, positionAndDirection);
            }
            else if (this.IsMainRailsOnThreeSides_EdgeX(model, positionAndDirection))
            {
                perimeter = this.CreatePerimeter_ThreeSides_EdgeX(model, ls, positionAndDirection);
            }
            else if (this.IsMainRailsOnThreeSides_EdgeY(model, positionAndDirection))
            {
                perimeter = this.CreatePerimeter_ThreeSides_EdgeY(model, ls, positionAndDirection);
            }
            else
            {
                perimeter = this.CreatePerimeter_FourSides(model, ls, positionAndDirection);
            }

            return perimeter;
        }

        /// <summary>
        /// Keeps one top rail and one left rail, starts at that left rail (or the leftmost bottom
        /// rail), and walks every remaining rail once in list order. The open ends are closed
        /// against the corner edges offset by EdgeX.r and EdgeY.r.
        /// </summary>
        protected IPerimeter CreatePerimeter_FourSides(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            IGeometryModel model1 = model;
            // Returns null for a null model or an empty input list before any index arithmetic.
            if (model1 == null || positionAndDirection.Count == 0)
            {
                return null;
            }

            var mainRails = this.MainRailsWithoutRailsToEdge(positionAndDirection);

            var topRails = mainRails.Where(n => n.Position.Y > this.m_y / 2 - 1 && ((Vector2D)n.Direction).Angle > 1 && ((Vector2D)n.Direction).Angle < 179)
                .OrderBy(n => n.Position.X)
                .ToList();

            // The top rails are ordered by X, so dropping the last keeps the rightmost. For X =
            // -100, 0, 100 only the rails at -100 and 0 are later removed from mainRails.
            if (topRails.Count > 0)
            {
                topRails.Remove(topRails.Last());
            }

            var leftRails = mainRails.Where(n => n.Position.X < -this.m_x / 2 + 1 && ((Vector2D)n.Direction).Angle > 91 && ((Vector2D)n.Direction).Angle < 269)
                .OrderByDescending(n => n.Position.Y)
                .ToList();

            // The left rails are ordered by descending Y, so dropping the last keeps the lowest
            // left rail, and every other left rail is removed.
            if (leftRails.Count > 0)
            {
                leftRails.Remove(leftRails.Last());
            }

            topRails.ForEach(n => { mainRails.Remove(n); });
            leftRails.ForEach(n => { mainRails.Remove(n); });

            // After the removals, this finds the single kept left rail. If there is none, the
            // leftmost bottom rail is used, and with neither the method returns null.
            var firstTempPositionY = mainRails.Where(n => n.Position.X < -this.m_x / 2 + 1 && ((Vector2D)n.Direction).Angle > 91 && ((Vector2D)n.Direction).Angle < 269)
                .OrderByDescending(n => n.Position.Y)
                .FirstOrDefault();

            if (firstTempPositionY == null)
            {
                firstTempPositionY = mainRails.Where(n => n.Position.Y < -this.m_y / 2 + 1 && ((Vector2D)n.Direction).Angle > 181 && ((Vector2D)n.Direction).Angle < 359)
                    .OrderBy(n => n.Position.X).FirstOrDefault();
            }

            if (firstTempPositionY == null)
            {
                return null;
            }

            var perimeter = new Perimeter();
            var columnBoundsWidth = model1.ColumnBounds.Width / 2;
            var columnBoundsHeight = model1.ColumnBounds.Height / 2;
            // A start rail was found, so mainRails has at least one item, and every modulo below
            // divides by a positive count.
            var indexOfMainRail = mainRails.IndexOf(firstTempPositionY);
            var ls_Vector = (Vector2D)mainRails[indexOfMainRail].Direction * ls;
            var beginPoint = mainRails[indexOfMainRail].Position + ls_Vector;
            // ldk, the ls minus model.kd offset, is passed to every CutPoint call together with
            // model.kd.
            var ldk = ls - model.kd;

            var indexPrevious = (indexOfMainRail - 1 + mainRails.Count) % mainRails.Count;
            var indexCurrent = indexOfMainRail % mainRails.Count;
            var indexNext = (indexOfMainRail + 1) % mainRails.Count;
            // No real rail comes before the first one, so a synthetic previous point is placed ldk
            // to its left at the height of the top edge (half the bounds height plus EdgeX.r).
            var initTempPoint_Y = new Vector2D(mainRails[indexOfMainRail].Position.X - ldk,
                columnBoundsHeight + model.EdgeX.r);
            var cutPoint = CutPoint(initTempPoint_Y, mainRails[indexCurrent], mainRails[indexNext], ldk, model.kd);
            // The first section runs vertically at the cut point's X, from the top edge height
            // down to the first cut point.
            var section = new LineSection(cutPoint.X, columnBoundsHeight + model.EdgeX.r, cutPoint.X, cutPoint.Y);
            beginPoint = cutPoint;
            perimeter.Sections.Add(section);

            // The loop covers offsets 1 to Count-2 from the start, wrapping around the list. For
            // Count = 5 and start 3 it visits indices 4, 0 and 1, leaving index 2 for the closing
            // step.
            for (var i = 1; i < mainRails.Count - 1; i++)
            {
                indexPrevious = (indexOfMainRail + i - 1 + mainRails.Count) % mainRails.Count;
                indexCurrent = (indexOfMainRail + i) % mainRails.Count;
                indexNext = (indexOfMainRail + i + 1) % mainRails.Count;

                cutPoint = CutPoint(mainRails[indexPrevious], mainRails[indexCurrent], mainRails[indexNext],
                  ldk, model.kd);
                section = new LineSection(beginPoint.X, beginPoint.Y, cutPoint.X, cutPoint.Y);
                perimeter.Sections.Add(section);
                beginPoint = cutPoint;
            }
            // The last rail is the one just before the start in cyclic order. With Count = 1, both
            // previous and current resolve to index 0 and the loop does not run.
            indexPrevious = (indexOfMainRail + (mainRails.Count - 1) - 1 + mainRails.Count) % mainRails.Count;
            indexCurrent = (indexOfMainRail + (mainRails.Count - 1)) % mainRails.Count;
            // A synthetic next point on the left edge line, at x = -(half width + EdgeY.r) and ldk
            // above the last rail, stands in for the missing following rail.
            var endTempPoint_X = new Vector2D(-(columnBoundsWidth + model.EdgeY.r), mainRails[indexCurrent].Position.Y + ldk);
            cutPoint = CutPoint(mainRails[indexPrevious], mainRails[indexCurrent], endTempPoint_X, ldk, model.kd);
            section = new LineSection(beginPoint.X, beginPoint.Y, cutPoint.X, cutPoint.Y);
            perimeter.Sections.Add(section);
            beginPoint = cutPoint;

            // The closing section is horizontal at the last cut point's height, out to the left
            // edge line.
            section = new LineSection(beginPoint.X, beginPoint.Y, -(columnBoundsWidth + model.EdgeY.r), beginPoint.Y);
            perimeter.Sections.Add(section);
            //column edge limit - angle
            var columnPointEdgeLimit = new Vector2D(-columnBoundsWidth, columnBoundsHeight);
            columnPointEdgeLimit.Translate(-model.EdgeY.r, model.EdgeX.r);
            var firstSection = perimeter.Sections.OfType<LineSection>().First();
            // If the first section starts right of the corner point (-half width - EdgeY.r, half
            // height + EdgeX.r), its start is moved onto that point. Its top end then meets the
            // corner instead of stopping short of it.
            if (firstSection.StartVector.X > columnPointEdgeLimit.X)
            {
                firstSection.StartVector = new Vector2D(columnPointEdgeLimit);
            }
            var lastSection = perimeter.Sections.OfType<LineSection>().Last();
            // If the last section ends below the corner point's height, its end is moved onto the
            // corner point, so both open ends of the perimeter meet at the same corner.
            if (lastSection.EndVector.Y < columnPointEdgeLimit.Y)
            {
                lastSection.EndVector = new Vector2D(columnPointEdgeLimit);
            }
            return perimeter;
        }

        /// <summary>
        /// Used when there is no top side. The walk starts at the highest left rail, nothing is
        /// removed, and the perimeter is closed by a vertical section back up to the top edge line.
        /// </summary>
        protected IPerimeter CreatePerimeter_ThreeSides_EdgeX(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            IGeometryModel model1 = model;
            if (model1 == null || positionAndDirection.Count == 0)
            {
                return null;
            }

            var mainRails = this.MainRailsWithoutRailsToEdge(positionAndDirection);

            // Only the highest left rail is needed; the other left rails stay in mainRails and are
            // walked like any other rail.
            var leftRails = mainRails.Where(n => n.Position.X < -this.m_x / 2 + 1 && ((Vector2D)n.Direction).Angle > 91 && ((Vector2D)n.Direction).Angle < 269)
                .OrderByDescending(n => n.Position.Y)
                .FirstOrDefault();

            if (leftRails == null)
            {
                return null;
            }

            var perimeter = new Perimeter();
            var columnBoundsWidth = model1.ColumnBounds.Width / 2;
            var columnBoundsHeight = model1.ColumnBounds.Height / 2;
            var indexOfMainRail = mainRails.IndexOf(leftRails);
            var ls_Vector = (Vector2D)mainRails[indexOfMainRail].Direction * ls;
            // beginPoint is the start rail moved ls along its direction, and its X fixes the x
            // position of the first section.
            var beginPoint = mainRails[indexOfMainRail].Position + ls_Vector;
            var ldk = ls - model.kd;

            var indexPrevious = (indexOfMainRail - 1 + mainRails.Count) % mainRails.Count;
            var indexCurrent = indexOfMainRail % mainRails.Count;
            var indexNext = (indexOfMainRail + 1) % mainRails.Count;
            // The synthetic previous point sits model.kd right of beginPoint on the top edge line,
            // and the first section drops from that line at beginPoint.X.
            var initTempPoint_Y = new Vector2D(beginPoint.X + model.kd, columnBoundsHeight + model.EdgeX.r);
            var cutPoint = CutPoint(initTempPoint_Y, mainRails[indexCurrent], mainRails[indexNext], ldk, model.kd);
            var section = new LineSection(beginPoint.X, columnBoundsHeight + model.EdgeX.r, cutPoint.X, cutPoint.Y);
            beginPoint = cutPoint;
            perimeter.Sections.Add(section);

            for (var i = 1; i < mainRails.Count - 1; i++)
            {
                indexPrevious = (indexOfMainRail + i - 1 + mainRails.Count) % mainRails.Count;
                indexCurrent = (indexOfMainRail + i) % mainRails.Count;
                indexNext = (indexOfMainRail + i + 1) % mainRails.Count;

                cutPoint = CutPoint(mainRails[indexPrevious], mainRails[indexCurrent], mainRails[indexNext],
                  ldk, model.kd);
                section = new LineSection(beginPoint.X, beginPoint.Y, cutPoint.X, cutPoint.Y);
                perimeter.Sections.Add(section);
                beginPoint = cutPoint;
            }
            indexPrevious = (indexOfMainRail + (mainRails.Count - 1) - 1 + mainRails.Count) % mainRails.Count;
            indexCurrent = (indexOfMainRail + (mainRails.Count - 1)) % mainRails.Count;
            var endTempPoint_X = new Vector2D(-(columnBoundsWidth + model.EdgeY.r), mainRails[indexCurrent].Position.Y + ldk);
            cutPoint = CutPoint(mainRails[indexPrevious], mainRails[indexCurrent], endTempPoint_X, ldk, model.kd);
            // The final cut point is levelled to the last rail's Y, so the closing vertical
            // section leaves from that rail's height.
            cutPoint.Y = mainRails[indexCurrent].Position.Y;
            section = new LineSection(beginPoint.X, beginPoint.Y, cutPoint.X, cutPoint.Y);
            perimeter.Sections.Add(section);
            beginPoint = cutPoint;

            // The closing section goes straight up at the last cut point's X to the top edge line,
            // not to the left edge as in the four-sided case.
            section = new LineSection(beginPoint.X, beginPoint.Y, beginPoint.X, columnBoundsHeight + model.EdgeX.r);
            perimeter.Sections.Add(section);
            //column edge limit - angle
            var columnPointEdgeLimit = new Vector2D(-columnBoundsWidth, columnBoundsHeight);
            columnPointEdgeLimit.Translate(-model.EdgeY.r, model.EdgeX.r);
            var firstSection = perimeter.Sections.OfType<LineSection>().First();
            if (firstSection.StartVector.X > columnPointEdgeLimit.X)
            {
                firstSection.StartVector = new Vector2D(columnPointEdgeLimit);
            }
            var lastSection = perimeter.Sections.OfType<LineSection>().Last();
            // Both ends here lie on the top edge line, so both are compared by X. An end right of
            // the corner point's X is moved onto the corner point.
            if (lastSection.EndVector.X > columnPointEdgeLimit.X)
            {
                lastSection.EndVector = new Vector2D(columnPointEdgeLimit);
            }
            return perimeter;
        }

        /// <summary>
        /// Used when there is no left side. The walk starts at a bottom-side rail, and the first
        /// section comes in horizontally from the left edge line.
        /// </summary>
        protected IPerimeter CreatePerimeter_ThreeSides_EdgeY(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            IGeometryModel model1 = model;
            if (model1 == null || positionAndDirection.Count == 0)
            {
                return null;
            }

            var mainRails = this.MainRailsWithoutRailsToEdge(positionAndDirection);

            // Despite the variable name, this uses the bottom-side test from HasBottomRails and
            // takes the highest such rail.
            var topRails = mainRails.Where(n => n.Position.Y < -this.m_y / 2 + 1 && ((Vector2D)n.Direction).Angle > 181 && ((Vector2D)n.Direction).Angle < 359)
                .OrderByDescending(n => n.Position.Y)
                .FirstOrDefault();

            if (topRails == null)
            {
                return null;
            }

            var perimeter = new Perimeter();
            var columnBoundsWidth = model1.ColumnBounds.Width / 2;
            var columnBoundsHeight = model1.ColumnBounds.Height / 2;
            var indexOfMainRail = mainRails.IndexOf(topRails);
            var ls_Vector = (Vector2D)mainRails[indexOfMainRail].Direction * ls;
            var beginPoint = mainRails[indexOfMainRail].Position + ls_Vector;
            var ldk = ls - model.kd;

            var indexPrevious = (indexOfMainRail - 1 + mainRails.Count) % mainRails.Count;
            var indexCurrent = indexOfMainRail % mainRails.Count;
            var indexNext = (indexOfMainRail + 1) % mainRails.Count;
            // The synthetic previous point sits on the left edge line, model.kd below beginPoint's
            // height.
            var initTempPoint_Y = new Vector2D(-columnBoundsWidth - model.EdgeY.r, beginPoint.Y - model.kd);
            var cutPoint = CutPoint(initTempPoint_Y, mainRails[indexCurrent], mainRails[indexNext], ldk, model.kd);
            // The first cut point is aligned to the start rail's X, so the first section runs
            // horizontally at beginPoint.Y from the left edge line to the rail's X.
            cutPoint.X = mainRails[indexCurrent].Position.X;
            var section = new LineSection(-columnBoundsWidth - model.EdgeY.r, beginPoint.Y, cutPoint.X, cutPoint.Y);
            beginPoint = cutPoint;
            perimeter.Sections.Add(section);

            for (var i = 1; i < mainRails.Count - 1; i++)
            {
                indexPrevious = (indexOfMainRail + i - 1 + mainRails.Count) % mainRails.Count;
                indexCurrent = (indexOfMainRail + i) % mainRails.Count;
                indexNext = (indexOfMainRail + i + 1) % mainRails.Count;

                cutPoint = CutPoint(mainRails[indexPrevious], mainRails[indexCurrent], mainRails[indexNext],
                  ldk, model.kd);
                section = new LineSection(beginPoint.X, beginPoint.Y, cutPoint.X, cutPoint.Y);
                perimeter.Sections.Add(section);
                beginPoint = cutPoint;
            }
            indexPrevious = (indexOfMainRail + (mainRails.Count - 1) - 1 + mainRails.Count) % mainRails.Count;
            indexCurrent = (indexOfMainRail + (mainRails.Count - 1)) % mainRails.Count;
            // The closing steps match the four-sided case: a synthetic point on the left edge
            // line, then a horizontal section out to that line.
            var endTempPoint_X = new Vector2D(-(columnBoundsWidth + model.EdgeY.r), mainRails[indexCurrent].Position.Y + ldk);
            cutPoint = CutPoint(mainRails[indexPrevious], mainRails[indexCurrent], endTempPoint_X, ldk, model.kd);
            section = new LineSection(beginPoint.X, beginPoint.Y, cutPoint.X, cutPoint.Y);
            perimeter.Sections.Add(section);
            beginPoint = cutPoint;

            section = new LineSection(beginPoint.X, beginPoint.Y, -columnBoundsWidth - model.EdgeY.r, beginPoint.Y);
            perimeter.Sections.Add(section);
            //column edge limit - angle
            var columnPointEdgeLimit = new Vector2D(-columnBoundsWidth, columnBoundsHeight);
            columnPointEdgeLimit.Translate(-model.EdgeY.r, model.EdgeX.r);
            var firstSection = perimeter.Sections.OfType<LineSection>().First();
            // Both ends lie on the left edge line, so both are compared by Y. An end below the
            // corner point's height is moved onto the corner point.
            if (firstSection.StartVector.Y < columnPointEdgeLimit.Y)
            {
                firstSection.StartVector = new Vector2D(columnPointEdgeLimit);
            }
            var lastSection = perimeter.Sections.OfType<LineSection>().Last();
            if (lastSection.EndVector.Y < columnPointEdgeLimit.Y)
            {
                lastSection.EndVector = new Vector2D(columnPointEdgeLimit);
            }
            return perimeter;
        }

        /// <summary>
        /// Reflects x to -x so a top-right corner can be built by the top-left code. Edge angles
        /// are negated for the call and negated back afterwards. The caller's rails are reflected
        /// in place and reflected again to restore them, because a reflection is its own inverse.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopRight(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            var transform = new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            foreach (var item in positionAndDirection)
            {
                transform.TransformVector2D(item.Position);
                transform.TransformVector2D((Vector2D)item.Direction);
            }

            (positionAndDirection as List<IPositionAndDirection>).Sort();

            var perimeter = this.CreatePerimeter_CornerTopLeft(model, ls, positionAndDirection);

            // The rails and edge angles are restored before the null check, so the caller's input
            // is back in its own frame even when no perimeter is built.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            foreach (var item in positionAndDirection)
            {
                transform.TransformVector2D(item.Position);
                transform.TransformVector2D((Vector2D)item.Direction);
            }

            (positionAndDirection as List<IPositionAndDirection>).Sort();

            if (perimeter == null)
            {
                return null;
            }

            // The built sections are mapped back with the same reflection. DirectionVector is
            // transformed too, so it still matches each line's end points.
            foreach (var item in perimeter.Sections)
            {
                if (item is ILineSection)
                {
                    var rightSectionAngle = item as ILineSection;
                    transform.TransformVector2D((Vector2D)rightSectionAngle.DirectionVector);
                    transform.TransformVector2D(rightSectionAngle.StartVector);
                    transform.TransformVector2D(rightSectionAngle.EndVector);
                }
                else if (item is IArcSection)
                {
                    var arcSection = item as IArcSection;
                    transform.TransformVector2D(arcSection.CenterVector);
                    transform.TransformVector2D(arcSection.StartVector);
                    transform.TransformVector2D(arcSection.EndVector);
                    // A reflection reverses turning direction, so an arc's start and end are
                    // swapped to keep it running the same way along the perimeter.
                    var startPosition_X = arcSection.StartVector.X;
                    var startPosition_Y = arcSection.StartVector.Y;
                    arcSection.StartVector.X = arcSection.EndVector.X;
                    arcSection.StartVector.Y = arcSection.EndVector.Y;
                    arcSection.EndVector.X = startPosition_X;
                    arcSection.EndVector.Y = startPosition_Y;
                }
            }

            return perimeter;
        }

        /// <summary>
        /// Reflects y to -y so a bottom-left corner reuses the top-left builder. Edge-angle
        /// negation, in-place restore of rails and the List precondition are the same as in the
        /// top-right case.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomLeft(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            var transform = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            foreach (var item in positionAndDirection)
            {
                transform.TransformVector2D(item.Position);
                transform.TransformVector2D((Vector2D)item.Direction);
            }

            (positionAndDirection as List<IPositionAndDirection>).Sort();

            var perimeter = this.CreatePerimeter_CornerTopLeft(model, ls, positionAndDirection);

            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            foreach (var item in positionAndDirection)
            {
                transform.TransformVector2D(item.Position);
                transform.TransformVector2D((Vector2D)item.Direction);
            }

            (positionAndDirection as List<IPositionAndDirection>).Sort();

            if (perimeter == null)
            {
                return null;
            }

            // Sections are mapped back with the same reflection, and arcs again have start and end
            // swapped because a reflection reverses arc direction.
            foreach (var item in perimeter.Sections)
            {
                if (item is ILineSection)
                {
                    var rightSectionAngle = item as ILineSection;
                    transform.TransformVector2D((Vector2D)rightSectionAngle.DirectionVector);
                    transform.TransformVector2D(rightSectionAngle.StartVector);
                    transform.TransformVector2D(rightSectionAngle.EndVector);
                }
                else if (item is IArcSection)
                {
                    var arcSection = item as IArcSection;
                    transform.TransformVector2D(arcSection.CenterVector);
                    transform.TransformVector2D(arcSection.StartVector);
                    transform.TransformVector2D(arcSection.EndVector);
                    var startPosition_X = arcSection.StartVector.X;
                    var startPosition_Y = arcSection.StartVector.Y;
                    arcSection.StartVector.X = arcSection.EndVector.X;
                    arcSection.StartVector.Y = arcSection.EndVector.Y;
                    arcSection.EndVector.X = startPosition_X;
                    arcSection.EndVector.Y = startPosition_Y;
                }
            }

            return perimeter;
        }

        /// <summary>
        /// Maps (x, y) to (-x, -y), a half turn. It is also its own inverse, so applying it twice
        /// restores the rails. Unlike the two reflections, the edge angles are left as they are.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomRight(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            var transform = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var item in positionAndDirection)
            {
                transform.TransformVector2D(item.Position);
                transform.TransformVector2D((Vector2D)item.Direction);
            }

            (positionAndDirection as List<IPositionAndDirection>).Sort();

            var perimeter = this.CreatePerimeter_CornerTopLeft(model, ls, positionAndDirection);

            foreach (var item in positionAndDirection)
            {
                transform.TransformVector2D(item.Position);
                transform.TransformVector2D((Vector2D)item.Direction);
            }

            (positionAndDirection as List<IPositionAndDirection>).Sort();

            if (perimeter == null)
            {
                return null;
            }

            // A half turn keeps the turning direction, so arc centres and end points are
            // transformed but start and end are not swapped.
            foreach (var item in perimeter.Sections)
            {
                if (item is ILineSection)
                {
                    var rightSectionAngle = item as ILineSection;
                    transform.TransformVector2D((Vector2D)rightSectionAngle.DirectionVector);
                    transform.TransformVector2D(rightSectionAngle.StartVector);
                    transform.TransformVector2D(rightSectionAngle.EndVector);
                }
                else if (item is IArcSection)
                {
                    var arcSection = item as IArcSection;
                    transform.TransformVector2D(arcSection.CenterVector);
                    transform.TransformVector2D(arcSection.StartVector);
                    transform.TransformVector2D(arcSection.EndVector);
                }
            }

            return perimeter;
        }
    }
}
