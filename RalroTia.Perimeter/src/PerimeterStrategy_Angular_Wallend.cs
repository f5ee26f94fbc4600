/*
 * Builds an open perimeter around a wall-end column. The main rails are walked once, starting from
 * a rail picked at the free edge, and each rail gets one offset corner from CutPoint. The first
 * and last sections are anchored on a line lying EdgeX.r or EdgeY.r beyond the half wall size, and
 * synthetic points stand in for the missing neighbours at the two ends. CreatePerimeter chooses
 * the start and end locations from the model's single edge, and CreatePerimeterWithLocation draws
 * the sections. TrimBladeColumnX or TrimBladeColumnY then cuts the result back when the reduced
 * wall thickness differs from the full one.
 */
namespace RalroTia.Perimeter
{
    using SellaVia.Math;
    using RalroTia.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <remarks>
    /// Umfahrung von <see cref="EColumnLocation.WallEnd"/>.
    /// </remarks>
    internal class PerimeterStrategy_Angular_Wallend : PerimeterStrategy_Angular_Base
    {
        #region public methods


        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls
            , IList<IPositionAndDirection> positionAndDirection)
        {
            // Null models and edge types other than WallEnd give null. Otherwise the four edge
            // cases pick the start and end locations, and the result is null when both or neither
            // of EdgeX and EdgeY are set.
            if (model == null || model.EdgeType != EColumnLocation.WallEnd)
                return null;
            if (model.EdgeX != null && model.EdgeY == null && model.EdgeX.Direction == EMathDirection.Positive)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection
                    , EPerimeterLocation.LeftTop, EPerimeterLocation.RightTop);
            if (model.EdgeX != null && model.EdgeY == null && model.EdgeX.Direction == EMathDirection.Negative)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection
                    , EPerimeterLocation.RightBottom, EPerimeterLocation.LeftBottom);
            if (model.EdgeY != null && model.EdgeX == null && model.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection
                    , EPerimeterLocation.BottomLeft, EPerimeterLocation.TopLeft);
            if (model.EdgeY != null && model.EdgeX == null && model.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection
                    , EPerimeterLocation.TopRight, EPerimeterLocation.BottomRight);

            return null;
        }

        #endregion public methods

        #region protected methods

        /// <summary>
        /// Returns null unless the model is an IColumnWallendModel with at least one rail and a
        /// start rail is found. The start branches read EdgeX.r for LeftTop and RightBottom and
        /// EdgeY.r for TopRight and BottomLeft. The locations must therefore match whichever edge
        /// is set, as CreatePerimeter ensures.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation(IGeometryModel model, double ls
            , IList<IPositionAndDirection> positionAndDirection
            , EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            // Modell auslesen
            if (!(model is IColumnWallendModel wModel))
                return null;
            if (positionAndDirection.Count == 0)
                return null;
            // Only main rails take part, and their list order is the walking order of the
            // perimeter.
            var positionAndDirections = positionAndDirection.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail).ToList();
            // Größen bestimmen
            double eps = 10.00;
            // Half sizes of the wall: thickness across X and length of influence across Y. They
            // are swapped below when the free edge is in Y.
            double lwX = wModel.Wallthickness / 2;
            double lwY = wModel.LengthOfInfluence / 2;
            // Trimming is needed only when the full and reduced thickness differ by at least
            // 0.0001.
            bool trimX = Math.Abs(wModel.Wallthickness - wModel.ReducedWallthickness) >= 0.0001;// Schenkelwand
            bool trimY = false;
            // Both halves test the same model object for EdgeY set without EdgeX, one for each
            // direction. Any Y edge therefore swaps the half sizes and moves trimming from X to Y.
            if ((wModel.EdgeY != null && wModel.EdgeX == null && wModel.EdgeY.Direction == EMathDirection.Negative)
                || (model.EdgeY != null && model.EdgeX == null && model.EdgeY.Direction == EMathDirection.Positive))
            {
                lwX = wModel.LengthOfInfluence / 2;
                lwY = wModel.Wallthickness / 2;
                trimX = false;
                trimY = Math.Abs(wModel.Wallthickness - wModel.ReducedWallthickness) >= 0.0001;// Schenkelwand
            }
            // Erzeuge Umfahrung der Schleifenstab-Anker.
            IPositionAndDirection startRail = null;
            // Each start location keeps the rails lying within eps of the matching side and takes
            // the extreme one along that side. Coordinates are rounded to three decimals before
            // sorting, and ties keep list order. For example, LeftTop keeps X < -lwX + eps and
            // takes the largest Y.
            if (startLocation == EPerimeterLocation.LeftTop)
                startRail = positionAndDirections.Where(n => n.Position.X < -lwX + eps)
                    .OrderByDescending(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();
            else if (startLocation == EPerimeterLocation.TopRight)
                startRail = positionAndDirections.Where(n => n.Position.Y > lwY - eps)
                    .OrderByDescending(n => Math.Round(n.Position.X, 3)).FirstOrDefault();
            else if (startLocation == EPerimeterLocation.RightBottom)
                startRail = positionAndDirections.Where(n => n.Position.X > lwX - eps)
                    .OrderBy(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();
            else if (startLocation == EPerimeterLocation.BottomLeft)
                startRail = positionAndDirections.Where(n => n.Position.Y < -lwY + eps)
                    .OrderBy(n => Math.Round(n.Position.X, 3)).FirstOrDefault();
            // No rail on the start side, including an empty main-rail list, gives null.
            if (startRail == null)
                return null;
            var result = new Perimeter();
            // Walking starts at the start rail's index and wraps around the list.
            int iR = positionAndDirections.IndexOf(startRail);
            Vector2D orientation = (Vector2D)positionAndDirections[iR].Direction * ls;
            // The anchor lies at the full ls along the start rail. One of its coordinates fixes
            // where the first section begins on the edge line.
            Vector2D anchor = positionAndDirections[iR].Position + orientation;
            var lA = ls - model.kd;
            int iA0 = (iR - 1 + positionAndDirections.Count) % positionAndDirections.Count;
            int iA1 = iR % positionAndDirections.Count;
            int iA2 = (iR + 1) % positionAndDirections.Count;
            LineSection lSec = null;
            if (startLocation == EPerimeterLocation.LeftTop)
            {
                // The start rail has no preceding neighbour on an open perimeter, so a via point
                // kd beside the anchor on the line y = lwY + EdgeX.r takes its place. The first
                // section runs from that line, at the anchor's X, to the first corner.
                var viaPoint = new Vector2D(anchor.X + model.kd, lwY + wModel.EdgeX.r);
                var p = CutPoint(viaPoint, positionAndDirections[iA1], positionAndDirections[iA2], lA, model.kd);
                lSec = new LineSection(anchor.X, lwY + wModel.EdgeX.r, p.X, p.Y);
                anchor = p;
            }
            else if (startLocation == EPerimeterLocation.TopRight)
            {
                // Same pattern for a Y edge: the edge line is x = lwX + EdgeY.r, and the via point
                // lies kd below the anchor.
                var viaPoint = new Vector2D(lwX + wModel.EdgeY.r, anchor.Y - model.kd);
                var p = CutPoint(viaPoint, positionAndDirections[iA1], positionAndDirections[iA2], lA, model.kd);
                lSec = new LineSection(lwX + wModel.EdgeY.r, anchor.Y, p.X, p.Y);
                anchor = p;
            }
            else if (startLocation == EPerimeterLocation.RightBottom)
            {
                // Mirror image: the edge line is y = -(lwY + EdgeX.r), and the via point lies kd
                // to the left of the anchor.
                var viaPoint = new Vector2D(anchor.X - model.kd, -(lwY + wModel.EdgeX.r));
                var p = CutPoint(viaPoint, positionAndDirections[iA1], positionAndDirections[iA2], lA, model.kd);
                lSec = new LineSection(anchor.X, -(lwY + wModel.EdgeX.r), p.X, p.Y);
                anchor = p;
            }
            else if (startLocation == EPerimeterLocation.BottomLeft)
            {
                // The edge line is x = -(lwX + EdgeY.r), and the via point lies kd above the
                // anchor.
                var viaPoint = new Vector2D(-(lwX + wModel.EdgeY.r), anchor.Y + model.kd);
                var p = CutPoint(viaPoint, positionAndDirections[iA1], positionAndDirections[iA2], lA, model.kd);
                lSec = new LineSection(-(lwX + wModel.EdgeY.r), anchor.Y, p.X, p.Y);
                anchor = p;
            }
            result.Sections.Add(lSec);

            // middle
            for (int i = 1; i < positionAndDirections.Count - 1; i++)
            {
                iA0 = (iR + i - 1 + positionAndDirections.Count) % positionAndDirections.Count;
                iA1 = (iR + i) % positionAndDirections.Count;
                iA2 = (iR + i + 1) % positionAndDirections.Count;
                var p = CutPoint(positionAndDirections[iA0], positionAndDirections[iA1], positionAndDirections[iA2], lA, model.kd);
                lSec = new LineSection(anchor.X, anchor.Y, p.X, p.Y);
                result.Sections.Add(lSec);
                anchor = p;
            }

            // The last rail is the one just before iR cyclically, with the rail before it as its
            // preceding neighbour. It has no following neighbour, so each branch below supplies a
            // via point instead.
            iA0 = (iR + (positionAndDirections.Count - 1) - 1 + positionAndDirections.Count) % positionAndDirections.Count;
            iA1 = (iR + (positionAndDirections.Count - 1)) % positionAndDirections.Count;
            if (endLocation == EPerimeterLocation.RightTop)
            {
                // The via point lies lA to the right of the last rail's position on the edge line,
                // standing in for the missing following anchor.
                var viaPoint = new Vector2D(positionAndDirections[iA1].Position.X + lA, lwY + wModel.EdgeX.r);
                var p = CutPoint(positionAndDirections[iA0], positionAndDirections[iA1], viaPoint, lA, model.kd);
                lSec = new LineSection(anchor.X, anchor.Y, p.X, p.Y);
                result.Sections.Add(lSec);
                anchor = p;
                // The closing section drops straight from the last corner to the edge line, so the
                // perimeter ends on the same line it started on.
                lSec = new LineSection(anchor.X, anchor.Y, anchor.X, lwY + wModel.EdgeX.r);
            }
            else if (endLocation == EPerimeterLocation.LeftBottom)
            {
                // Mirror of RightTop: the via point lies lA to the left, on y = -(lwY + EdgeX.r).
                var viaPoint = new Vector2D(positionAndDirections[iA1].Position.X - lA, -(lwY + wModel.EdgeX.r));
                var p = CutPoint(positionAndDirections[iA0], positionAndDirections[iA1], viaPoint, lA, model.kd);
                lSec = new LineSection(anchor.X, anchor.Y, p.X, p.Y);
                result.Sections.Add(lSec);
                anchor = p;
                lSec = new LineSection(anchor.X, anchor.Y, anchor.X, -(lwY + wModel.EdgeX.r));
            }
            else if (endLocation == EPerimeterLocation.BottomRight)
            {
                // The via point lies lA below the last rail on x = lwX + EdgeY.r, and the closing
                // section runs horizontally to that line.
                var viaPoint = new Vector2D(lwX + wModel.EdgeY.r, positionAndDirections[iA1].Position.Y - lA);
                var p = CutPoint(positionAndDirections[iA0], positionAndDirections[iA1], viaPoint, lA, model.kd);
                lSec = new LineSection(anchor.X, anchor.Y, p.X, p.Y);
                result.Sections.Add(lSec);
                anchor = p;
                lSec = new LineSection(anchor.X, anchor.Y, lwX + wModel.EdgeY.r, anchor.Y);
            }
            else if (endLocation == EPerimeterLocation.TopLeft)
            {
                // The via point lies lA above the last rail on x = -(lwX + EdgeY.r), and the
                // closing section runs horizontally to that line.
                var viaPoint = new Vector2D(-(lwX + wModel.EdgeY.r), positionAndDirections[iA1].Position.Y + lA);
                var p = CutPoint(positionAndDirections[iA0], positionAndDirections[iA1], viaPoint, lA, model.kd);
                lSec = new LineSection(anchor.X, anchor.Y, p.X, p.Y);
                result.Sections.Add(lSec);
                anchor = p;
                lSec = new LineSection(anchor.X, anchor.Y, -(lwX + wModel.EdgeY.r), anchor.Y);
            }
            // Adds the closing section; with n rails, the perimeter holds n + 1 sections.
            result.Sections.Add(lSec);

            // Trimming runs after the open polygon is complete. At most one of trimX and trimY is
            // true, because the Y-edge branch clears trimX.
            if (trimX)
                result = TrimBladeColumnX(wModel, ls, result);
            if (trimY)
                result = TrimBladeColumnY(wModel, ls, result);
            return result;
        }

        /// <remarks>
        /// Trimmung für Schenkelwand
        /// </remarks>
        protected Perimeter TrimBladeColumnX(IColumnWallendModel model, double ls, Perimeter perimeter)
        {
            var pSection = new Vector2D();
            double lwX = Math.Abs(model.Wallthickness - model.ReducedWallthickness) / 2;
            double lwY = model.LengthOfInfluence / 2;
            var pness1 = new Vector2D(-lwX, lwY + ls);
            var pness2 = new Vector2D(lwX, lwY + ls);
            perimeter = Trim(perimeter, pSection, pness1, pness2);
            // Negate mirrors both points through the origin, so the second Trim handles the
            // opposite end.
            pness1.Negate();
            pness2.Negate();
            perimeter = Trim(perimeter, pSection, pness1, pness2);
            return perimeter;
        }

        /// <remarks>
        /// Trimmung für Schenkelwand
        /// </remarks>
        protected Perimeter TrimBladeColumnY(IColumnWallendModel model, double ls, Perimeter perimeter)
        {
            var pSection = new Vector2D();
            double lwX = model.LengthOfInfluence / 2;
            double lwY = Math.Abs(model.Wallthickness - model.ReducedWallthickness) / 2;
            var pness1 = new Vector2D(-lwX - ls, -lwY);
            var pness2 = new Vector2D(-lwX - ls, lwY);
            perimeter = Trim(perimeter, pSection, pness1, pness2);
            pness1.Negate();
            pness2.Negate();
            perimeter = Trim(perimeter, pSection, pness1, pness2);
            return perimeter;
        }

        #endregion protected methods
    }
}
