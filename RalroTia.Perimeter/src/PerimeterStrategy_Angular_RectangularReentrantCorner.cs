/*
 * Builds an open offset path of line and arc sections around a rectangular column at a reentrant
 * corner, following the main rails that surround it. CreatePerimeter turns the directions of the
 * two edges into a start side and an end side, and stores the model in a field that the later
 * builders read. The arrangement flag then picks the construction. Case12 starts at the rail
 * chosen by GetFirstRail, walks the rails cyclically, joins neighbouring rails through CutPoint,
 * and closes on the lines at the edge distances. The old arrangement compares the edge distances
 * with a rounded threshold m_sr0 and may route to Case34, which adds fixed straight and arc pieces
 * near the corner; Case34 is built directly only for the top-left layout, and the other three
 * layouts mirror the rails, build top-left and mirror the result back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

using SellaVia.Math;
using FentaVan.Extensions;
using RalroTia.Contracts;


namespace RalroTia.Perimeter
{
    internal class PerimeterStrategy_Angular_RectangularReentrantCorner : PerimeterStrategy_Angular_Rectangular_Base
    {
        /// <summary>
        /// Set by CreatePerimeter and read by CreatePerimeterWithLocation, the old-arrangement
        /// selector and Case34_TopLeft (for kd), so CreatePerimeter has to run before those
        /// builders. Because it is per-instance state, one instance cannot serve two models at the
        /// same time.
        /// </summary>
        protected IGeometryModel m_model;
        /// <summary>
        /// Written only in CreatePerimeterWithLocation_OldArrangement and read by the Case34
        /// geometry. In the call flow of this class, Case34 is reached only through that method, so
        /// the value is set before it is read.
        /// </summary>
        protected double m_sr0;
        
        public PerimeterStrategy_Angular_RectangularReentrantCorner() : base() { }

        /// <summary>
        /// Returns null for any model that is not a column rectangle at a reentrant corner, or
        /// whose edges are missing or have a direction pair not listed below. Each accepted pair
        /// maps to a start side and an end side. For example, EdgeX Positive with EdgeY Negative
        /// starts at TopLeft, where the path begins on the line y = b + EdgeX.r above the column,
        /// and ends at LeftTop, with a closing line at x = -(a + EdgeY.r).
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            IColumnRectangleModel rectangle = model as IColumnRectangleModel;
            if (rectangle is null || rectangle.EdgeType != EColumnLocation.ReentrantCorner)
                return null;

            // Stored before branching because the builders below read m_model rather than their
            // model argument.
            m_model = model;
            //Left Top
            if (rectangle.EdgeX != null && rectangle.EdgeY != null 
                && rectangle.EdgeX.Direction == EMathDirection.Positive&& rectangle.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePerimeterWithLocation(rectangle, ls, positionAndDirection, EPerimeterLocation.TopLeft, EPerimeterLocation.LeftTop);
            }
            //Right Top
            else if (rectangle.EdgeX != null && rectangle.EdgeY != null
                && rectangle.EdgeX.Direction == EMathDirection.Positive && rectangle.EdgeY.Direction == EMathDirection.Positive)
            {
                // Both edges Positive: the path starts on the right edge line x = a + EdgeY.r and
                // ends with a vertical up to the top edge line.
                return CreatePerimeterWithLocation(rectangle, ls, positionAndDirection, EPerimeterLocation.RightTop, EPerimeterLocation.TopRight);
            }
            //Left Bottom
            else if (rectangle.EdgeY != null && rectangle.EdgeX != null
                && rectangle.EdgeX.Direction == EMathDirection.Negative && rectangle.EdgeY.Direction == EMathDirection.Negative)
            {
                // Both Negative: the path starts on the left edge line and ends on the bottom edge
                // line y = -(b + EdgeX.r).
                return CreatePerimeterWithLocation(rectangle, ls, positionAndDirection, EPerimeterLocation.LeftBottom, EPerimeterLocation.BottomLeft);
            }
            //Right Bottom
            else if (rectangle.EdgeY != null && rectangle.EdgeX != null
                 && rectangle.EdgeX.Direction == EMathDirection.Negative && rectangle.EdgeY.Direction == EMathDirection.Positive)
            {
               // EdgeX Negative with EdgeY Positive: the path starts on the bottom edge line and
               // ends on the right edge line.
               return CreatePerimeterWithLocation(rectangle, ls, positionAndDirection, EPerimeterLocation.BottomRight, EPerimeterLocation.RightBottom);
            }
            else
                return null;
        }

        /// <summary>
        /// In the new arrangement the result always comes from Case12. Only the old arrangement
        /// classifies the edge distances first. If m_model is null the flag is not read and Case12
        /// runs.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, 
            EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            if (m_model != null && m_model.ArrangementAdditionalProperties.UseOldArrangement)
                return CreatePerimeterWithLocation_OldArrangement(model, ls, positionAndDirection, startLocation, endLocation);

            return CreatePerimeterWithLocation_Case12(model, ls, positionAndDirection, startLocation, endLocation);
        }

        protected IPerimeter CreatePerimeterWithLocation_OldArrangement(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection,
            EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            // The threshold is sr0_Factor * dm passed through MathPlus.RoundDownCommonFactor with
            // 10. The tests below compare each edge's r against it, and Case34_TopLeft reuses it
            // for its arc centres.
            m_sr0 = SellaVia.Math.MathPlus.RoundDownCommonFactor(m_model.sr0_Factor*m_model.dm, 10);
            IColumnRectangleModel rectangle = model as IColumnRectangleModel;
            // Both edges at least m_sr0 goes to the plain rail-following path. The 0.00001
            // tolerance lets values that equal m_sr0 up to rounding pass.
            if (m_model.EdgeX.r >= m_sr0 - 0.00001 && m_model.EdgeY.r >= m_sr0 - 0.00001)
            {
                return CreatePerimeterWithLocation_Case12(model, ls, positionAndDirection, startLocation, endLocation);

            }
            else if (
                (rectangle.EdgeX.r <= rectangle.EdgeY.r && m_sr0 > m_model.EdgeX.r
                        && m_model.EdgeX.r >= 75 - rectangle.y + 0.75 * rectangle.dm - 0.00001) ||
                (rectangle.EdgeY.r <= rectangle.EdgeX.r && m_sr0 > m_model.EdgeY.r
                        && m_model.EdgeY.r >= 75 - rectangle.x + 0.75 * rectangle.dm - 0.00001))
            {
                // Reached when the smaller edge distance is below m_sr0 but not below 75 -
                // perpendicular size + 0.75 * dm, where EdgeX.r is compared with y and EdgeY.r
                // with x. For y = 40 and dm = 20 the bound is 75 - 40 + 15 = 50, so EdgeX.r must
                // be at least 50. For y = 300 it is -210, so any non-negative EdgeX.r qualifies.
                return CreatePerimeterWithLocation_Case12(model, ls, positionAndDirection, startLocation, endLocation);
            }
            else if (
                (rectangle.EdgeY.r <= rectangle.EdgeX.r &&
                75 - rectangle.x + 0.75 * rectangle.dm > m_model.EdgeY.r
                        && m_model.EdgeY.r >= 0.75 * rectangle.dm - rectangle.x - m_sr0 - 0.00001) ||
                (rectangle.EdgeX.r <= rectangle.EdgeY.r &&
                75 - rectangle.y + 0.75 * rectangle.dm > m_model.EdgeX.r
                        && m_model.EdgeX.r >= 0.75 * rectangle.dm - rectangle.y - m_sr0 - 0.00001))
            {
                // The smaller distance is under the previous bound but at least 0.75 * dm - size -
                // m_sr0. Case34_TopLeft rechecks this same lower bound to decide whether its extra
                // straight-and-arc block is drawn.
                return CreatePerimeterWithLocation_Case34(model, ls, positionAndDirection, startLocation, endLocation);
            }
            else if (
                (rectangle.EdgeY.r <= rectangle.EdgeX.r
                        && rectangle.EdgeY.r < 0.75 * rectangle.dm - rectangle.x - m_sr0) ||
                (rectangle.EdgeX.r <= rectangle.EdgeY.r
                        && rectangle.EdgeX.r < 0.75 * rectangle.dm - rectangle.y - m_sr0))
            {
                // Below the lower bound the builder is also Case34, so the split between this
                // branch and the previous one matters only inside that builder.
                return CreatePerimeterWithLocation_Case34(model, ls, positionAndDirection, startLocation, endLocation);
            }
            else
                return null;
        }

        /// <summary>
        /// Picks the rail where the walk starts. It keeps rails lying beyond the relevant side
        /// (with a one-unit tolerance) whose direction angle is inside a band, then orders them by
        /// a coordinate rounded to three decimals. Among rounded ties, the stable LINQ sort keeps
        /// list order, so FirstOrDefault returns the earliest. No match gives null, which makes
        /// Case12 return null.
        /// </summary>
        private IPositionAndDirection GetFirstRail(IGeometryModel model, List<IPositionAndDirection> mainRails, EPerimeterLocation startLocation)
        {
            // The old arrangement uses its own table, which covers eight locations and uses
            // slightly different tolerances.
            if (model.ArrangementAdditionalProperties.UseOldArrangement)
                return GetFirstRail_OldArrangement(model, mainRails, startLocation);

            IPositionAndDirection first = null;
            IColumnRectangleModel rectangle = model as IColumnRectangleModel;
            switch (startLocation)
            {
                case EPerimeterLocation.RightTop:
                    // RightTop: rails on or above the top side whose angle lies strictly between 1
                    // and 179; the one with the largest X is taken.
                    first = mainRails.Where(n => n.Position.Y > rectangle.y / 2 - 1
                                            && n.Position.X > -rectangle.x / 2 - 1 && n.Direction.Angle > 1 && n.Direction.Angle < 179).OrderByDescending(n => Math.Round(n.Position.X, 3)).FirstOrDefault();
                    break;
                case EPerimeterLocation.LeftBottom:
                    // LeftBottom: rails on or below the bottom side whose angle lies strictly
                    // between 181 and 359; the one with the smallest X is taken.
                    first = mainRails.Where(n => n.Position.Y < -rectangle.y / 2 + 1
                                            && n.Position.X < rectangle.x / 2 + 1 && n.Direction.Angle > 181 && n.Direction.Angle < 359).OrderBy(n => Math.Round(n.Position.X, 3)).FirstOrDefault();

                    break;
                case EPerimeterLocation.TopLeft:
                    // TopLeft: rails on or left of the left side whose angle lies strictly between
                    // 91 and 269; the one with the largest Y is taken.
                    first = mainRails.Where(n => n.Position.X < -rectangle.x / 2 + 1
                                            && n.Position.Y > -rectangle.y / 2 - 1 && n.Direction.Angle > 91 && n.Direction.Angle < 269).OrderByDescending(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();

                    break;
                case EPerimeterLocation.BottomRight:
                    // BottomRight: rails on or right of the right side. The angle band wraps
                    // through zero, hence two alternatives: above 271 up to 360, or from 0 below
                    // 89. The one with the smallest Y is taken.
                    first = mainRails.Where(n =>
                                            (n.Position.X > rectangle.x / 2 - 1
                                            && n.Position.Y < rectangle.y / 2 + 1 && n.Direction.Angle > 271 && n.Direction.Angle <= 360)
                                            || (n.Position.X > rectangle.x / 2 - 1
                                            && n.Position.Y < rectangle.y / 2 + 1 && n.Direction.Angle >= 0 && n.Direction.Angle < 89)).OrderBy(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();

                    break;
                default:
                    // Only the four start locations that CreatePerimeter produces are handled; any
                    // other value throws.
                    throw new NotImplementedException();
            }

            return first;
        }

        /// <summary>
        /// Uses the same selection pattern for eight locations. Some tolerances differ from the new
        /// table; for RightTop, X must exceed -x/2 + 1 instead of -x/2 - 1. A location not listed
        /// falls through and returns null instead of throwing.
        /// </summary>
        private IPositionAndDirection GetFirstRail_OldArrangement(IGeometryModel model, List<IPositionAndDirection> mainRails, EPerimeterLocation startLocation)
        {
            IPositionAndDirection first = null;
            IColumnRectangleModel rectangle = model as IColumnRectangleModel;
            switch (startLocation)
            {
                case EPerimeterLocation.LeftTop:
                    // LeftTop: rails on or above the top side with X below x/2 - 1 and an
                    // upward-band angle; the one with the smallest X is taken.
                    first = mainRails.Where(n => n.Position.Y > rectangle.y / 2 - 1
                                            && n.Position.X < rectangle.x / 2 - 1 && n.Direction.Angle > 1 && n.Direction.Angle < 179).OrderBy(n => Math.Round(n.Position.X, 3)).FirstOrDefault();
                    break;
                case EPerimeterLocation.RightTop:
                    first = mainRails.Where(n => n.Position.Y > rectangle.y / 2 - 1
                                            && n.Position.X > -rectangle.x / 2 + 1 && n.Direction.Angle > 1 && n.Direction.Angle < 179).OrderByDescending(n => Math.Round(n.Position.X, 3)).FirstOrDefault();
                    break;
                case EPerimeterLocation.LeftBottom:
                    first = mainRails.Where(n => n.Position.Y < -rectangle.y / 2 + 1
                                            && n.Position.X < rectangle.x / 2 - 1 && n.Direction.Angle > 181 && n.Direction.Angle < 359).OrderBy(n => Math.Round(n.Position.X, 3)).FirstOrDefault();
                    break;
                case EPerimeterLocation.RightBottom:
                    first = mainRails.Where(n => n.Position.Y < -rectangle.y / 2 + 1
                                            && n.Position.X > -rectangle.x / 2 + 1 && n.Direction.Angle > 181 && n.Direction.Angle < 359).OrderByDescending(n => Math.Round(n.Position.X, 3)).FirstOrDefault();
                    break;
                case EPerimeterLocation.TopLeft:
                    first = mainRails.Where(n => n.Position.X < -rectangle.x / 2 + 1
                                            && n.Position.Y > -rectangle.y / 2 + 1 && n.Direction.Angle > 91 && n.Direction.Angle < 269).OrderByDescending(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();
                    break;

                case EPerimeterLocation.BottomLeft:
                    // BottomLeft: rails left of the left side and below y/2 - 1; the one with the
                    // smallest Y is taken.
                    first = mainRails.Where(n => n.Position.X < -rectangle.x / 2 + 1
                                            && n.Position.Y < rectangle.y / 2 - 1 && n.Direction.Angle > 91 && n.Direction.Angle < 269).OrderBy(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();

                    break;

                case EPerimeterLocation.TopRight:
                    // TopRight: rails right of the right side with a wrapping angle band, as in
                    // BottomRight; the one with the largest Y is taken.
                    first = mainRails.Where(n =>
                                            (n.Position.X > rectangle.x / 2 - 1
                                            && n.Position.Y > -rectangle.y / 2 + 1 && n.Direction.Angle > 271 && n.Direction.Angle <= 360)
                                            || (n.Position.X > rectangle.x / 2 - 1
                                            && n.Position.Y > -rectangle.y / 2 + 1 && n.Direction.Angle >= 0 && n.Direction.Angle < 89)).OrderByDescending(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();

                    break;
                case EPerimeterLocation.BottomRight:
                    first = mainRails.Where(n =>
                                            (n.Position.X > rectangle.x / 2 - 1
                                            && n.Position.Y < rectangle.y / 2 - 1 && n.Direction.Angle > 271 && n.Direction.Angle <= 360)
                                            || (n.Position.X > rectangle.x / 2 - 1
                                            && n.Position.Y < rectangle.y / 2 - 1 && n.Direction.Angle >= 0 && n.Direction.Angle < 89)).OrderBy(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();

                    break;
            }

            return first;
        }

        /// <summary>
        /// Produces one section per main rail plus an opening piece and a closing piece on the edge
        /// lines. Returns null for a non-rectangle, an empty input list or a missing start rail.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation_Case12(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection,
            EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            IColumnRectangleModel rectangle = model as IColumnRectangleModel;
            if (rectangle is null || positionAndDirection.Count == 0) return null;

            // List order is the walking order, and indexes wrap modulo Count so the walk can begin
            // mid-list. With Count = 5 and subIndex = 3, the opening section runs along rail 3,
            // the loop handles rails 4, 0 and 1, and the closing block handles rail 2.
            var rails = positionAndDirection.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail).ToList();
            var first = GetFirstRail(model, rails, startLocation);
            if (first is null) return null;

            Perimeter perimeter = new Perimeter();
            // a and b are the half sizes; the edge lines lie at ±(a + EdgeY.r) and ±(b + EdgeX.r).
            double a = rectangle.x / 2;
            double b = rectangle.y / 2;
            // Sizes that differ by less than 0.0001 count as equal, so no trimming follows for
            // them.
            bool isCutX = Math.Abs(rectangle.x - rectangle.x1) >= 0.0001;
            bool isCutY = Math.Abs(rectangle.y - rectangle.y1) >= 0.0001;

            //subindex index
            int subIndex = rails.IndexOf(first);
            // The start rail's position moved ls along its direction. Only one of its coordinates
            // is used for the opening section.
            var subV = (Vector2D)rails[subIndex].Direction* ls; 
            var subStart = rails[subIndex].Position + subV;
            // This offset is passed to every CutPoint call; ls = 50 and kd = 10 give 40.
            var a_ls = ls - model.kd;
            var i = (subIndex - 1 + rails.Count) % rails.Count;
            var j = subIndex % rails.Count;
            var k = (subIndex + 1) % rails.Count;
            LineSection section = null;
            switch (startLocation)
            {
                case EPerimeterLocation.LeftTop:
                case EPerimeterLocation.TopLeft:
                    // The helper point sits on the top edge line, kd to the right of subStart.X,
                    // and is passed in the previous-rail slot so that CutPoint can end the segment
                    // along the start rail. The section itself begins at subStart.X on that line.
                    Vector2D vkd1 = new Vector2D(subStart.X + model.kd, b + rectangle.EdgeX.r);
                    var cutPoint = CutPoint(vkd1, rails[j], rails[k], a_ls, model.kd);
                    section = new LineSection(subStart.X, b + rectangle.EdgeX.r, cutPoint.X, cutPoint.Y);
                    // subStart moves to each new end point, so consecutive sections share
                    // endpoints and the path stays connected.
                    subStart = cutPoint;
                    break;
                case EPerimeterLocation.RightTop:
                case EPerimeterLocation.TopRight:
                    // Mirror of the top case on the right edge line, with the helper point kd
                    // below subStart.Y.
                    Vector2D vkd2 = new Vector2D(a + rectangle.EdgeY.r, subStart.Y - model.kd);
                    cutPoint = CutPoint(vkd2, rails[j], rails[k], a_ls, model.kd);
                    section = new LineSection(a + rectangle.EdgeY.r, subStart.Y, cutPoint.X, cutPoint.Y);
                    subStart = cutPoint;
                    break;
                case EPerimeterLocation.BottomRight:
                case EPerimeterLocation.RightBottom:
                    // Bottom edge line, with the helper point kd to the left.
                    Vector2D vkd3 = new Vector2D(subStart.X - model.kd, -(b + rectangle.EdgeX.r));
                    cutPoint = CutPoint(vkd3, rails[j], rails[k], a_ls, model.kd);
                    section = new LineSection(subStart.X, -(b + rectangle.EdgeX.r), cutPoint.X, cutPoint.Y);
                    subStart = cutPoint;
                    break;
                case EPerimeterLocation.LeftBottom:
                case EPerimeterLocation.BottomLeft:
                    // Left edge line, with the helper point kd above.
                    Vector2D vkd4 = new Vector2D(-(a + rectangle.EdgeY.r), subStart.Y + model.kd);
                    cutPoint = CutPoint(vkd4, rails[j], rails[k], a_ls, model.kd);
                    section = new LineSection(-(a + rectangle.EdgeY.r), subStart.Y, cutPoint.X, cutPoint.Y);
                    subStart = cutPoint;
                    break;
            }

            perimeter.Sections.Add(section);

            // CutPoint(previous, current, next) gives the end of the segment along the current
            // rail. The last rail is handled after the loop because an edge-line point replaces
            // its next neighbour. With fewer than three rails the loop body does not run.
            for (int n = 1; n < rails.Count - 1; ++n)
            {
                i = (subIndex + n - 1 + rails.Count) % rails.Count;
                j = (subIndex + n) % rails.Count;
                k = (subIndex + n+ 1) % rails.Count;
                var cuttingPoint2 = CutPoint(rails[i], rails[j], rails[k], a_ls, model.kd);
                section = new LineSection(subStart.X, subStart.Y, cuttingPoint2.X, cuttingPoint2.Y);
                perimeter.Sections.Add(section);
                subStart = cuttingPoint2;
            }

            //subStart
            i = (subIndex + (rails.Count - 1) - 1 + rails.Count) % rails.Count;
            // j is the final rail of the walk, the one just before the start rail in cyclic order,
            // and i is its predecessor.
            j = (subIndex + (rails.Count - 1)) % rails.Count;
            switch (endLocation)
            {
                case EPerimeterLocation.RightTop:
                case EPerimeterLocation.TopRight:
                    // A point a_ls beyond rails[j] on the top edge line fills the next-rail slot.
                    // After the last rail segment, a vertical section runs from cp up to y = b +
                    // EdgeX.r so that the path ends on the edge line.
                    Vector2D newRail = new Vector2D(rails[j].Position.X + a_ls, b + rectangle.EdgeX.r);
                    var cp = CutPoint(rails[i], rails[j], newRail, a_ls, model.kd);
                    section = new LineSection(subStart.X, subStart.Y, cp.X, cp.Y);
                    perimeter.Sections.Add(section);
                    subStart = cp;
                    section = new LineSection(subStart.X, subStart.Y, subStart.X, b + rectangle.EdgeX.r);
                    break;
                case EPerimeterLocation.LeftBottom:
                case EPerimeterLocation.BottomLeft:
                    // Same closing pattern on the bottom edge line, offset a_ls to the left.
                    newRail = new Vector2D(rails[j].Position.X - a_ls, -(b + rectangle.EdgeX.r));
                    cp = CutPoint(rails[i], rails[j], newRail, a_ls, model.kd);
                    section = new LineSection(subStart.X, subStart.Y, cp.X, cp.Y);
                    perimeter.Sections.Add(section);
                    subStart = cp;
                    section = new LineSection(subStart.X, subStart.Y, subStart.X, -(b + rectangle.EdgeX.r));
                    break;
                case EPerimeterLocation.BottomRight:
                case EPerimeterLocation.RightBottom:
                    // Closes horizontally onto the right edge line.
                    newRail = new Vector2D(a + rectangle.EdgeY.r, rails[j].Position.Y - a_ls);
                    cp = CutPoint(rails[i], rails[j], newRail, a_ls, model.kd);
                    section = new LineSection(subStart.X, subStart.Y, cp.X, cp.Y);
                    perimeter.Sections.Add(section);
                    subStart = cp;
                    section = new LineSection(subStart.X, subStart.Y, a + rectangle.EdgeY.r, subStart.Y);
                    break;
                case EPerimeterLocation.LeftTop:
                case EPerimeterLocation.TopLeft:
                    // Closes horizontally onto the left edge line.
                    newRail = new Vector2D( -(a + rectangle.EdgeY.r), rails[j].Position.Y + a_ls);
                    cp = CutPoint(rails[i], rails[j], newRail, a_ls, model.kd);
                    section = new LineSection(subStart.X, subStart.Y, cp.X, cp.Y);
                    perimeter.Sections.Add(section);
                    subStart = cp;
                    section = new LineSection(subStart.X, subStart.Y, -(a + rectangle.EdgeY.r), subStart.Y);
                    break;
            }

            // Adds the closing section that the switch prepared; the switch added the last rail
            // segment itself.
            perimeter.Sections.Add(section);

            // X is trimmed first, so the Y trim works on the already X-trimmed perimeter.
            if (isCutX)
            {
                perimeter = TrimBladeColumnX(rectangle, ls, perimeter);
            }

            if (isCutY)
            {
                perimeter = TrimBladeColumnY(rectangle, ls, perimeter);
            }
            return perimeter;
        }

        /// <summary>
        /// Uses the same direction test as CreatePerimeter. Only the top-left layout is built
        /// directly; the other three mirror into it.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation_Case34(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection,
            EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            IColumnRectangleModel rectangle = model as IColumnRectangleModel;
            if (rectangle.EdgeX != null && rectangle.EdgeY != null
                && rectangle.EdgeX.Direction == EMathDirection.Positive && rectangle.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePerimeterWithLocation_Case34_TopLeft(rectangle, ls, positionAndDirection,  EPerimeterLocation.TopLeft, EPerimeterLocation.LeftTop);
            }
            //Right Top
            else if (rectangle.EdgeX != null && rectangle.EdgeY != null
                && rectangle.EdgeX.Direction == EMathDirection.Positive && rectangle.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeterWithLocation_Case34_TopRight(rectangle, ls, positionAndDirection, EPerimeterLocation.RightTop, EPerimeterLocation.TopRight);
            }
            //Left Bottom
            else if (rectangle.EdgeY != null && rectangle.EdgeX != null
                && rectangle.EdgeX.Direction == EMathDirection.Negative && rectangle.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePerimeterWithLocation_Case34_BottomLeft(rectangle, ls, positionAndDirection, EPerimeterLocation.LeftBottom, EPerimeterLocation.BottomLeft);
             }
            //Right Bottom
            else if (rectangle.EdgeY != null && rectangle.EdgeX != null
                 && rectangle.EdgeX.Direction == EMathDirection.Negative && rectangle.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeterWithLocation_Case34_BottomRight(rectangle, ls, positionAndDirection, EPerimeterLocation.BottomRight, EPerimeterLocation.RightBottom);
            }
            else
                return null;

        }

        /// <summary>
        /// Adds fixed corner pieces to the rail walk: a vertical line, arcs of radius p_v, and
        /// dm-long slanted lines. Which pieces appear depends on which edge distance is smaller.
        /// Only main rails with SubCategory 0 take part.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation_Case34_TopLeft(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection,
            EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            IColumnRectangleModel rectangle = model as IColumnRectangleModel;
            var rails = positionAndDirection.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail && n.SubCategory == 0).ToList();

            var a = rectangle.x / 2;
            var b = rectangle.y / 2;
            // a_ls uses m_model.kd while a_V_ls uses model.kd; in the calls shown both name the
            // same model. Since p_v = ls - a_ls, a_ls + p_v equals ls. For ls = 50 and kd = 10:
            // a_ls = 40 and p_v = 10.
            var a_ls = ls - m_model.kd;
            bool isCutX = Math.Abs(rectangle.x - rectangle.x1) >= 0.0001;
            bool isCutY = Math.Abs(rectangle.y - rectangle.y1) >= 0.0001;

            if (rectangle.EdgeX.r <= rectangle.EdgeY.r)
            {
                IPositionAndDirection subIndex = null;
                // Start rail: on or below the bottom side, X within ±(x - 1), angle strictly
                // between 181 and 359; the one with the smallest X is taken.
                subIndex = rails.Where(n => n.Position.Y < -rectangle.y / 2 + 1
                                            && n.Position.X < rectangle.x - 1 && n.Position.X > -rectangle.x + 1 && n.Direction.Angle > 181 && n.Direction.Angle < 359).OrderBy(n => Math.Round(n.Position.X, 3)).FirstOrDefault();
                if (subIndex is null) return null;

                Perimeter perimeter = new Perimeter();
                int subIndex_atList = rails.IndexOf(subIndex);
                var subV = (Vector2D)rails[subIndex_atList].Direction * ls;
                var subStart = rails[subIndex_atList].Position + subV;
                var a_V_ls = ls - model.kd;
                var i = (subIndex_atList - 1 + rails.Count) % rails.Count;
                var j = subIndex_atList % rails.Count;
                var k = (subIndex_atList + 1) % rails.Count;
                LineSection section = null;
                double p_v = ls - a_ls;
                Vector2D secondCenter = null;
                Vector2D startV = null;
                ArcSection arcSection = null;
                Vector2D vecTemp = null;
                Vector2D endV = null;
               
                // Drawn only when EdgeX.r reaches 0.75 * dm - y - m_sr0. It is a vertical at x =
                // -a - ls from the top edge line down to y = -(b + m_sr0).
                if (rectangle.EdgeX.r >= 0.75 * rectangle.dm - rectangle.y -m_sr0)
                {
                    section = new LineSection(- rectangle.x / 2 - ls, b + rectangle.EdgeX.r, -rectangle.x / 2 - ls, -b-m_sr0);
                    perimeter.Sections.Add(section);
                    // The arc starts at centre + (-p_v, 0), which has x = -(a + a_ls + p_v) = -(a
                    // + ls) and y = -(b + m_sr0), exactly where the vertical ends, so the two
                    // pieces join.
                    secondCenter = new Vector2D(-(a + a_ls), -(b+m_sr0));
                    startV = new Vector2D(-(p_v), 0);
                    endV = new Vector2D(-p_v, 0);
                    endV.Rotate(45);
                    arcSection = new ArcSection(secondCenter, secondCenter + startV, secondCenter + endV, p_v);
                    perimeter.Sections.Add(arcSection);
                    // A line of length dm leaves the arc end in the direction of (dm, 0) rotated
                    // by -45.
                    vecTemp = new Vector2D(model.dm, 0);
                    vecTemp.Rotate(-45);
                    endV = arcSection.EndVector + vecTemp;
                    section = new LineSection(arcSection.EndVector.X, arcSection.EndVector.Y, endV.X, endV.Y);
                    perimeter.Sections.Add(section);
                }

                // Its end, centre + (0, -p_v), lies at y = -(b + ls) and x = -(a + m_sr0). With b
                // = 150, ls = 50 and kd = 10, the centre y is -190 and the end y is -200. That x
                // is where the first rail section starts below.
                secondCenter = new Vector2D(-(a + m_sr0), -(b + a_ls));
                endV = new Vector2D(-p_v, 0);
                endV.Rotate(45);
                arcSection = new ArcSection(secondCenter, secondCenter + endV, secondCenter + new Vector2D(0, -p_v), p_v);
                vecTemp = new Vector2D(model.dm, 0);
                vecTemp.Rotate(-45);
                // The dm-long lead-in is built backwards from the arc start so that it ends where
                // the arc begins. It is added before the arc to keep the path order.
                startV = arcSection.StartVector - vecTemp;
                section = new LineSection(startV.X, startV.Y, arcSection.StartVector.X, arcSection.StartVector.Y);
                perimeter.Sections.Add(section);
                perimeter.Sections.Add(arcSection);

                // As in Case12, a helper point kd above subStart.Y, here on x = -a - m_sr0, fills
                // the previous-rail slot.
                Vector2D vkd1 = new Vector2D(-a - m_sr0, subStart.Y + model.kd);
                var cutPoint = CutPoint(vkd1, rails[j], rails[k], a_V_ls, model.kd);
                section = new LineSection(-a - m_sr0, subStart.Y, cutPoint.X, cutPoint.Y);
                subStart = cutPoint;

                perimeter.Sections.Add(section);

                for (int n = 1; n < rails.Count - 1; ++n)
                {
                    i = (subIndex_atList + n - 1 + rails.Count) % rails.Count;
                    j = (subIndex_atList + n) % rails.Count;
                    k = (subIndex_atList + n + 1) % rails.Count;
                    var cuttingPoint2 = CutPoint(rails[i], rails[j], rails[k], a_V_ls, model.kd);
                    section = new LineSection(subStart.X, subStart.Y, cuttingPoint2.X, cuttingPoint2.Y);
                    perimeter.Sections.Add(section);
                    subStart = cuttingPoint2;
                }

                //Add last
                i = (subIndex_atList + (rails.Count - 1) - 1 + rails.Count) % rails.Count;
                j = (subIndex_atList + (rails.Count - 1)) % rails.Count;
                // The last rail's position moved a_V_ls along its direction. Its Y places the
                // helper point on the left edge line and, shifted by kd, the end of the closing
                // section.
                Vector2D jVector = rails[j].Position + (Vector2D)rails[j].Direction * a_V_ls;
                Vector2D hRail = new Vector2D(-(a + rectangle.EdgeY.r), jVector.Y);
                var cp = CutPoint(rails[i], rails[j], hRail, a_V_ls, model.kd);
                section = new LineSection(subStart.X, subStart.Y, cp.X, cp.Y);
                perimeter.Sections.Add(section);
                subStart = cp;
                section = new LineSection(subStart.X, subStart.Y, -(a + rectangle.EdgeY.r), jVector.Y+ model.kd);
                perimeter.Sections.Add(section);

                if (isCutX)
                {
                    perimeter = TrimBladeColumnX(rectangle, ls, perimeter);
                }

                if (isCutY)
                {
                    perimeter = TrimBladeColumnY(rectangle, ls, perimeter);
                }

                return perimeter;
            }
            else
            {
                IPositionAndDirection subIndex = null;
                // The later OrderByDescending becomes the primary key. LINQ ordering is stable, so
                // the X order only breaks ties: the pick is the highest rail left of X = 0, and
                // the leftmost among equal heights.
                subIndex = rails.Where(n => n.Position.X < 0).OrderBy(n => Math.Round(n.Position.X, 3)).OrderByDescending(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();
                if (subIndex is null) return null;

                Perimeter perimeter = new Perimeter();
                int subIndex_atList = rails.IndexOf(subIndex);
                var subV = (Vector2D)rails[subIndex_atList].Direction * ls;
                var subStart = rails[subIndex_atList].Position + subV;
                var a_V_ls = ls - model.kd;
                var i = (subIndex_atList - 1 + rails.Count) % rails.Count;
                var j = subIndex_atList % rails.Count;
                var k = (subIndex_atList + 1) % rails.Count;

                // The start rail moved a_V_ls. Its X, shifted left by kd, starts the first section
                // on the top edge line, while the helper point uses the unshifted X.
                Vector2D vLine = rails[subIndex_atList].Position + (Vector2D) rails[subIndex_atList].Direction * a_V_ls;
                LineSection section = null;
                double p_v = ls - a_ls;
                Vector2D secondCenter = null;
                Vector2D startV = null;
                ArcSection arcSection = null;
                Vector2D vecTemp = null;
                Vector2D vecTemp2 = new Vector2D(vLine.X, b + rectangle.EdgeX.r);
                var cp = CutPoint(vecTemp2, rails[j], rails[k], a_V_ls, model.kd);
                section = new LineSection(vLine.X - model.kd, b + rectangle.EdgeX.r, cp.X, cp.Y);
                subStart = cp;
                perimeter.Sections.Add(section);

             
                for (int n = 1; n < rails.Count - 1; ++n)
                {
                    i = (subIndex_atList + n - 1 + rails.Count) % rails.Count;
                    j = (subIndex_atList + n) % rails.Count;
                    k = (subIndex_atList + n + 1) % rails.Count;
                    var cuttingPoint2 = CutPoint(rails[i], rails[j], rails[k], a_V_ls, model.kd);
                    section = new LineSection(subStart.X, subStart.Y, cuttingPoint2.X, cuttingPoint2.Y);
                    perimeter.Sections.Add(section);
                    subStart = cuttingPoint2;
                }

                //Add last
                i = (subIndex_atList + (rails.Count - 1) - 1 + rails.Count) % rails.Count;
                j = (subIndex_atList + (rails.Count - 1)) % rails.Count;
                // A point a_V_ls to the right of and 100 above the last rail fills the next-rail
                // slot. The vertical that follows runs from cp to y = b + m_sr0.
                Vector2D hTemp = new Vector2D(rails[j].Position.X + a_V_ls, rails[j].Position.Y + 100);
                cp = CutPoint(rails[i], rails[j], hTemp, a_V_ls, model.kd);
                section = new LineSection(subStart.X, subStart.Y, cp.X, cp.Y);
                perimeter.Sections.Add(section);
                subStart = cp;
                section = new LineSection(subStart.X, subStart.Y, subStart.X, b + m_sr0);
                perimeter.Sections.Add(section);

                // The arc starts at centre + (p_v, 0), with x = a + a_ls + p_v = a + ls and y = b
                // + m_sr0.
                secondCenter = new Vector2D(a + a_ls, b + m_sr0);
                Vector2D endV = new Vector2D(p_v, 0);
                endV.Rotate(45);
                arcSection = new ArcSection(secondCenter, secondCenter + new Vector2D(p_v, 0), secondCenter + endV, p_v);
                perimeter.Sections.Add(arcSection);
                // A line of length dm leaves the arc end in the direction of (dm, 0) rotated by
                // 135.
                vecTemp = new Vector2D(model.dm, 0);
                vecTemp.Rotate(135);
                endV = arcSection.EndVector + vecTemp;
                section = new LineSection(arcSection.EndVector.X, arcSection.EndVector.Y, endV.X, endV.Y);
                perimeter.Sections.Add(section);

                // Drawn only when EdgeY.r reaches 0.75 * dm - x - m_sr0. The arc ends at centre +
                // (0, p_v) = (a + m_sr0, b + ls), which is exactly the start of the horizontal
                // line on y = b + ls that runs to the left edge line.
                if (rectangle.EdgeY.r >= 0.75 * rectangle.dm - rectangle.x - m_sr0)
                {
                    secondCenter = new Vector2D(a + m_sr0, b + a_ls);
                    startV = new Vector2D(0, p_v);
                    Vector2D beginV = new Vector2D(0, p_v);
                    beginV.Rotate(-45);
                    arcSection = new ArcSection(secondCenter, secondCenter + beginV, secondCenter + startV, p_v);
                    vecTemp = new Vector2D(model.dm, 0);
                    vecTemp.Rotate(-45);
                    // The lead-in is built backwards from the arc start, as in the other branch.
                    endV = arcSection.StartVector + vecTemp;
                    section = new LineSection(endV.X, endV.Y, arcSection.StartVector.X, arcSection.StartVector.Y);
                    perimeter.Sections.Add(section);
                    perimeter.Sections.Add(arcSection);
                    section = new LineSection(a + m_sr0, rectangle.y / 2 + ls, -a - rectangle.EdgeY.r, rectangle.y / 2 + ls);
                    perimeter.Sections.Add(section);
                }

                if (isCutX)
                {
                    perimeter = TrimBladeColumnX(rectangle, ls, perimeter);
                }

                if (isCutY)
                {
                    perimeter = TrimBladeColumnY(rectangle, ls, perimeter);
                }

                return perimeter;
            }
        }

        /// <summary>
        /// Matrix(-1, 0, 0, 1, 0, 0) maps x to -x, which turns this layout into top-left. The rails
        /// and edge angles are mirrored for the build and restored afterwards. positionAndDirection
        /// must be a List: for any other IList, as gives null and Sort throws.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation_Case34_TopRight(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection,
            EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            Matrix matrix = new Matrix(-1, 0, 0, 1, 0, 0);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            foreach (var item in positionAndDirection)
            {
                // Position and direction vectors are mirrored. Applying the same reflection again
                // restores them.
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }
            var positionAndDirectionList = positionAndDirection as List<IPositionAndDirection>;
            // The list is re-sorted with the element type's default comparison, because the
            // top-left walk depends on list order.
            positionAndDirectionList.Sort();//TopLeft
            var newPerimeter = CreatePerimeterWithLocation_Case34_TopLeft(model, ls, positionAndDirection, EPerimeterLocation.TopLeft, EPerimeterLocation.LeftTop);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // The rails are mirrored back and re-sorted before the null check, so the caller's
            // list is restored even when no perimeter results.
            foreach (var item in positionAndDirection)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }
            positionAndDirectionList.Sort();//TopRigth
            if (newPerimeter is null) return null;
            // Every section is mirrored back into the original frame. Line sections keep their
            // start and end as they are.
            foreach (var item in newPerimeter.Sections)
            {
                if (item is ILineSection)
                {
                    var lineSection = item as ILineSection;
                    matrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    matrix.TransformVector2D(lineSection.StartVector);
                    matrix.TransformVector2D(lineSection.EndVector);
                }
                else if (item is IArcSection)
                {
                    var arcSection = item as IArcSection;
                    matrix.TransformVector2D(arcSection.CenterVector);
                    matrix.TransformVector2D(arcSection.StartVector);
                    matrix.TransformVector2D(arcSection.EndVector);
                    // A reflection reverses an arc's turning sense, so start and end are swapped
                    // to restore the sense the arc had before mirroring.
                    var tempStartX = arcSection.StartVector.X;
                    var tempStartY = arcSection.StartVector.Y;
                    arcSection.StartVector.X = arcSection.EndVector.X;
                    arcSection.StartVector.Y = arcSection.EndVector.Y;
                    arcSection.EndVector.X = tempStartX;
                    arcSection.EndVector.Y = tempStartY;
                }
            }
            return newPerimeter;


        }

        protected IPerimeter CreatePerimeterWithLocation_Case34_BottomLeft(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection,
            EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            // Matrix(1, 0, 0, -1, 0, 0) maps y to -y. Apart from that, the flow matches the
            // top-right variant, including the angle negation and the arc swap.
            Matrix matrix = new Matrix(1, 0, 0, -1, 0, 0);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            foreach (var item in positionAndDirection)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }
            var positionAndDirectionList = positionAndDirection as List<IPositionAndDirection>;
            positionAndDirectionList.Sort();//TopLeft
            var newPerimeter = CreatePerimeterWithLocation_Case34_TopLeft(model, ls, positionAndDirection, EPerimeterLocation.TopLeft, EPerimeterLocation.LeftTop);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            foreach (var item in positionAndDirection)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }
            // The restored list is re-sorted before the null check, as in the top-right variant.
            positionAndDirectionList.Sort();//BottomLeft
            if (newPerimeter is null) return null;
            foreach (var item in newPerimeter.Sections)
            {
                if (item is ILineSection)
                {
                    var lineSection = item as ILineSection;
                    matrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    matrix.TransformVector2D(lineSection.StartVector);
                    matrix.TransformVector2D(lineSection.EndVector);
                }
                else if (item is IArcSection)
                {
                    var arcSection = item as IArcSection;
                    matrix.TransformVector2D(arcSection.CenterVector);
                    matrix.TransformVector2D(arcSection.StartVector);
                    matrix.TransformVector2D(arcSection.EndVector);
                    var tempStartX = arcSection.StartVector.X;
                    var tempStartY = arcSection.StartVector.Y;
                    arcSection.StartVector.X = arcSection.EndVector.X;
                    arcSection.StartVector.Y = arcSection.EndVector.Y;
                    arcSection.EndVector.X = tempStartX;
                    arcSection.EndVector.Y = tempStartY;
                }
            }
            return newPerimeter;

         }

        protected IPerimeter CreatePerimeterWithLocation_Case34_BottomRight(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection,
            EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            // Matrix(-1, 0, 0, -1, 0, 0) negates both coordinates, a half turn that keeps turning
            // sense. Unlike the two mirror variants, the edge angles are left unchanged and arc
            // ends are not swapped.
            Matrix matrix = new Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var item in positionAndDirection)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }
            var positionAndDirectionList = positionAndDirection as List<IPositionAndDirection>;
            positionAndDirectionList.Sort();//TopLeft
            var newPerimeter = CreatePerimeterWithLocation_Case34_TopLeft(model, ls, positionAndDirection, EPerimeterLocation.TopLeft, EPerimeterLocation.LeftTop);

            foreach (var item in positionAndDirection)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }
            // The restored rails are re-sorted before the null check, so the caller's list is back
            // in order even when the build fails.
            positionAndDirectionList.Sort();//BottomRight
            if (newPerimeter is null) return null;
            foreach (var item in newPerimeter.Sections)
            {
                if (item is ILineSection)
                {
                    var lineSection = item as ILineSection;
                    matrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    matrix.TransformVector2D(lineSection.StartVector);
                    matrix.TransformVector2D(lineSection.EndVector);
                }
                else if (item is IArcSection)
                {
                    var arcSection = item as IArcSection;
                    matrix.TransformVector2D(arcSection.CenterVector);
                    matrix.TransformVector2D(arcSection.StartVector);
                    matrix.TransformVector2D(arcSection.EndVector);
                }
            }
            return newPerimeter;
        }
    }
}
