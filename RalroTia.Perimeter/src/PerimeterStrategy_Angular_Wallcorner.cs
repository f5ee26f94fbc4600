/*
 * Builds the perimeter polyline for a column at a wall corner. CreatePerimeter accepts only
 * internal-corner models located at WallCorner and turns the signs of the EdgeX and EdgeY
 * directions into a start side and an end side. CreatePerimeterWithLocation then walks the
 * MainRail points from the one nearest the start side, moving the first point by ls along its
 * direction and joining vertices through CutPoint. It closes both ends with sections that meet the
 * boundary lines at half the influence length plus the edge's r. A failed check returns null
 * instead of a partial perimeter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// 柱典型转换为周长
    /// </summary>
    internal class PerimeterStrategy_Angular_Wallcorner : PerimeterStrategy_Angular_Base
    {
        public PerimeterStrategy_Angular_Wallcorner() : base()
        {
        }

        /// <summary>
        /// The four direction pairs below are mutually exclusive, so at most one branch runs. For
        /// example, EdgeX Positive with EdgeY Negative starts at BottomLeft and ends at RightTop.
        /// Null edges or unmatched pairs fall through to null.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            IColumnInternalCornerModel inModel = model as IColumnInternalCornerModel;
            if (inModel == null)
                return null;

            // The same model type at any other location gives null here.
            if (inModel.EdgeType != EColumnLocation.WallCorner)
                return null;

            //从上至下（从左到右）
            if (inModel.EdgeX != null&&
                inModel.EdgeY != null&&
                inModel.EdgeX.Direction == EMathDirection.Positive&&
                inModel.EdgeY.Direction == EMathDirection.Negative)
            {

                return CreatePerimeterWithLocation(inModel, ls, positionAndDirection,
                    EPerimeterLocation.BottomLeft, EPerimeterLocation.RightTop);
            }

            //从上至下（从右到左）
            if (inModel.EdgeX != null &&
                inModel.EdgeY != null &&
                inModel.EdgeX.Direction == EMathDirection.Positive &&
                inModel.EdgeY.Direction == EMathDirection.Positive)
            {

                return CreatePerimeterWithLocation(inModel, ls, positionAndDirection,
                    EPerimeterLocation.LeftTop, EPerimeterLocation.BottomRight);
            }

            //从下至上（从右到左）
            if (inModel.EdgeY != null &&
                inModel.EdgeX != null &&
                inModel.EdgeX.Direction == EMathDirection.Negative &&
                inModel.EdgeY.Direction == EMathDirection.Negative)
            {

                return CreatePerimeterWithLocation(inModel, ls, positionAndDirection,
                    EPerimeterLocation.RightBottom, EPerimeterLocation.TopLeft);
            }

            //从下至上（从左到右）
            if (inModel.EdgeY != null &&
                inModel.EdgeX != null &&
                inModel.EdgeX.Direction == EMathDirection.Negative &&
                inModel.EdgeY.Direction == EMathDirection.Positive)
            {

                return CreatePerimeterWithLocation(inModel, ls, positionAndDirection,
                    EPerimeterLocation.TopRight, EPerimeterLocation.LeftBottom);
            }

            return null;
        }
        /// <summary>
        /// startLocation must be one of the four sides matched in the first switch, or vector stays
        /// null and null is returned. The result holds c.Count + 1 sections: for example, 5
        /// MainRail points give 1 opening, 3 middle and 2 closing sections.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection,
            EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            var inModel = model as IColumnInternalCornerModel;
            // Count is checked on the unfiltered list. If points exist but none are MainRail, c is
            // empty, the start search finds nothing, and null is returned below.
            if (inModel == null || positionAndDirection.Count == 0)
                return null;

            // Only MainRail points form the perimeter, and their list order is the order they are
            // walked, starting from the chosen point and wrapping around.
            List<IPositionAndDirection> c = positionAndDirection.Where(n =>
            n.IsTypeOf == EPositionAndDirection.MainRail).ToList();//确定边缘节点

            // eps widens each side test by 10 units inward. With LengthOfInfluence 600, x_2 and
            // y_2 are both 300, so a LeftTop start accepts points with X below -290.
            double eps = 10.0;
            double x_2 = inModel.LengthOfInfluence / 2.0;
            double y_2 = inModel.LengthOfInfluence / 2.0;

            IPositionAndDirection vector = null;
            switch (startLocation)
            {
                case EPerimeterLocation.LeftTop:
                    // Among points near the left side, the one with the greatest Y, rounded to
                    // three decimals for ordering, starts the walk. TopRight takes the greatest X
                    // near the top, RightBottom the least Y near the right, and BottomLeft the
                    // least X near the bottom.
                    vector = c.Where(n =>
                    n.Position.X < -x_2 + eps).OrderByDescending(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();
                    break;
                case EPerimeterLocation.TopRight:
                    vector = c.Where(n =>
                    n.Position.Y > y_2 - eps).OrderByDescending(n => Math.Round(n.Position.X, 3)).FirstOrDefault();
                    break;
                case EPerimeterLocation.RightBottom:
                    vector = c.Where(n =>
                    n.Position.X > x_2 - eps).OrderBy(n => Math.Round(n.Position.Y, 3)).FirstOrDefault();
                    break;
                case EPerimeterLocation.BottomLeft:
                    vector = c.Where(n =>
                    n.Position.Y < -y_2 + eps).OrderBy(n => Math.Round(n.Position.X, 3)).FirstOrDefault();
                    break;
                default:
                    break;
            }
            if (vector == null)
                return null;

            Perimeter perimeter = new Perimeter();

            // IndexOf returns the first matching entry, and the walk goes on from that index
            // through c with modulo wrapping. With 5 points and startIndex 4, nextIndex is 0.
            int startIndex = c.IndexOf(vector);
            // The start vertex is the chosen point moved by ls along its Direction.
            Vector2D vectorB = (Vector2D)c[startIndex].Direction * ls;
            Vector2D pointB = c[startIndex].Position + vectorB;
            LineSection lineB = null;
            //计算终点
            double value = ls - model.kd;
            int beforeIndex = (startIndex - 1 + c.Count) % c.Count;
            int currentIndex = startIndex % c.Count;
            int nextIndex = (startIndex + 1) % c.Count;
            switch (startLocation)
            {
                case EPerimeterLocation.LeftTop:
                    // The opening section starts on the line y = y_2 + EdgeX.r at the start
                    // vertex's X. A helper point kd further along that line is passed to CutPoint
                    // as the first point, ahead of the current and next rail points.
                    Vector2D pointW_LT = new Vector2D(pointB.X + model.kd, y_2 + inModel.EdgeX.r);
                    Vector2D pointE_LT = CutPoint(pointW_LT, c[currentIndex], c[nextIndex], value, model.kd);
                    lineB = new LineSection(pointB.X, y_2 + inModel.EdgeX.r, pointE_LT.X, pointE_LT.Y);
                    pointB = pointE_LT;
                    break;
                case EPerimeterLocation.TopRight:
                    // TopRight mirrors this on the line x = x_2 + EdgeY.r, with the helper point
                    // kd below the start vertex.
                    Vector2D pointW_TR = new Vector2D(x_2 + inModel.EdgeY.r, pointB.Y - model.kd);
                    Vector2D pointE_TR = CutPoint(pointW_TR, c[currentIndex], c[nextIndex], value, model.kd);
                    lineB = new LineSection( x_2 + inModel.EdgeY.r, pointB.Y,pointE_TR.X, pointE_TR.Y);
                    pointB = pointE_TR;
                    break;
                case EPerimeterLocation.RightBottom:
                    Vector2D pointW_RB = new Vector2D(pointB.X - model.kd, -(y_2 + inModel.EdgeX.r));
                    Vector2D pointE_RB = CutPoint(pointW_RB, c[currentIndex], c[nextIndex], value, model.kd);
                    lineB = new LineSection(pointB.X, -(y_2 + inModel.EdgeX.r), pointE_RB.X, pointE_RB.Y);
                    pointB = pointE_RB;
                    break;
                case EPerimeterLocation.BottomLeft:
                    Vector2D pointW_BL = new Vector2D(-(x_2 + inModel.EdgeY.r), pointB.Y + model.kd);
                    Vector2D pointE_BL = CutPoint(pointW_BL, c[currentIndex], c[nextIndex], value, model.kd);
                    lineB = new LineSection(-(x_2 + inModel.EdgeY.r), pointB.Y, pointE_BL.X, pointE_BL.Y);
                    pointB = pointE_BL;
                    break;
                default:
                    break;
            }
            // The opening section is added first, so Sections runs from the start side toward the
            // end side.
            perimeter.Sections.Add(lineB);

            // Offsets 1 to Count-2 each get one vertex from CutPoint of the previous, current and
            // next points, joined to the last vertex. The final point, at offset Count-1, is left
            // to the end switch. With 5 points the loop handles offsets 1, 2 and 3.
            for (int i = 1; i < c.Count - 1; i++)
            {
                beforeIndex = (startIndex + i - 1 + c.Count) % c.Count;
                currentIndex = (startIndex + i) % c.Count;
                nextIndex = (startIndex + i + 1) % c.Count;
                Vector2D pointE_Middle = CutPoint(c[beforeIndex], c[currentIndex], c[nextIndex], value, model.kd);
                lineB = new LineSection(pointB.X, pointB.Y, pointE_Middle.X, pointE_Middle.Y);
                perimeter.Sections.Add(lineB);
                pointB = pointE_Middle;
            }

            // These indices name the last two points of the walk. For startIndex 2 and 5 points,
            // currentIndex is 1 and beforeIndex is 0.
            beforeIndex = (startIndex + (c.Count - 1) - 1 + c.Count) % c.Count;
            currentIndex = (startIndex + (c.Count - 1)) % c.Count;
            switch (endLocation)
            {
                case EPerimeterLocation.RightTop:
                    // A helper point value beyond the last point's X on the top boundary line is
                    // passed as CutPoint's third point, giving the final vertex. The section to
                    // that vertex is added here, and a vertical one up to the boundary line is
                    // left pending.
                    Vector2D pointW_RT = new Vector2D(c[currentIndex].Position.X + value, y_2 + inModel.EdgeX.r);
                    Vector2D pointE_RT = CutPoint(c[beforeIndex],c[currentIndex], pointW_RT, value, model.kd);
                    lineB = new LineSection(pointB.X, pointB.Y, pointE_RT.X, pointE_RT.Y);
                    perimeter.Sections.Add(lineB);
                    pointB = pointE_RT;
                    lineB = new LineSection(pointB.X, pointB.Y, pointB.X, y_2 + inModel.EdgeX.r);
                    break;
                case EPerimeterLocation.LeftBottom:
                    Vector2D pointW_LB = new Vector2D(c[currentIndex].Position.X - value, -(y_2 + inModel.EdgeX.r));
                    Vector2D pointE_LB = CutPoint(c[beforeIndex], c[currentIndex], pointW_LB, value, model.kd);
                    lineB = new LineSection(pointB.X, pointB.Y, pointE_LB.X, pointE_LB.Y);
                    perimeter.Sections.Add(lineB);
                    pointB = pointE_LB;
                    lineB = new LineSection(pointB.X, pointB.Y, pointB.X, -(y_2 + inModel.EdgeX.r));
                    break;
                case EPerimeterLocation.BottomRight:
                    // BottomRight closes horizontally instead, ending on x = x_2 + EdgeY.r.
                    Vector2D pointW_BR = new Vector2D(x_2 + inModel.EdgeY.r, c[currentIndex].Position.Y - value);
                    Vector2D pointE_BR = CutPoint(c[beforeIndex], c[currentIndex], pointW_BR, value, model.kd);
                    lineB = new LineSection(pointB.X, pointB.Y, pointE_BR.X, pointE_BR.Y);
                    perimeter.Sections.Add(lineB);
                    pointB = pointE_BR;
                    lineB = new LineSection(pointB.X, pointB.Y, x_2 + inModel.EdgeY.r, pointB.Y);
                    break;
                case EPerimeterLocation.TopLeft:
                    Vector2D pointW_TL = new Vector2D(-(x_2 + inModel.EdgeY.r), c[currentIndex].Position.Y + value);
                    Vector2D pointE_TL = CutPoint(c[beforeIndex], c[currentIndex], pointW_TL, value, model.kd);
                    lineB = new LineSection(pointB.X, pointB.Y, pointE_TL.X, pointE_TL.Y);
                    perimeter.Sections.Add(lineB);
                    pointB = pointE_TL;
                    lineB = new LineSection(pointB.X, pointB.Y, -(x_2 + inModel.EdgeY.r), pointB.Y);
                    break;
                default:
                    break;
            }
            // Adds the closing section built in the end switch; each of the four cases leaves
            // exactly one section pending for this line.
            perimeter.Sections.Add(lineB);
            return perimeter;
        }
    }

}
