/*
 * Builds an open offset perimeter around a rectangular column, or around a circular column treated
 * as its bounding square, by walking the MainRail vertices of a position-and-direction list.
 * CreatePerimeterWithLocation picks a start vertex by corner and emits a lead-in segment from a
 * straight side line. It then chains one corner point per vertex through CutPoint and closes with
 * two segments onto the side named by the end location. When the model's x differs from x1, or y
 * from y1, the result then goes through TrimBladeColumnX and/or TrimBladeColumnY, which cut it
 * with mirrored pairs of lines placed ls outside the column faces.
 */
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// Strategy implementation for calculating the perimeter of a rectangular column.
    /// </summary>
    internal abstract class PerimeterStrategy_Angular_Rectangular_Base : PerimeterStrategy_Angular_Base
    {
        public PerimeterStrategy_Angular_Rectangular_Base():base()
        {
        }

        /// <summary>
        /// Builds an open perimeter that walks the vertex list from the corner chosen by
        /// startLocation and ends at endLocation. Returns null when the model is neither a rectangle
        /// nor a circular column, the list is empty or no vertex lies on the start side. A circular
        /// column counts as a square of its diameter that is never trimmed. Needs at least two
        /// vertices, since the last step reads the vertex before the final one.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection
            , EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            var rectangleModel = model as IColumnRectangleModel;
            var circleModel = model as IColumnCircleModel;
            if ((rectangleModel == null && circleModel == null) || positionAndDirection.Count == 0)
                return null;

            // Only MainRail entries take part. Every index below, including the modulo
            // wrap-around, refers to this filtered list, so its order sets the walking order.
            var ppd = positionAndDirection.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail).ToList();

            IPositionAndDirection startPpd = null;
            switch (startLocation)
            {

                case EPerimeterLocation.LeftTop:
                    // LINQ sorts are stable and a later OrderBy re-sorts the whole sequence, so Y
                    // descending is the main key and X ascending only breaks ties. Rounding to 3
                    // decimals makes near-equal values tie: (-5, 10.0001) and (-9, 10.0002) both
                    // round to Y 10, so the smaller X, -9, wins.
                    startPpd = ppd.Where(n => n.Position.X < 0).OrderBy(n => Math.Round(n.Position.X, 3)).OrderByDescending(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();
                    break;
                case EPerimeterLocation.TopRight:
                    // Same pattern among vertices above the X axis: X descending is the main key
                    // and Y descending breaks ties.
                    startPpd = ppd.Where(n => n.Position.Y > 0).OrderByDescending(n => Math.Round(n.Position.Y, 3)).OrderByDescending(n => Math.Round(n.Position.X, 3)).FirstOrDefault();
                    break;
                case EPerimeterLocation.RightBottom:
                    // Among vertices right of the Y axis, the lowest Y comes first, with ties
                    // going to the largest X.
                    startPpd = ppd.Where(n => n.Position.X > 0).OrderByDescending(n => Math.Round(n.Position.X, 3)).OrderBy(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();
                    break;
                case EPerimeterLocation.BottomLeft:
                    // Among vertices below the X axis, the smallest X comes first, with ties going
                    // to the smallest Y.
                    startPpd = ppd.Where(n => n.Position.Y < 0).OrderBy(n => Math.Round(n.Position.Y, 3)).OrderBy(n => Math.Round(n.Position.X, 3)).FirstOrDefault();
                    break;
            }

            if (startPpd == null)
                return null;

            var perimeter = new Perimeter();

            // A circular column counts as a square whose half sides equal the radius.
            double rectHalfX = rectangleModel != null ? rectangleModel.x / 2 : circleModel.Radius;
            double rectHalfY = rectangleModel != null ? rectangleModel.y / 2 : circleModel.Radius;
            // A trim is requested only for rectangles whose x and x1 (or y and y1) differ by at
            // least 0.0001; near-equal values leave that axis untouched.
            bool isTrimX = rectangleModel != null && Math.Abs(rectangleModel.x - rectangleModel.x1) >= 0.0001;
            bool isTrimY = rectangleModel != null && Math.Abs(rectangleModel.y - rectangleModel.y1) >= 0.0001;

            int startPpdIndex = ppd.IndexOf(startPpd);
            var firstVector2D = ((Vector2D)ppd[startPpdIndex].Direction) * ls;
            var firstPoint = ppd[startPpdIndex].Position + firstVector2D;

            // This is the offset used for every corner point. With ls = 150 and kd = 50 each
            // vertex is pushed 100 along its direction, and the missing kd reappears at the two
            // open ends.
            double secondTermsLength = ls - model.kd;
            // These are wrap-around neighbours of the start vertex. Adding ppd.Count before the
            // modulo keeps p0 non-negative when the start is index 0.
            int p0 = (startPpdIndex - 1 + ppd.Count) % ppd.Count;
            int p1 = (startPpdIndex) % ppd.Count;
            int p2 = (startPpdIndex + 1) % ppd.Count;

            // The start vertex is moved along its direction by ls - kd. Only one coordinate of it
            // is used below; the other comes from the fixed side line.
            var secondPoint = startPpd.Position + (Vector2D)startPpd.Direction * secondTermsLength;
            LineSection firstLineSeg = null;
            switch (startLocation)
            {
                case EPerimeterLocation.LeftTop:
                    // The lead-in lies on the horizontal line y = rectHalfY + EdgeX.r and begins
                    // kd left of secondPoint. For example, secondPoint.X = -200, kd = 50,
                    // rectHalfY = 300 and EdgeX.r = 100 give a start at (-250, 400). The side-line
                    // point takes the place of the predecessor vertex when CutPoint forms the
                    // first corner.
                    var leftPoint = new Vector2D(secondPoint.X, rectHalfY + model.EdgeX.r);
                    var cutLeftPoint = CutPoint(leftPoint, ppd[p1], ppd[p2], secondTermsLength, model.kd);
                    firstLineSeg = new LineSection(secondPoint.X - model.kd, rectHalfY + model.EdgeX.r, cutLeftPoint.X, cutLeftPoint.Y);
                    firstPoint = cutLeftPoint;
                    break;
                case EPerimeterLocation.TopRight:
                    // Same construction on the vertical line x = rectHalfX + EdgeY.r, with the
                    // lead-in starting kd above secondPoint.
                    var topPoint = new Vector2D(rectHalfX + model.EdgeY.r, secondPoint.Y);
                    var cutTopPoint = CutPoint(topPoint, ppd[p1], ppd[p2], secondTermsLength, model.kd);
                    firstLineSeg = new LineSection(rectHalfX + model.EdgeY.r, secondPoint.Y + model.kd, cutTopPoint.X, cutTopPoint.Y);
                    firstPoint = cutTopPoint;
                    break;
                case EPerimeterLocation.RightBottom:
                    // Mirror of LeftTop on the line y = -(rectHalfY + EdgeX.r), with the lead-in
                    // starting kd to the right of secondPoint.
                    var rightPoint = new Vector2D(secondPoint.X, -(rectHalfY + model.EdgeX.r));
                    var cutRightPoint = CutPoint(rightPoint, ppd[p1], ppd[p2], secondTermsLength, model.kd);
                    firstLineSeg = new LineSection(secondPoint.X + model.kd, -(rectHalfY + model.EdgeX.r), cutRightPoint.X, cutRightPoint.Y);
                    firstPoint = cutRightPoint;
                    break;
                case EPerimeterLocation.BottomLeft:
                    // Lead-in on the line x = -(rectHalfX + EdgeY.r), starting kd below
                    // secondPoint.
                    var bottomPoint = new Vector2D(-(rectHalfX + model.EdgeY.r), secondPoint.Y);
                    var cutBottomPoint = CutPoint(bottomPoint, ppd[p1], ppd[p2], secondTermsLength, model.kd);
                    firstLineSeg = new LineSection(-(rectHalfX + model.EdgeY.r), secondPoint.Y - model.kd, cutBottomPoint.X, cutBottomPoint.Y);
                    firstPoint = cutBottomPoint;
                    break;
            }
            perimeter.Sections.Add(firstLineSeg);

            // 計算P0 P1之間

            for (int i = 1; i < ppd.Count - 1; i++)
            {
                // Each pass takes one vertex after the start, forms its corner from both
                // neighbours and links it to the previous corner. The start vertex and the vertex
                // before it are left to the lead-in and closing code. With 4 vertices the loop
                // runs for i = 1 and 2.
                p0 = (startPpdIndex + i - 1 + ppd.Count) % ppd.Count;
                p1 = (startPpdIndex + i) % ppd.Count;
                p2 = (startPpdIndex + i + 1) % ppd.Count;
                var midPoint = CutPoint(ppd[p0], ppd[p1], ppd[p2], secondTermsLength, model.kd);
                LineSection midLineSeg = new LineSection(firstPoint.X, firstPoint.Y, midPoint.X, midPoint.Y);
                perimeter.Sections.Add(midLineSeg);
                firstPoint = midPoint;
            }

            // 計算Pn rect
            p0 = (startPpdIndex + (ppd.Count - 1) - 1 + ppd.Count) % ppd.Count;
            // The last vertex walked is the one just before the start in list order, and p0 is its
            // predecessor.
            p1 = (startPpdIndex + (ppd.Count - 1)) % ppd.Count;

            secondPoint = ppd[p1].Position + (Vector2D)ppd[p1].Direction * secondTermsLength;
            LineSection lastLineSeg = null;
            switch (endLocation)
            {
                case EPerimeterLocation.RightTop:
                    // The end side line takes the place of the successor in CutPoint, giving the
                    // final corner. A closing segment then runs along the same line y = rectHalfY
                    // + EdgeX.r used by the LeftTop lead-in, ending kd right of secondPoint.X.
                    var rightPoint = new Vector2D(secondPoint.X, rectHalfY + model.EdgeX.r);
                    var cutRightPoint = CutPoint(ppd[p0], ppd[p1], rightPoint, secondTermsLength, model.kd);
                    lastLineSeg = new LineSection(firstPoint.X, firstPoint.Y, cutRightPoint.X, cutRightPoint.Y);
                    perimeter.Sections.Add(lastLineSeg);
                    firstPoint = cutRightPoint;
                    lastLineSeg = new LineSection(firstPoint.X, firstPoint.Y, secondPoint.X + model.kd, rectHalfY + model.EdgeX.r);
                    break;
                case EPerimeterLocation.LeftBottom:
                    // Closes on y = -(rectHalfY + EdgeX.r), ending kd left of secondPoint.X.
                    var leftPoint = new Vector2D(secondPoint.X, -(rectHalfY + model.EdgeX.r));
                    var cutLeftPoint = CutPoint(ppd[p0], ppd[p1], leftPoint, secondTermsLength, model.kd);
                    lastLineSeg = new LineSection(firstPoint.X, firstPoint.Y, cutLeftPoint.X, cutLeftPoint.Y);
                    perimeter.Sections.Add(lastLineSeg);
                    firstPoint = cutLeftPoint;

                    lastLineSeg = new LineSection(firstPoint.X, firstPoint.Y, secondPoint.X - model.kd, -(rectHalfY + model.EdgeX.r));
                    break;
                case EPerimeterLocation.BottomRight:
                    // Closes on x = rectHalfX + EdgeY.r, ending kd below secondPoint.Y.
                    var bottomPoint = new Vector2D(rectHalfX + model.EdgeY.r, secondPoint.Y);
                    var cutBottomPoint = CutPoint(ppd[p0], ppd[p1], bottomPoint, secondTermsLength, model.kd);
                    lastLineSeg = new LineSection(firstPoint.X, firstPoint.Y, cutBottomPoint.X, cutBottomPoint.Y);
                    perimeter.Sections.Add(lastLineSeg);
                    firstPoint = cutBottomPoint;

                    lastLineSeg = new LineSection(firstPoint.X, firstPoint.Y, rectHalfX + model.EdgeY.r, secondPoint.Y - model.kd);
                    break;
                case EPerimeterLocation.TopLeft:
                    // Closes on x = -(rectHalfX + EdgeY.r), ending kd above secondPoint.Y.
                    var topPoint = new Vector2D(-(rectHalfX + model.EdgeY.r), secondPoint.Y);
                    var cutTopPoint = CutPoint(ppd[p0], ppd[p1], topPoint, secondTermsLength, model.kd);
                    lastLineSeg = new LineSection(firstPoint.X, firstPoint.Y, cutTopPoint.X, cutTopPoint.Y);
                    perimeter.Sections.Add(lastLineSeg);
                    firstPoint = cutTopPoint;

                    lastLineSeg = new LineSection(firstPoint.X, firstPoint.Y, -(rectHalfX + model.EdgeY.r), secondPoint.Y + model.kd);
                    break;
            }
            perimeter.Sections.Add(lastLineSeg);

            // Trims run only after the whole path exists, X first and then Y, each working on the
            // previous result.
            if (isTrimX)
                perimeter = TrimBladeColumnX(rectangleModel, ls, perimeter);
            if (isTrimY)
                perimeter = TrimBladeColumnY(rectangleModel, ls, perimeter);

            return perimeter;
        }


        #region TrimBladeColumn

        /// <summary>
        /// Cuts the perimeter with two horizontal lines ls beyond the top and bottom faces, each
        /// spanning half the x - x1 difference on both sides of the centre. Example: x = 600, x1 =
        /// 400, y = 500 and ls = 100 give a cut from (-100, 350) to (100, 350), then one from (100,
        /// -350) to (-100, -350).
        /// </summary>
        protected Perimeter TrimBladeColumnX(IColumnRectangleModel model, double ls, Perimeter perimeter)
        {
            var cp = new Vector2D();
            double x = Math.Abs(model.x - model.x1) / 2;
            double y = model.y / 2;
            var sp = new Vector2D(-x, y + ls); // 中心點在(0,0) 要產生一條水平的線
            var ep = new Vector2D(x, y + ls);
            perimeter = Trim(perimeter, cp, sp, ep);

            // Negating both ends mirrors the line through the centre onto the opposite face and
            // also reverses its direction.
            sp.Negate();
            ep.Negate();
            perimeter = Trim(perimeter, cp, sp, ep);
            return perimeter;
        }

        /// <summary>
        /// Uses vertical lines ls outside the left and right faces, spanning ±|y - y1|/2. The first
        /// lies at x = -(x/2 + ls) and its negation lies on the right.
        /// </summary>
        protected Perimeter TrimBladeColumnY(IColumnRectangleModel model, double ls, Perimeter perimeter)
        {
            var cp = new Vector2D();
            double y = Math.Abs(model.y - model.y1) / 2;
            double x = model.x / 2;
            var sp = new Vector2D(-x - ls, -y); // 中心點在(0,0) 要產生一條垂直的線
            var ep = new Vector2D(-x - ls, y);

            perimeter = Trim(perimeter, cp, sp, ep);

            sp.Negate();
            ep.Negate();
            perimeter = Trim(perimeter, cp, sp, ep);

            return perimeter;
        }

        #endregion
    }
}
