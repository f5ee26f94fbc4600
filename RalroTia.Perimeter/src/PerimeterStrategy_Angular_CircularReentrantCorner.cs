/*
 * Builds a perimeter, a chain of line and arc sections, around a circular column that sits at a
 * reentrant corner. CreatePerimeter turns the directions of the model's two edges into a start and
 * end location and stores the model in m_model. CreatePerimeterWithLocation then sets the rounded
 * m_sr0 offset and hands off to the Case12 walk. That walk visits each main-rail entry once,
 * wrapping around the list, and each section starts where the previous one ended. In the Case34
 * family only the TopLeft method computes geometry. The other three mirror or rotate the inputs,
 * call it, restore the inputs and map the result back, and all of them read m_model and m_sr0 left
 * by earlier calls.
 */
using FentaVan.Extensions;
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// Perimeter strategy for a circular column at a reentrant corner. An instance keeps m_model
    /// and m_sr0 between calls, so calls on the same instance share and overwrite these values.
    /// </summary>
    class PerimeterStrategy_Angular_CircularReentrantCorner : PerimeterStrategy_Angular_Rectangular_Base
    {
        /// <summary>
        /// Model of the latest CreatePerimeter call that passed the type check.
        /// CreatePerimeterWithLocation and the Case34 TopLeft builder read dm, sr0_Factor and kd
        /// from this field rather than from their own parameter.
        /// </summary>
        protected IGeometryModel m_model;
        public PerimeterStrategy_Angular_CircularReentrantCorner() { }

        /// <summary>
        /// To get a result, both edges must be non-null, and each of the four Positive/Negative
        /// combinations of EdgeX and EdgeY maps to its own start and end location pair.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            // 식-(4.5)
            IColumnCircleModel pModel = model as IColumnCircleModel;
            // Only circular columns at a ReentrantCorner are handled. Any other model yields
            // null.
            if (pModel == null ||
                pModel.EdgeType != EColumnLocation.ReentrantCorner)
                return null;

            // Set before dispatch because CreatePerimeterWithLocation computes m_sr0 from this
            // field, not from the model it is given.
            m_model = model;

            if (pModel.EdgeX != null && pModel.EdgeY != null &&
                pModel.EdgeX.Direction == EMathDirection.Positive && pModel.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeterWithLocation(pModel, ls, positionAndDirection, EPerimeterLocation.TopLeft, EPerimeterLocation.LeftTop);       // 1/2
            else if (pModel.EdgeX != null && pModel.EdgeY != null &&
                pModel.EdgeX.Direction == EMathDirection.Positive && pModel.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeterWithLocation(pModel, ls, positionAndDirection, EPerimeterLocation.RightTop, EPerimeterLocation.TopRight);     // 3/4
            else if (pModel.EdgeY != null && pModel.EdgeX != null &&
                pModel.EdgeX.Direction == EMathDirection.Negative && pModel.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeterWithLocation(pModel, ls, positionAndDirection, EPerimeterLocation.LeftBottom, EPerimeterLocation.BottomLeft);       // 4/5
            else if (pModel.EdgeY != null && pModel.EdgeX != null &&
                pModel.EdgeX.Direction == EMathDirection.Negative && pModel.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeterWithLocation(pModel, ls, positionAndDirection, EPerimeterLocation.BottomRight, EPerimeterLocation.RightBottom);     // 6/7

            // Reached when either edge is null, since every branch above requires both.
            return null;
        }

        /// <summary>
        /// Corner offset equal to sr0_Factor times dm. It is recomputed on each
        /// CreatePerimeterWithLocation call and later read by the Case34 TopLeft geometry.
        /// </summary>
        protected double m_sr0;
        /// <summary>
        /// Precondition: m_model must already be set by CreatePerimeter, because the sr0 product
        /// below reads the field and not the model parameter.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            m_sr0 = m_model.sr0_Factor * m_model.dm;
            m_sr0 = MathPlus.RoundDownCommonFactor(m_sr0, 10); // 10의 배수로 

            // Every location pair goes through the Case12 walk. startLocation and endLocation only
            // choose branches inside its switches.
            return CreatePerimeterWithLocation_Case12(model, ls, positionAndDirection, startLocation, endLocation);
        }

        /// <summary>
        /// Walks the main-rail entries once in list order from a chosen start, wrapping at the end.
        /// It emits one line per corner found by CutPoint from neighbouring entries. The first and
        /// last sections are tied to boundary lines at Radius plus an edge's r. Returns null for a
        /// non-circle model, a null or empty list, or when no entry passes the start filter.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation_Case12(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            IColumnCircleModel pModel = model as IColumnCircleModel;
            if(pModel == null || positionAndDirection == null || positionAndDirection.Count == 0)
                return null;

            // 1-1) 벤딩 구간부터 선정
            var posTemp = positionAndDirection.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail).ToList();
            IPositionAndDirection startPosDir = null;

            // Picks the start entry by a direction-angle band and, for some locations, by position
            // beyond the radius, then takes the extreme X or Y. The bands are open intervals, so
            // angles within one degree of an axis are excluded. For TopLeft, an entry must point
            // strictly between 91 and 269, and the one with the greatest Y wins.
            switch (startLocation)
            {
                case EPerimeterLocation.LeftTop:
                    startPosDir = posTemp.Where(n => (n.Position.Y > pModel.Radius - 1) && (n.Position.X < pModel.Radius - 1) && (1 < n.Direction.Angle && n.Direction.Angle < 179)).OrderBy(n => n.Position.X).FirstOrDefault();
                    break;
                case EPerimeterLocation.RightTop:
                    startPosDir = posTemp.Where(n => (1 < n.Direction.Angle && n.Direction.Angle < 179)).OrderByDescending(n => n.Position.X).FirstOrDefault();
                    break;
                case EPerimeterLocation.LeftBottom:
                    startPosDir = posTemp.Where(n => (181 < n.Direction.Angle && n.Direction.Angle < 359)).OrderBy(n => n.Position.X).FirstOrDefault();
                    break;
                case EPerimeterLocation.RightBottom:
                    startPosDir = posTemp.Where(n => (n.Position.Y < -pModel.Radius + 1) && (n.Position.X > -pModel.Radius + 1) && (181 < n.Direction.Angle && n.Direction.Angle < 359)).OrderByDescending(n => n.Position.X).FirstOrDefault();
                    break;
                case EPerimeterLocation.TopLeft:
                    startPosDir = posTemp.Where(n => (91 < n.Direction.Angle && n.Direction.Angle < 269)).OrderByDescending(n => n.Position.Y).FirstOrDefault();
                    break;
                case EPerimeterLocation.BottomLeft:
                    startPosDir = posTemp.Where(n => (n.Position.X < -pModel.Radius + 1) && (n.Position.Y < pModel.Radius - 1) && (91 < n.Direction.Angle && n.Direction.Angle < 269)).OrderBy(n => n.Position.Y).FirstOrDefault();
                    break;
                case EPerimeterLocation.TopRight:
                    // This band wraps through zero: above 271 up to 360, or from 0 up to 89, so
                    // both 360 and 0 qualify.
                    startPosDir = posTemp.Where(n => (n.Position.X > pModel.Radius - 1) && (n.Position.Y > -pModel.Radius + 1) && ((271 < n.Direction.Angle && n.Direction.Angle <= 360) || (0 <= n.Direction.Angle && n.Direction.Angle < 89))).OrderByDescending(n => n.Position.Y).FirstOrDefault();
                    break;
                case EPerimeterLocation.BottomRight:
                    startPosDir = posTemp.Where(n => ((271 < n.Direction.Angle && n.Direction.Angle <= 360) || (0 <= n.Direction.Angle && n.Direction.Angle < 89))).OrderBy(n => n.Position.Y).FirstOrDefault();
                    break;
                default:
                    break;
            }

            // No entry fits the filter for this location, so there is no place to begin the walk.
            if (startPosDir == null)
                return null;

            Perimeter perimeter = new Perimeter();
            // Both corner coordinates equal the radius, so the boundary lines below sit at Radius
            // plus the edge clearance r.
            double Cx = pModel.Radius;
            double Cy = pModel.Radius;
            
            // start is the index in posTemp, the filtered list the walk indexes into, not in the
            // caller's list.
            int start = posTemp.IndexOf(startPosDir);
            // offset2 is first the point ls along the start direction. Each matched location
            // branch below replaces it with the first CutPoint result, and from then on it holds
            // the end of the last emitted section.
            Vector2D inc1 = posTemp[start].Direction * ls;
            Vector2D offset2 = posTemp[start].Position + inc1;
            
            // b1 is ls less kd. For example, ls 50 and kd 10 give b1 40, so end1 lies 40 along the
            // start direction and the first line begins a further kd away from end1 along the
            // boundary.
            double b1 = ls - model.kd;
            // Previous, current and next indices with wrap-around. Adding Count before the modulo
            // keeps start-1 non-negative: start 0 with Count 4 gives in1 3, in2 0, in3 1.
            int in1 = (start - 1 + posTemp.Count) % posTemp.Count;
            int in2 = start % posTemp.Count;           // in1, in2만 일치시켜주면 됨.
            int in3 = (start + 1) % posTemp.Count;

            Vector2D end1 = startPosDir.Position + startPosDir.Direction * b1;
            LineSection lineSection = null;
            switch (startLocation)
            {
                case EPerimeterLocation.LeftTop:
                case EPerimeterLocation.TopLeft:
                    // Boundary point at end1's X on the top line y = Radius + EdgeX.r. It is
                    // passed to CutPoint where the previous entry would otherwise go, so the walk
                    // enters from the edge.
                    Vector2D point1 = new Vector2D(end1.X, Cy + pModel.EdgeX.r);
                    Vector2D point2 = CutPoint(point1, posTemp[in2], posTemp[in3], b1, model.kd);

                    // The line starts kd back from end1 along the boundary. The other branches
                    // shift by kd along X or Y with the sign matching their side.
                    lineSection = new LineSection(end1.X - model.kd, Cy + pModel.EdgeX.r, point2.X, point2.Y);
                    offset2 = point2;
                    break;
                case EPerimeterLocation.RightTop:
                case EPerimeterLocation.TopRight:
                    Vector2D point3 = new Vector2D(Cx + pModel.EdgeY.r, end1.Y);
                    Vector2D point4 = CutPoint(point3, posTemp[in2], posTemp[in3], b1, model.kd);

                    lineSection = new LineSection(Cx + pModel.EdgeY.r, end1.Y + model.kd, point4.X, point4.Y);
                    offset2 = point4;
                    break;
                case EPerimeterLocation.BottomRight:
                case EPerimeterLocation.RightBottom:
                    Vector2D point5 = new Vector2D(end1.X, -(Cy + pModel.EdgeX.r));
                    Vector2D point6 = CutPoint(point5,posTemp[in2], posTemp[in3], b1, model.kd);

                    lineSection = new LineSection(end1.X + model.kd, -(Cy + pModel.EdgeX.r), point6.X, point6.Y);
                    offset2 = point6;
                    break;
                case EPerimeterLocation.LeftBottom:
                case EPerimeterLocation.BottomLeft:
                    Vector2D point7 = new Vector2D(-(Cx + pModel.EdgeY.r), end1.Y);
                    Vector2D point8 = CutPoint(point7, posTemp[in2], posTemp[in3], b1, model.kd);

                    lineSection = new LineSection(-(Cx + pModel.EdgeY.r), end1.Y - model.kd, point8.X, point8.Y);
                    offset2 = point8;
                    break;
                default:
                    break;
            }
            perimeter.Sections.Add(lineSection);

            // 1-2) 벤딩 끝 ~ sr0 끝
            for (var i = 1; i < posTemp.Count - 1; i++)
            {
                // Each step takes the entry i places after start together with its two neighbours.
                // i runs from 1 to Count-2, so with the first and last steps every entry is
                // visited once: with Count 5 and start 3, the loop centres on 4, 0 and 1.
                in1 = (start + i - 1 + posTemp.Count) % posTemp.Count;
                in2 = (start + i) % posTemp.Count;
                in3 = (start + i + 1) % posTemp.Count;

                var point1 = CutPoint(posTemp[in1], posTemp[in2], posTemp[in3] ,b1, model.kd);

                lineSection = new LineSection(offset2.X, offset2.Y, point1.X, point1.Y);

                perimeter.Sections.Add(lineSection);
                // Chains the sections: the next one starts where this one ends.
                offset2 = point1;
            }

            // 1-3)sr0 끝점에서 부터 end 까지
            in1 = (start + (posTemp.Count - 1) - 1 + posTemp.Count) % posTemp.Count;
            // The last entry is the one just before start in wrap-around order, for example index
            // 2 when start is 3 and Count is 5.
            in2 = (start + (posTemp.Count - 1)) % posTemp.Count;
            // end1 now lies b1 along the last entry's direction and anchors the exit point on the
            // boundary.
            end1 = posTemp[in2].Position + posTemp[in2].Direction * b1;

            // Ends with two sections. The first runs to the CutPoint of the last two entries with
            // a point on the end side's boundary line. The second closes along that boundary to a
            // point offset from end1 by kd.
            switch (endLocation)
            {
                case EPerimeterLocation.RightTop:
                case EPerimeterLocation.TopRight:
                    Vector2D point1 = new Vector2D(end1.X, Cy + pModel.EdgeX.r);
                    Vector2D point2 = CutPoint(posTemp[in1], posTemp[in2], point1, b1, model.kd);
                    lineSection = new LineSection(offset2.X, offset2.Y, point2.X, point2.Y);
                    perimeter.Sections.Add(lineSection);
                    offset2 = point2;

                    lineSection = new LineSection(offset2.X, offset2.Y, end1.X + model.kd, Cy + pModel.EdgeX.r);
                    break;
                case EPerimeterLocation.BottomLeft:
                case EPerimeterLocation.LeftBottom:
                    Vector2D point3 = new Vector2D(end1.X, -(Cy + pModel.EdgeX.r));
                    Vector2D point4 = CutPoint(posTemp[in1], posTemp[in2], point3, b1, model.kd);
                    lineSection = new LineSection(offset2.X, offset2.Y, point4.X, point4.Y);
                    perimeter.Sections.Add(lineSection);
                    offset2 = point4;

                    lineSection = new LineSection(offset2.X, offset2.Y, end1.X - model.kd, -(Cy + pModel.EdgeX.r));
                    break;
                case EPerimeterLocation.BottomRight:
                case EPerimeterLocation.RightBottom:
                    Vector2D point5 = new Vector2D(Cx + pModel.EdgeY.r, end1.Y);
                    Vector2D point6 = CutPoint(posTemp[in1], posTemp[in2], point5, b1, model.kd);
                    lineSection = new LineSection(offset2.X, offset2.Y, point6.X, point6.Y);
                    perimeter.Sections.Add(lineSection);
                    offset2 = point6;

                    lineSection = new LineSection(offset2.X, offset2.Y, Cx + pModel.EdgeY.r, end1.Y - model.kd);
                    break;
                case EPerimeterLocation.LeftTop:
                case EPerimeterLocation.TopLeft:
                    Vector2D point7 = new Vector2D(-(Cx + pModel.EdgeY.r), end1.Y);
                    Vector2D point8 = CutPoint(posTemp[in1], posTemp[in2], point7, b1, model.kd);
                    lineSection = new LineSection(offset2.X, offset2.Y, point8.X, point8.Y);
                    perimeter.Sections.Add(lineSection);
                    offset2 = point8;

                    lineSection = new LineSection(offset2.X, offset2.Y, -(Cx + pModel.EdgeY.r), end1.Y + model.kd);
                    break;
                default:
                    break;
            }
            // Adds the closing boundary line built in the switch.
            perimeter.Sections.Add(lineSection);
            return perimeter;
        }

        /// <summary>
        /// Routes each EdgeX/EdgeY direction pair to an orientation-specific builder with the same
        /// pairing as CreatePerimeter. Only the TopLeft builder computes geometry; the other three
        /// transform the inputs into its frame first.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation_Case34(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            IColumnCircleModel pModel = model as IColumnCircleModel;
            if (pModel.EdgeX != null && pModel.EdgeY != null &&
                pModel.EdgeX.Direction == EMathDirection.Positive && pModel.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeterWithLocation_Case34_TopLeft(pModel, ls, positionAndDirection, EPerimeterLocation.TopLeft, EPerimeterLocation.LeftTop);       // 1/2
            else if (pModel.EdgeX != null && pModel.EdgeY != null &&
                pModel.EdgeX.Direction == EMathDirection.Positive && pModel.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeterWithLocation_Case34_TopRight(pModel, ls, positionAndDirection, EPerimeterLocation.RightTop, EPerimeterLocation.TopRight);     // 3/4
            else if (pModel.EdgeY != null && pModel.EdgeX != null &&
                pModel.EdgeX.Direction == EMathDirection.Negative && pModel.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeterWithLocation_Case34_BottomLeft(pModel, ls, positionAndDirection, EPerimeterLocation.LeftBottom, EPerimeterLocation.BottomLeft);       // 4/5
            else if (pModel.EdgeY != null && pModel.EdgeX != null &&
                pModel.EdgeX.Direction == EMathDirection.Negative && pModel.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeterWithLocation_Case34_BottomRight(pModel, ls, positionAndDirection, EPerimeterLocation.BottomRight, EPerimeterLocation.RightBottom);     // 6/7

            return null;
        }

        /// <summary>
        /// Builds the TopLeft layout from main-rail entries with SubCategory 0, using arcs of
        /// radius ba around corners offset by m_sr0, each joined to a straight of length dm. Which
        /// side carries the arcs depends on whether EdgeX.r is at most EdgeY.r. b0 reads kd through
        /// m_model while b1 reads it through model.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation_Case34_TopLeft(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            IColumnCircleModel pModel = model as IColumnCircleModel;
            // 1-1) 벤딩 구간부터 선정
            var posTemp = positionAndDirection.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail && n.SubCategory == 0).ToList();
            double Cx = pModel.Radius;
            double Cy = pModel.Radius;
            double Ex = 2 * pModel.Radius;
            double Ey = 2 * pModel.Radius;
            // When m_model is model, ba = ls - b0 equals kd: ls 50 and kd 10 give b0 40 and ba 10.
            // In every case b0 + ba equals ls.
            double b0 = ls - m_model.kd;

            // The smaller edge clearance selects the branch, and a tie takes this first branch.
            if (pModel.EdgeX.r <= pModel.EdgeY.r)
            {
                IPositionAndDirection startPosDir = null;
                // Start candidates lie below -Radius + 1, have X strictly inside ±(2·Radius - 1),
                // and point strictly between 181 and 359. The one with the smallest X is chosen.
                startPosDir = posTemp.Where(n => n.Position.Y < -pModel.Radius + 1 && n.Position.X < Ex - 1 && n.Position.X > -Ex + 1 && 181 < n.Direction.Angle && n.Direction.Angle < 359).OrderBy(n => n.Position.X).FirstOrDefault();
                if (startPosDir == null)
                    return null;

                Perimeter perimeter = new Perimeter();

                int start = posTemp.IndexOf(startPosDir);
                Vector2D inc1 = posTemp[start].Direction * ls;
                Vector2D offset2 = posTemp[start].Position + inc1;

                double b1 = ls - model.kd;
                int in1 = (start - 1 + posTemp.Count) % posTemp.Count;
                int in2 = start % posTemp.Count;           // in1, in2만 일치시켜주면 됨.
                int in3 = (start + 1) % posTemp.Count;

                LineSection lineSection = null;

                double ba = ls - b0;
                Vector2D arc_C = null;
                Vector2D arc_S = null;
                ArcSection arcSection = null;
                Vector2D F = null;

                // Example: dm 25, Radius 200 and m_sr0 30 give 18.75 - 400 - 30 = -411.25, so any
                // non-negative EdgeX.r enters this block.
                if (pModel.EdgeX.r >= 0.75 * model.dm - Ey - m_sr0)
                {
                    // Vertical line at x = -(Radius + ls), from the top boundary down to -(Radius
                    // + m_sr0). The arc that follows starts at the same X, because its centre X
                    // minus ba is -(Cx + b0 + ba) = -(Radius + ls).
                    lineSection = new LineSection(-pModel.Radius - ls, Cy + pModel.EdgeX.r, -pModel.Radius - ls, -Cy - m_sr0);
                    perimeter.Sections.Add(lineSection);

                    arc_C = new Vector2D(-(Cx + b0), -(Cy + m_sr0));
                    arc_S = new Vector2D(-ba, 0);
                    Vector2D arc_E = new Vector2D(-ba, 0);
                    arc_E.Rotate(45);
                    arcSection = new ArcSection(arc_C, arc_C + arc_S, arc_C + arc_E, ba);
                    perimeter.Sections.Add(arcSection);

                    // dm 꺾임.
                    F = new Vector2D(model.dm, 0);
                    // F, dm long and rotated by -45, is added to the arc end to give a straight
                    // that leaves the arc.
                    F.Rotate(-45);
                    arc_E = arcSection.EndVector + F;
                    lineSection = new LineSection(arcSection.EndVector.X, arcSection.EndVector.Y, arc_E.X, arc_E.Y);
                    perimeter.Sections.Add(lineSection);
                }

                // Second corner arc, centred m_sr0 left of and b0 below the corner. It ends at Y
                // -(Radius + b0 + ba) = -(Radius + ls). Its dm straight is placed to end at the
                // arc start (StartVector - F), so the straight is added before the arc.
                arc_C = new Vector2D(-(Cx + m_sr0), -(Cy + b0));
                arc_S = new Vector2D(-ba, 0);
                arc_S.Rotate(45);
                arcSection = new ArcSection(arc_C, arc_C + arc_S, arc_C + new Vector2D(0, -ba), ba);

                // dm 꺾임.
                F = new Vector2D(model.dm, 0);
                F.Rotate(-45);
                arc_S = arcSection.StartVector - F;
                lineSection = new LineSection(arc_S.X, arc_S.Y, arcSection.StartVector.X, arcSection.StartVector.Y);
                perimeter.Sections.Add(lineSection);
                perimeter.Sections.Add(arcSection);

                // Enters the rail walk from x = -(Radius + m_sr0) at offset2.Y. point1 sits kd
                // higher and stands in for the previous entry in CutPoint.
                Vector2D point1 = new Vector2D(-Cx - m_sr0, offset2.Y + model.kd);
                Vector2D point2 = CutPoint(point1, posTemp[in2], posTemp[in3], b1, model.kd);
                lineSection = new LineSection(-Cx - m_sr0, offset2.Y, point2.X, point2.Y);
                offset2 = point2;
                perimeter.Sections.Add(lineSection);
                // 1-2) 벤딩 끝 ~ sr0 끝
                for (var i = 1; i < posTemp.Count - 1; i++)
                {
                    in1 = (start + i - 1 + posTemp.Count) % posTemp.Count;
                    in2 = (start + i) % posTemp.Count;
                    in3 = (start + i + 1) % posTemp.Count;

                    var point3 = CutPoint(posTemp[in1], posTemp[in2], posTemp[in3], b1, model.kd);

                    lineSection = new LineSection(offset2.X, offset2.Y, point3.X, point3.Y);

                    perimeter.Sections.Add(lineSection);
                    offset2 = point3;
                }
                // 1-3)sr0 끝점에서 부터 end 까지
                in1 = (start + (posTemp.Count - 1) - 1 + posTemp.Count) % posTemp.Count;
                // Same wrap-around end index as the Case12 walk: the entry just before start.
                in2 = (start + (posTemp.Count - 1)) % posTemp.Count;

                // Exit helper point on the left boundary x = -(Radius + EdgeY.r), b1 above the
                // last entry. A horizontal closing line at the height of the last CutPoint
                // follows.
                Vector2D point5 = new Vector2D(-(Cx + pModel.EdgeY.r), posTemp[in2].Position.Y + b1
                    );
                Vector2D point6 = CutPoint(posTemp[in1], posTemp[in2], point5, b1, model.kd);
                lineSection = new LineSection(offset2.X, offset2.Y, point6.X, point6.Y);
                perimeter.Sections.Add(lineSection);
                offset2 = point6;

                lineSection = new LineSection(offset2.X, offset2.Y, -(Cx + pModel.EdgeY.r), offset2.Y);
                perimeter.Sections.Add(lineSection);
                return perimeter;
            }
            else
            {
                // OrderByDescending on Y becomes the primary key. Because LINQ ordering is stable,
                // entries tied on Y keep the ascending-X order of the first sort, so the highest
                // entry left of the axis wins and, among equals, the leftmost.
                IPositionAndDirection startPosDir = posTemp.Where(n => n.Position.X < 0).OrderBy(n => n.Position.X).OrderByDescending(n => n.Position.Y).FirstOrDefault();
                if (startPosDir == null)
                    return null;
                Perimeter perimeter = new Perimeter();
                int start = posTemp.IndexOf(startPosDir);
                Vector2D inc1 = posTemp[start].Direction * ls;
                Vector2D offset2 = posTemp[start].Position + inc1;

                double b1 = ls - model.kd;
                int in1 = (start - 1 + posTemp.Count) % posTemp.Count;
                int in2 = start % posTemp.Count;           // in1, in2만 일치시켜주면 됨.
                int in3 = (start + 1) % posTemp.Count;

                LineSection lineSection = null;

                double ba = ls - b0;
                Vector2D arc_C = null;
                Vector2D arc_E = null;
                ArcSection arcSection = null;
                Vector2D F = null;

                // The first section lies on the top boundary y = Radius + EdgeX.r and starts at
                // offset2.X, with point1 placed kd further along X.
                Vector2D point1 = new Vector2D(offset2.X + model.kd, Cy + pModel.EdgeX.r);
                Vector2D point2 = CutPoint(point1, posTemp[in2], posTemp[in3], b1, model.kd);
                lineSection = new LineSection(offset2.X, Cy + pModel.EdgeX.r, point2.X, point2.Y);
                offset2 = point2;
                perimeter.Sections.Add(lineSection);

                #region 1-2) 벤딩 끝 ~ sr0 끝
                for (var i = 1; i < posTemp.Count - 1; i++)
                {
                    in1 = (start + i - 1 + posTemp.Count) % posTemp.Count;
                    in2 = (start + i) % posTemp.Count;
                    in3 = (start + i + 1) % posTemp.Count;

                    var point3 = CutPoint(posTemp[in1], posTemp[in2], posTemp[in3], b1, model.kd);

                    lineSection = new LineSection(offset2.X, offset2.Y, point3.X, point3.Y);

                    perimeter.Sections.Add(lineSection);
                    offset2 = point3;
                }
                #endregion

                #region 1-3) 마지막 부분
                in1 = (start + (posTemp.Count - 1) - 1 + posTemp.Count) % posTemp.Count;
                in2 = (start + (posTemp.Count - 1)) % posTemp.Count;

                // Helper point b1 to the right of and 100 above the last entry, passed to CutPoint
                // where a next entry would go.
                Vector2D point5 = new Vector2D(posTemp[in2].Position.X + b1
                    , posTemp[in2].Position.Y + 100);
                Vector2D point6 = CutPoint(posTemp[in1], posTemp[in2], point5, b1, model.kd);
                lineSection = new LineSection(offset2.X, offset2.Y, point6.X, point6.Y);
                perimeter.Sections.Add(lineSection);
                offset2 = point6;

                // Vertical run up to y = Radius + m_sr0. The arc below starts at that height, at x
                // = Radius + b0 + ba = Radius + ls.
                lineSection = new LineSection(offset2.X, offset2.Y, offset2.X, Cy + m_sr0);

                perimeter.Sections.Add(lineSection);

                arc_C = new Vector2D(Cx + b0, Cy + m_sr0);
                arc_E = new Vector2D(ba, 0);
                arc_E.Rotate(45);
                arcSection = new ArcSection(arc_C, arc_C + new Vector2D(ba, 0), arc_C + arc_E, ba);
                perimeter.Sections.Add(arcSection);

                // dm 꺾임.
                F = new Vector2D(model.dm, 0);
                // F, dm long and rotated by 135, is added to the arc end to form the straight
                // after it.
                F.Rotate(135);
                arc_E = arcSection.EndVector + F;
                lineSection = new LineSection(arcSection.EndVector.X, arcSection.EndVector.Y, arc_E.X, arc_E.Y);
                perimeter.Sections.Add(lineSection);

                // Same kind of guard as the first branch, here using Ex and EdgeY.r.
                if (pModel.EdgeY.r >= 0.75 * model.dm - Ex - m_sr0)
                {
                    // Arc centred m_sr0 right of and b0 above the corner, ending at (Radius +
                    // m_sr0, Radius + ls). The top line added afterwards starts at that point.
                    arc_C = new Vector2D(Cx + m_sr0, Cy + b0);
                    arc_E = new Vector2D(0, ba);
                    Vector2D arc_S = new Vector2D(0, ba);
                    arc_S.Rotate(-45);
                    arcSection = new ArcSection(arc_C, arc_C + arc_S, arc_C + arc_E, ba);

                    // dm 꺾임.
                    F = new Vector2D(model.dm, 0);
                    F.Rotate(-45);
                    arc_S = arcSection.StartVector + F;
                    lineSection = new LineSection(arc_S.X, arc_S.Y, arcSection.StartVector.X, arcSection.StartVector.Y);
                    perimeter.Sections.Add(lineSection);
                    perimeter.Sections.Add(arcSection);

                    // Top line at y = Radius + ls, running back to the left boundary x = -(Radius
                    // + EdgeY.r).
                    lineSection = new LineSection(Cx + m_sr0, pModel.Radius + ls, -Cx - pModel.EdgeY.r, pModel.Radius + ls);
                    perimeter.Sections.Add(lineSection);
                }
                #endregion
                return perimeter;
            }
        }
        /// <summary>
        /// Mirrors the inputs across the Y axis, negates both edge angles and re-sorts, then runs
        /// the TopLeft builder. It then undoes all three steps before mapping the result back
        /// through the same mirror.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation_Case34_TopRight(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            // Matrix(m11, m12, m21, m22, offsetX, offsetY): this one negates X. It is its own
            // inverse, so the second pass below restores the entries.
            Matrix matrix = new Matrix(-1, 0, 0, 1,0, 0);
            // The edge angles are flipped on the shared model and flipped back after the build, so
            // they hold negated values only while the TopLeft builder runs.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            foreach (var posDir in positionAndDirection)
            {
                matrix.TransformVector2D(posDir.Position);
                matrix.TransformVector2D(posDir.Direction);
            }
            (positionAndDirection as List<IPositionAndDirection>).Sort();

            // The list was re-sorted with its elements' own comparison after mirroring, so the
            // TopLeft walk follows the order of the mirrored positions.
            var perimeter = CreatePerimeterWithLocation_Case34_TopLeft(model, ls, positionAndDirection, EPerimeterLocation.TopLeft, EPerimeterLocation.LeftTop);

            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            foreach (var posDir in positionAndDirection)
            {
                matrix.TransformVector2D(posDir.Position);
                matrix.TransformVector2D(posDir.Direction);
            }

            (positionAndDirection as List<IPositionAndDirection>).Sort();

            // The inputs are restored before this check, so a null result still leaves the list
            // and edge angles as they were.
            if (perimeter == null)
                return null;

            // Transform section points
            foreach (var sec in perimeter.Sections)
            {
                // Line start, end and direction vectors all go through the same mirror.
                if(sec is ILineSection)
                {
                    var line = sec as ILineSection;

                    matrix.TransformVector2D(line.DirectionVector);
                    matrix.TransformVector2D(line.StartVector);
                    matrix.TransformVector2D(line.EndVector);
                }
                else if(sec is IArcSection)
                {
                    var arc = sec as IArcSection;

                    matrix.TransformVector2D(arc.CenterVector);
                    matrix.TransformVector2D(arc.StartVector);
                    matrix.TransformVector2D(arc.EndVector);

                    // A reflection reverses an arc's turning sense, so start and end are exchanged
                    // after mirroring to keep the arc running the same way along the chain.
                    var tempStart = arc.StartVector.X;
                    var tempStart2 = arc.StartVector.Y;
                    arc.StartVector.X = arc.EndVector.X;
                    arc.StartVector.Y = arc.EndVector.Y;
                    arc.EndVector.X = tempStart;
                    arc.EndVector.Y = tempStart2;

                }
            }
            return perimeter;
        }
        /// <summary>
        /// Same scheme as the TopRight builder, with a mirror across the X axis (y to -y), which is
        /// also its own inverse.
        /// </summary>
        protected IPerimeter CreatePerimeterWithLocation_Case34_BottomLeft(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            Matrix matrix = new Matrix(1, 0, 0, -1, 0, 0);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            foreach (var posDir in positionAndDirection)
            {
                matrix.TransformVector2D(posDir.Position);
                matrix.TransformVector2D(posDir.Direction);
            }
            (positionAndDirection as List<IPositionAndDirection>).Sort();

            var perimeter = CreatePerimeterWithLocation_Case34_TopLeft(model, ls, positionAndDirection, EPerimeterLocation.TopLeft, EPerimeterLocation.LeftTop);

            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            foreach (var posDir in positionAndDirection)
            {
                matrix.TransformVector2D(posDir.Position);
                matrix.TransformVector2D(posDir.Direction);
            }

            (positionAndDirection as List<IPositionAndDirection>).Sort();

            if (perimeter == null)
                return null;

            // Transform section points
            foreach (var sec in perimeter.Sections)
            {
                if (sec is ILineSection)
                {
                    var line = sec as ILineSection;

                    matrix.TransformVector2D(line.DirectionVector);
                    matrix.TransformVector2D(line.StartVector);
                    matrix.TransformVector2D(line.EndVector);
                }
                else if (sec is IArcSection)
                {
                    var arc = sec as IArcSection;

                    matrix.TransformVector2D(arc.CenterVector);
                    matrix.TransformVector2D(arc.StartVector);
                    matrix.TransformVector2D(arc.EndVector);

                    var tempStart = arc.StartVector.X;
                    var tempStart2 = arc.StartVector.Y;
                    arc.StartVector.X = arc.EndVector.X;
                    arc.StartVector.Y = arc.EndVector.Y;
                    arc.EndVector.X = tempStart;
                    arc.EndVector.Y = tempStart2;

                }
            }
            return perimeter;
        }
        protected IPerimeter CreatePerimeterWithLocation_Case34_BottomRight(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, EPerimeterLocation startLocation, EPerimeterLocation endLocation)
        {
            // A half-turn (x and y both negated), also its own inverse. A rotation keeps the
            // turning sense, so unlike the mirrored variants, arc endpoints are not swapped and
            // the edge angles are left alone.
            Matrix matrix = new Matrix(-1, 0, 0, -1, 0, 0);

            foreach (var posDir in positionAndDirection)
            {
                matrix.TransformVector2D(posDir.Position);
                matrix.TransformVector2D(posDir.Direction);
            }
            (positionAndDirection as List<IPositionAndDirection>).Sort();

            var perimeter = CreatePerimeterWithLocation_Case34_TopLeft(model, ls, positionAndDirection, EPerimeterLocation.TopLeft, EPerimeterLocation.LeftTop);

            foreach (var posDir in positionAndDirection)
            {
                matrix.TransformVector2D(posDir.Position);
                matrix.TransformVector2D(posDir.Direction);
            }

            (positionAndDirection as List<IPositionAndDirection>).Sort();

            // The entries are already rotated back at this point, so a null result leaves the
            // caller's list restored.
            if (perimeter == null)
                return null;

            // Transform section points
            foreach (var sec in perimeter.Sections)
            {
                if (sec is ILineSection)
                {
                    var line = sec as ILineSection;

                    matrix.TransformVector2D(line.DirectionVector);
                    matrix.TransformVector2D(line.StartVector);
                    matrix.TransformVector2D(line.EndVector);
                }
                else if (sec is IArcSection)
                {
                    var arc = sec as IArcSection;

                    matrix.TransformVector2D(arc.CenterVector);
                    matrix.TransformVector2D(arc.StartVector);
                    matrix.TransformVector2D(arc.EndVector);
                }
            }

            return perimeter;
        }
    }
}
