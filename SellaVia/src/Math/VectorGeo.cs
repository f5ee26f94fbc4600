using System;
using System.Collections.Generic;
using SellaVia.Math.Mathematics;

namespace SellaVia.Math
{
    /// <summary>
    /// 2-D geometry routines on Vector2D points: intersections, trimming of lines and arcs,
    /// tangents and collision tests. Angles are degrees, counter-clockwise from +X.
    /// Arcs are given by centre, start point and end point and run counter-clockwise from start
    /// to end; equal start and end points mean a full circle.
    /// </summary>
    public static class VectorGeo
    {
        /// <summary>
        /// Absolute tolerance for lengths and distances.
        /// </summary>
        private const double LengthTolerance = 1e-9;

        /// <summary>
        /// Tolerance on line parameters (fraction of the segment length).
        /// </summary>
        private const double ParamTolerance = 1e-9;

        /// <summary>
        /// Tolerance on angle windows, in degrees.
        /// </summary>
        private const double AngleTolerance = 1e-7;

        #region Intersections

        /// <summary>
        /// Intersection of the infinite lines through (p1, p2) and (q1, q2); null if they are parallel.
        /// </summary>
        public static Vector2D IntersectionLineLine(Vector2D p1, Vector2D p2, Vector2D q1, Vector2D q2)
        {
            return IntersectionLineLine(p1, p2, q1, q2, false, false);
        }

        /// <summary>
        /// Intersection of the lines through (p1, p2) and (q1, q2). segment1 / segment2 restrict the
        /// point to the segment p1-p2 / q1-q2 (end points included). Null if parallel or outside.
        /// </summary>
        public static Vector2D IntersectionLineLine(Vector2D p1, Vector2D p2, Vector2D q1, Vector2D q2, bool segment1, bool segment2)
        {
            double t;
            double u;
            if (!LineParameters(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y, q1.X, q1.Y, q2.X - q1.X, q2.Y - q1.Y, out t, out u))
            {
                return null;
            }
            if (segment1 && (t < -ParamTolerance || t > 1 + ParamTolerance))
            {
                return null;
            }
            if (segment2 && (u < -ParamTolerance || u > 1 + ParamTolerance))
            {
                return null;
            }
            return new Vector2D(p1.X + t * (p2.X - p1.X), p1.Y + t * (p2.Y - p1.Y));
        }

        /// <summary>
        /// Intersection of two lines given as point and direction; null if they are parallel.
        /// </summary>
        public static Vector2D GetPointOfIntersectionOfTwoLines(Vector2D p1, Vector2D d1, Vector2D p2, Vector2D d2)
        {
            double t;
            double u;
            if (!LineParameters(p1.X, p1.Y, d1.X, d1.Y, p2.X, p2.Y, d2.X, d2.Y, out t, out u))
            {
                return null;
            }
            return new Vector2D(p1.X + t * d1.X, p1.Y + t * d1.Y);
        }

        /// <summary>
        /// Intersection of a line with the circle (center, radius), limited to the points whose polar
        /// angle about the centre lies in the window from startAngleDeg counter-clockwise to
        /// endAngleDeg (270..90 is the right half; equal or 360 apart is the full circle).
        /// With rayOnly = true only the half-line from linePoint1 through linePoint2 counts and the
        /// hit nearest to linePoint1 is returned; with false the whole line counts and the hit nearest
        /// to linePoint1 in either direction is returned. Null if there is no such point.
        /// </summary>
        public static Vector2D IntersectionLineCircle(Vector2D center, double radius, Vector2D linePoint1, Vector2D linePoint2, double startAngleDeg, double endAngleDeg, bool rayOnly)
        {
            double dx = linePoint2.X - linePoint1.X;
            double dy = linePoint2.Y - linePoint1.Y;
            double[] ts = LineCircleParameters(linePoint1.X, linePoint1.Y, dx, dy, center.X, center.Y, radius);
            if (ts.Length == 0)
            {
                return null;
            }

            List<double> candidates = new List<double>(ts);
            if (rayOnly)
            {
                candidates.Sort();
            }
            else
            {
                candidates.Sort((a, b) => System.Math.Abs(a).CompareTo(System.Math.Abs(b)));
            }

            foreach (double t in candidates)
            {
                if (rayOnly && t < -ParamTolerance)
                {
                    continue;
                }
                double x = linePoint1.X + t * dx;
                double y = linePoint1.Y + t * dy;
                double angle = AngleMath.Mod360(System.Math.Atan2(y - center.Y, x - center.X) * AngleMath.RadToDeg);
                if (IsInAngleWindow(angle, startAngleDeg, endAngleDeg))
                {
                    return new Vector2D(x, y);
                }
            }
            return null;
        }

        #endregion

        #region Points, distances and angles

        /// <summary>
        /// Euclidean distance between two points.
        /// </summary>
        public static double Distance(Vector2D a, Vector2D b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            return System.Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// The count points evenly spaced strictly between a and b: a + (b - a)·i / (count + 1), i = 1..count.
        /// </summary>
        public static List<Vector2D> EvenDistributionBetWeenVectors(Vector2D a, Vector2D b, int count)
        {
            List<Vector2D> result = new List<Vector2D>();
            for (int i = 1; i <= count; i++)
            {
                double f = (double)i / (count + 1);
                result.Add(new Vector2D(a.X + (b.X - a.X) * f, a.Y + (b.Y - a.Y) * f));
            }
            return result;
        }

        /// <summary>
        /// Foot of the perpendicular from point onto the infinite line (lineStart, lineEnd);
        /// null if the two line points coincide.
        /// </summary>
        public static Vector2D GetPlumbPointOnLine(Vector2D lineStart, Vector2D lineEnd, Vector2D point)
        {
            double dx = lineEnd.X - lineStart.X;
            double dy = lineEnd.Y - lineStart.Y;
            double len2 = dx * dx + dy * dy;
            if (len2 == 0)
            {
                return null;
            }
            double t = ((point.X - lineStart.X) * dx + (point.Y - lineStart.Y) * dy) / len2;
            return new Vector2D(lineStart.X + t * dx, lineStart.Y + t * dy);
        }

        /// <summary>
        /// Distance of point from the segment (lineStart, lineEnd).
        /// </summary>
        public static double GetDistancePointFromLine(Vector2D point, Vector2D lineStart, Vector2D lineEnd)
        {
            return DistancePointSegment(point.X, point.Y, lineStart.X, lineStart.Y, lineEnd.X, lineEnd.Y);
        }

        /// <summary>
        /// Point at the given distance from a in the direction of b; a copy of a if a and b coincide.
        /// </summary>
        public static Vector2D GetPointOnLineWithDistance(Vector2D a, Vector2D b, double distance)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double len = System.Math.Sqrt(dx * dx + dy * dy);
            if (len == 0)
            {
                return new Vector2D(a);
            }
            return new Vector2D(a.X + dx / len * distance, a.Y + dy / len * distance);
        }

        /// <summary>
        /// True if point lies strictly to the right of the directed line lineStart -> lineEnd.
        /// </summary>
        public static bool IsPointOnRightSide(Vector2D lineStart, Vector2D lineEnd, Vector2D point)
        {
            return Cross(lineEnd.X - lineStart.X, lineEnd.Y - lineStart.Y, point.X - lineStart.X, point.Y - lineStart.Y) < 0;
        }

        /// <summary>
        /// True if point lies in the wedge with apex a spanned by the rays a->b and a->c
        /// (the angle below 180°, boundary included).
        /// </summary>
        public static bool PointOnPlane2D(Vector2D point, Vector2D a, Vector2D b, Vector2D c)
        {
            double abx = b.X - a.X;
            double aby = b.Y - a.Y;
            double acx = c.X - a.X;
            double acy = c.Y - a.Y;
            double apx = point.X - a.X;
            double apy = point.Y - a.Y;
            double lab = System.Math.Sqrt(abx * abx + aby * aby);
            double lac = System.Math.Sqrt(acx * acx + acy * acy);
            if (lab == 0 || lac == 0)
            {
                return System.Math.Sqrt(apx * apx + apy * apy) <= LengthTolerance;
            }

            // Signed distances of the point from the two ray lines.
            double d1 = Cross(abx, aby, apx, apy) / lab;
            double d2 = Cross(apx, apy, acx, acy) / lac;
            double sin = Cross(abx, aby, acx, acy) / (lab * lac);
            if (System.Math.Abs(sin) < 1e-12)
            {
                // Rays on one line: only points on that line, and on the ray if both rays agree.
                if (System.Math.Abs(d1) > LengthTolerance)
                {
                    return false;
                }
                bool sameDirection = abx * acx + aby * acy > 0;
                return !sameDirection || apx * abx + apy * aby >= -LengthTolerance * lab;
            }
            if (sin < 0)
            {
                d1 = -d1;
                d2 = -d2;
            }
            return d1 >= -LengthTolerance && d2 >= -LengthTolerance;
        }

        /// <summary>
        /// Unit direction of the bisector of the arc that runs counter-clockwise from a to b
        /// (both measured from the arc centre); also correct for arcs over 180°.
        /// </summary>
        public static Vector2D BisectorsOfAnAngle(Vector2D a, Vector2D b)
        {
            bool aZero = a.X == 0 && a.Y == 0;
            bool bZero = b.X == 0 && b.Y == 0;
            if (aZero || bZero)
            {
                Vector2D sum = new Vector2D(a.X + b.X, a.Y + b.Y);
                sum.Normalize();
                return sum;
            }
            double start = System.Math.Atan2(a.Y, a.X);
            double sweep = AngleMath.Mod2Pi(System.Math.Atan2(b.Y, b.X) - start);
            double mid = start + sweep / 2;
            return new Vector2D(System.Math.Cos(mid), System.Math.Sin(mid));
        }

        /// <summary>
        /// Unsigned angle between two vectors in degrees (0..180); 0 if one of them is the zero vector.
        /// </summary>
        public static double GetAngleBetweenTwoVectors(Vector2D a, Vector2D b)
        {
            double la = a.Length;
            double lb = b.Length;
            if (la == 0 || lb == 0)
            {
                return 0;
            }
            double cos = (a.X * b.X + a.Y * b.Y) / (la * lb);
            cos = System.Math.Max(-1.0, System.Math.Min(1.0, cos));
            return System.Math.Acos(cos) * AngleMath.RadToDeg;
        }

        #endregion

        #region Tangents

        /// <summary>
        /// The two tangent points on the circle (center, radius) seen from point. Both stay null if
        /// the point lies inside the circle; both equal the point if it lies on the circle.
        /// t1 lies to the right and t2 to the left of the line from point to center.
        /// </summary>
        public static void TangentToCircle(Vector2D point, Vector2D center, double radius, ref Vector2D t1, ref Vector2D t2)
        {
            t1 = null;
            t2 = null;
            double dx = point.X - center.X;
            double dy = point.Y - center.Y;
            double d = System.Math.Sqrt(dx * dx + dy * dy);
            radius = System.Math.Abs(radius);
            if (d < radius - LengthTolerance)
            {
                return;
            }
            if (d <= radius + LengthTolerance)
            {
                t1 = new Vector2D(point);
                t2 = new Vector2D(point);
                return;
            }

            // Angle at the centre between the centre->point line and the centre->tangent point line.
            double beta = System.Math.Acos(radius / d);
            double baseAngle = System.Math.Atan2(dy, dx);
            t1 = new Vector2D(center.X + radius * System.Math.Cos(baseAngle + beta), center.Y + radius * System.Math.Sin(baseAngle + beta));
            t2 = new Vector2D(center.X + radius * System.Math.Cos(baseAngle - beta), center.Y + radius * System.Math.Sin(baseAngle - beta));
        }

        /// <summary>
        /// The two tangent lines from point to the circle, returned as their end points: each tangent
        /// point extended by length beyond it, away from point. Both stay null if the point lies
        /// inside the circle.
        /// </summary>
        public static void TangentToCircle(Vector2D point, Vector2D center, double radius, double length, ref Vector2D t1, ref Vector2D t2)
        {
            Vector2D p1 = null;
            Vector2D p2 = null;
            TangentToCircle(point, center, radius, ref p1, ref p2);
            if (p1 == null || p2 == null)
            {
                t1 = null;
                t2 = null;
                return;
            }

            Vector2D radial = point - center;
            // On the circle the tangent runs perpendicular to the radius.
            Vector2D dir1 = (p1 - point).Length > LengthTolerance ? p1 - point : new Vector2D(radial.Y, -radial.X);
            Vector2D dir2 = (p2 - point).Length > LengthTolerance ? p2 - point : new Vector2D(-radial.Y, radial.X);
            t1 = Extend(p1, dir1, length);
            t2 = Extend(p2, dir2, length);
        }

        /// <summary>
        /// The two outermost tangent rays from point to the axis-parallel rectangle (x, y = lower-left
        /// corner, w, h): vmin through the corner with the smallest, vmax through the corner with the
        /// largest angle seen from point, each extended by length beyond the corner. Both stay null if
        /// the point lies inside the rectangle.
        /// </summary>
        public static void TangentToRectangle(Vector2D point, double x, double y, double w, double h, double length, ref Vector2D vmin, ref Vector2D vmax)
        {
            vmin = null;
            vmax = null;
            double x0 = System.Math.Min(x, x + w);
            double x1 = System.Math.Max(x, x + w);
            double y0 = System.Math.Min(y, y + h);
            double y1 = System.Math.Max(y, y + h);
            if (point.X >= x0 && point.X <= x1 && point.Y >= y0 && point.Y <= y1)
            {
                return;
            }

            double rx = (x0 + x1) / 2 - point.X;
            double ry = (y0 + y1) / 2 - point.Y;
            double[] cx = { x0, x1, x1, x0 };
            double[] cy = { y0, y0, y1, y1 };
            double min = double.MaxValue;
            double max = double.MinValue;
            int iMin = 0;
            int iMax = 0;
            for (int i = 0; i < 4; i++)
            {
                double vx = cx[i] - point.X;
                double vy = cy[i] - point.Y;
                // Signed angle from the direction to the rectangle centre; no wrap-around at ±180°.
                double angle = System.Math.Atan2(Cross(rx, ry, vx, vy), rx * vx + ry * vy);
                if (angle < min)
                {
                    min = angle;
                    iMin = i;
                }
                if (angle > max)
                {
                    max = angle;
                    iMax = i;
                }
            }

            Vector2D cornerMin = new Vector2D(cx[iMin], cy[iMin]);
            Vector2D cornerMax = new Vector2D(cx[iMax], cy[iMax]);
            vmin = Extend(cornerMin, cornerMin - point, length);
            vmax = Extend(cornerMax, cornerMax - point, length);
        }

        #endregion

        #region Collisions

        /// <summary>
        /// Overlap test of two axis-parallel rectangles, each given by its top-left corner
        /// (min X, max Y), width and height. Touching counts as overlap.
        /// </summary>
        public static bool RectangleCollision(Vector2D a, double w1, double h1, Vector2D b, double w2, double h2)
        {
            return a.X <= b.X + w2
                && b.X <= a.X + w1
                && a.Y - h1 <= b.Y
                && b.Y - h2 <= a.Y;
        }

        /// <summary>
        /// True if the circle overlaps the closed polygon: the centre lies inside the polygon or an
        /// edge comes closer to the centre than the radius.
        /// </summary>
        public static bool CircleContourCollision(Vector2D center, double radius, Vector2D[] contour)
        {
            if (contour == null || contour.Length == 0)
            {
                return false;
            }
            if (contour.Length >= 3 && IsInsidePolygon(center.X, center.Y, contour))
            {
                return true;
            }
            for (int i = 0; i < contour.Length; i++)
            {
                Vector2D p = contour[i];
                Vector2D q = contour[(i + 1) % contour.Length];
                if (DistancePointSegment(center.X, center.Y, p.X, p.Y, q.X, q.Y) < System.Math.Abs(radius))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True if two closed polygons overlap: two edges intersect or one contains the other.
        /// Touching counts as overlap.
        /// </summary>
        public static bool ContourCollision(Vector2D[] contour1, Vector2D[] contour2)
        {
            if (contour1 == null || contour2 == null || contour1.Length == 0 || contour2.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < contour1.Length; i++)
            {
                Vector2D p = contour1[i];
                Vector2D q = contour1[(i + 1) % contour1.Length];
                for (int j = 0; j < contour2.Length; j++)
                {
                    Vector2D r = contour2[j];
                    Vector2D s = contour2[(j + 1) % contour2.Length];
                    if (SegmentsTouch(p, q, r, s))
                    {
                        return true;
                    }
                }
            }
            if (contour2.Length >= 3 && IsInsidePolygon(contour1[0].X, contour1[0].Y, contour2))
            {
                return true;
            }
            if (contour1.Length >= 3 && IsInsidePolygon(contour2[0].X, contour2[0].Y, contour1))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Trimming

        /// <summary>
        /// Cuts away the part of the segment on the right of the infinite line (trimLinePoint,
        /// trimLineDir) and returns the left part in result[0..1]. Returns false (result empty) if the
        /// segment does not cross the line.
        /// </summary>
        public static bool LineTrimRight(Vector2D start, Vector2D end, Vector2D trimLinePoint, Vector2D trimLineDir, out Vector2D[] result)
        {
            result = new Vector2D[2];
            return TrimLineByHalfPlane(start, end, trimLinePoint, trimLineDir, false, true, result);
        }

        /// <summary>
        /// Cuts away the part of the segment on the left of the infinite line (trimLinePoint,
        /// trimLineDir) and returns the right part in result[0..1]. Returns false (result empty) if the
        /// segment does not cross the line.
        /// </summary>
        public static bool LineTrimLeft(Vector2D start, Vector2D end, Vector2D trimLinePoint, Vector2D trimLineDir, out Vector2D[] result)
        {
            result = new Vector2D[2];
            return TrimLineByHalfPlane(start, end, trimLinePoint, trimLineDir, true, true, result);
        }

        /// <summary>
        /// Arc version of LineTrimRight: result holds up to two sub-arcs on the left side as
        /// (start, end) pairs. Returns false if the arc does not cross the line.
        /// </summary>
        public static bool ArcTrimRight(Vector2D center, Vector2D start, Vector2D end, Vector2D trimLinePoint, Vector2D trimLineDir, out Vector2D[] result)
        {
            result = new Vector2D[4];
            return TrimArcByHalfPlane(center, start, end, trimLinePoint, trimLineDir, false, true, result);
        }

        /// <summary>
        /// Arc version of LineTrimLeft: result holds up to two sub-arcs on the right side as
        /// (start, end) pairs. Returns false if the arc does not cross the line.
        /// </summary>
        public static bool ArcTrimLeft(Vector2D center, Vector2D start, Vector2D end, Vector2D trimLinePoint, Vector2D trimLineDir, out Vector2D[] result)
        {
            result = new Vector2D[4];
            return TrimArcByHalfPlane(center, start, end, trimLinePoint, trimLineDir, true, true, result);
        }

        /// <summary>
        /// Removes the part of the segment on the left of the infinite line (trimLinePoint,
        /// trimLineDir). Returns false if nothing is removed; otherwise true with the remaining piece
        /// in result[0..1], both null if the whole segment is removed.
        /// </summary>
        public static bool LineTrimLeftOrDelete(Vector2D start, Vector2D end, Vector2D trimLinePoint, Vector2D trimLineDir, ref Vector2D[] result)
        {
            EnsureSize(ref result, 2);
            return TrimLineByHalfPlane(start, end, trimLinePoint, trimLineDir, true, false, result);
        }

        /// <summary>
        /// Arc version of LineTrimLeftOrDelete: result holds up to two remaining sub-arcs as
        /// (start, end) pairs, null pairs for missing pieces.
        /// </summary>
        public static bool ArcTrimLeftOrDelete(Vector2D center, Vector2D start, Vector2D end, Vector2D trimLinePoint, Vector2D trimLineDir, ref Vector2D[] result)
        {
            EnsureSize(ref result, 4);
            return TrimArcByHalfPlane(center, start, end, trimLinePoint, trimLineDir, true, false, result);
        }

        /// <summary>
        /// Removes the part of the segment inside the region bounded by the two rays (start,
        /// direction, length) and the line joining their ends. Returns false if nothing is removed;
        /// otherwise true with up to two remaining pieces as (start, end) pairs, null pairs for
        /// missing pieces.
        /// </summary>
        public static bool LineTrimMidOrDelete(Vector2D start, Vector2D end, Vector2D ray1Start, Vector2D ray1Dir, double ray1Length, Vector2D ray2Start, Vector2D ray2Dir, double ray2Length, ref Vector2D[] result)
        {
            EnsureSize(ref result, 4);
            Vector2D[] region = RayRegion(ray1Start, ray1Dir, ray1Length, ray2Start, ray2Dir, ray2Length);
            if (region == null)
            {
                return false;
            }

            double dx = end.X - start.X;
            double dy = end.Y - start.Y;
            double length = System.Math.Sqrt(dx * dx + dy * dy);
            if (length <= LengthTolerance)
            {
                return false;
            }

            List<double> cuts = new List<double>();
            for (int i = 0; i < region.Length; i++)
            {
                Vector2D p = region[i];
                Vector2D q = region[(i + 1) % region.Length];
                AddSegmentCuts(start, dx, dy, p, q, cuts);
            }

            bool anyRemoved;
            bool anyKept;
            List<double[]> kept = SplitAndClassify(cuts, 1.0, LengthTolerance / length,
                t => IsStrictlyInsidePolygon(start.X + t * dx, start.Y + t * dy, region), out anyRemoved, out anyKept);
            if (!anyRemoved)
            {
                return false;
            }
            FillPairs(result, LinePieces(start, end, kept));
            return true;
        }

        /// <summary>
        /// Arc version of LineTrimMidOrDelete: result holds the remaining sub-arcs as (start, end)
        /// pairs (as many as fit, up to three in a 6-element array).
        /// </summary>
        public static bool ArcTrimMidOrDelete(Vector2D center, Vector2D start, Vector2D end, Vector2D ray1Start, Vector2D ray1Dir, double ray1Length, Vector2D ray2Start, Vector2D ray2Dir, double ray2Length, ref Vector2D[] result)
        {
            EnsureSize(ref result, 4);
            Vector2D[] region = RayRegion(ray1Start, ray1Dir, ray1Length, ray2Start, ray2Dir, ray2Length);
            if (region == null)
            {
                return false;
            }

            ArcGeometry arc = new ArcGeometry(center, start, end);
            if (arc.Radius <= LengthTolerance)
            {
                return false;
            }

            List<double> cuts = new List<double>();
            for (int i = 0; i < region.Length; i++)
            {
                Vector2D p = region[i];
                Vector2D q = region[(i + 1) % region.Length];
                double ex = q.X - p.X;
                double ey = q.Y - p.Y;
                double edgeLength = System.Math.Sqrt(ex * ex + ey * ey);
                double tolerance = edgeLength > 0 ? LengthTolerance / edgeLength : 0;
                foreach (double u in LineCircleParameters(p.X, p.Y, ex, ey, arc.CenterX, arc.CenterY, arc.Radius))
                {
                    if (u >= -tolerance && u <= 1 + tolerance)
                    {
                        arc.AddCut(p.X + u * ex, p.Y + u * ey, cuts);
                    }
                }
            }

            bool anyRemoved;
            bool anyKept;
            List<double[]> kept = SplitAndClassify(cuts, arc.Sweep, LengthTolerance / arc.Radius,
                phi => IsStrictlyInsidePolygon(arc.X(phi), arc.Y(phi), region), out anyRemoved, out anyKept);
            if (!anyRemoved)
            {
                return false;
            }
            FillPairs(result, arc.Pieces(kept));
            return true;
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// Removes the left (removeLeft) or right part of a segment. With crossingOnly the call
        /// reports true only if parts on both sides exist, otherwise whenever something is removed.
        /// </summary>
        private static bool TrimLineByHalfPlane(Vector2D start, Vector2D end, Vector2D linePoint, Vector2D lineDir, bool removeLeft, bool crossingOnly, Vector2D[] result)
        {
            ClearArray(result);
            double dirLength = lineDir.Length;
            double dx = end.X - start.X;
            double dy = end.Y - start.Y;
            double length = System.Math.Sqrt(dx * dx + dy * dy);
            if (dirLength == 0 || length <= LengthTolerance)
            {
                return false;
            }

            double sa = SignedDistance(start.X, start.Y, linePoint, lineDir, dirLength);
            double sb = SignedDistance(end.X, end.Y, linePoint, lineDir, dirLength);
            List<double> cuts = new List<double>();
            if ((sa > LengthTolerance && sb < -LengthTolerance) || (sa < -LengthTolerance && sb > LengthTolerance))
            {
                cuts.Add(sa / (sa - sb));
            }

            bool anyRemoved;
            bool anyKept;
            List<double[]> kept = SplitAndClassify(cuts, 1.0, LengthTolerance / length,
                t => IsOnRemovedSide(SignedDistance(start.X + t * dx, start.Y + t * dy, linePoint, lineDir, dirLength), removeLeft),
                out anyRemoved, out anyKept);

            bool changed = crossingOnly ? anyRemoved && anyKept : anyRemoved;
            if (!changed)
            {
                return false;
            }
            FillPairs(result, LinePieces(start, end, kept));
            return true;
        }

        /// <summary>
        /// Arc counterpart of TrimLineByHalfPlane.
        /// </summary>
        private static bool TrimArcByHalfPlane(Vector2D center, Vector2D start, Vector2D end, Vector2D linePoint, Vector2D lineDir, bool removeLeft, bool crossingOnly, Vector2D[] result)
        {
            ClearArray(result);
            double dirLength = lineDir.Length;
            ArcGeometry arc = new ArcGeometry(center, start, end);
            if (dirLength == 0 || arc.Radius <= LengthTolerance)
            {
                return false;
            }

            List<double> cuts = new List<double>();
            foreach (double s in LineCircleParameters(linePoint.X, linePoint.Y, lineDir.X, lineDir.Y, arc.CenterX, arc.CenterY, arc.Radius))
            {
                arc.AddCut(linePoint.X + s * lineDir.X, linePoint.Y + s * lineDir.Y, cuts);
            }

            bool anyRemoved;
            bool anyKept;
            List<double[]> kept = SplitAndClassify(cuts, arc.Sweep, LengthTolerance / arc.Radius,
                phi => IsOnRemovedSide(SignedDistance(arc.X(phi), arc.Y(phi), linePoint, lineDir, dirLength), removeLeft),
                out anyRemoved, out anyKept);

            bool changed = crossingOnly ? anyRemoved && anyKept : anyRemoved;
            if (!changed)
            {
                return false;
            }
            FillPairs(result, arc.Pieces(kept));
            return true;
        }

        private static bool IsOnRemovedSide(double signedDistance, bool removeLeft)
        {
            return removeLeft ? signedDistance > LengthTolerance : signedDistance < -LengthTolerance;
        }

        /// <summary>
        /// Splits [0, total] at the cut parameters, classifies each piece by its midpoint and returns
        /// the kept pieces as [from, to] with neighbouring kept pieces merged.
        /// </summary>
        private static List<double[]> SplitAndClassify(List<double> cuts, double total, double minStep, Func<double, bool> isRemovedAt, out bool anyRemoved, out bool anyKept)
        {
            cuts.Sort();
            List<double> points = new List<double> { 0 };
            foreach (double c in cuts)
            {
                if (c > points[points.Count - 1] + minStep && c < total - minStep)
                {
                    points.Add(c);
                }
            }
            points.Add(total);

            anyRemoved = false;
            anyKept = false;
            List<double[]> kept = new List<double[]>();
            double[] open = null;
            for (int i = 0; i < points.Count - 1; i++)
            {
                double from = points[i];
                double to = points[i + 1];
                if (isRemovedAt((from + to) / 2))
                {
                    anyRemoved = true;
                    open = null;
                }
                else
                {
                    anyKept = true;
                    if (open != null)
                    {
                        open[1] = to;
                    }
                    else
                    {
                        open = new double[] { from, to };
                        kept.Add(open);
                    }
                }
            }
            return kept;
        }

        /// <summary>
        /// Turns parameter pieces of a segment into (start, end) point pairs.
        /// </summary>
        private static List<Vector2D[]> LinePieces(Vector2D start, Vector2D end, List<double[]> pieces)
        {
            double dx = end.X - start.X;
            double dy = end.Y - start.Y;
            List<Vector2D[]> result = new List<Vector2D[]>();
            foreach (double[] piece in pieces)
            {
                Vector2D a = piece[0] <= 0 ? new Vector2D(start) : new Vector2D(start.X + piece[0] * dx, start.Y + piece[0] * dy);
                Vector2D b = piece[1] >= 1 ? new Vector2D(end) : new Vector2D(start.X + piece[1] * dx, start.Y + piece[1] * dy);
                result.Add(new[] { a, b });
            }
            return result;
        }

        /// <summary>
        /// Writes the pairs one after another into result; unused slots stay null.
        /// </summary>
        private static void FillPairs(Vector2D[] result, List<Vector2D[]> pairs)
        {
            ClearArray(result);
            for (int i = 0; i < pairs.Count && 2 * i + 1 < result.Length; i++)
            {
                result[2 * i] = pairs[i][0];
                result[2 * i + 1] = pairs[i][1];
            }
        }

        private static void ClearArray(Vector2D[] array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = null;
            }
        }

        private static void EnsureSize(ref Vector2D[] array, int size)
        {
            if (array == null || array.Length < size)
            {
                array = new Vector2D[size];
            }
        }

        /// <summary>
        /// Parameters of the cuts of the segment (start, start + (dx, dy)) with the segment p-q;
        /// for a collinear overlap the projected end points of p-q.
        /// </summary>
        private static void AddSegmentCuts(Vector2D start, double dx, double dy, Vector2D p, Vector2D q, List<double> cuts)
        {
            double ex = q.X - p.X;
            double ey = q.Y - p.Y;
            double t;
            double u;
            if (LineParameters(start.X, start.Y, dx, dy, p.X, p.Y, ex, ey, out t, out u))
            {
                if (u >= -ParamTolerance && u <= 1 + ParamTolerance)
                {
                    cuts.Add(t);
                }
                return;
            }

            double len2 = dx * dx + dy * dy;
            double length = System.Math.Sqrt(len2);
            double distance = System.Math.Abs(Cross(dx, dy, p.X - start.X, p.Y - start.Y)) / length;
            if (distance <= LengthTolerance)
            {
                cuts.Add(((p.X - start.X) * dx + (p.Y - start.Y) * dy) / len2);
                cuts.Add(((q.X - start.X) * dx + (q.Y - start.Y) * dy) / len2);
            }
        }

        /// <summary>
        /// Polygon bounded by the two rays and the line joining their ends; a triangle when both rays
        /// start at the same point. Null if a direction is the zero vector.
        /// </summary>
        private static Vector2D[] RayRegion(Vector2D ray1Start, Vector2D ray1Dir, double ray1Length, Vector2D ray2Start, Vector2D ray2Dir, double ray2Length)
        {
            if (ray1Dir.Length == 0 || ray2Dir.Length == 0)
            {
                return null;
            }
            Vector2D end1 = Extend(ray1Start, ray1Dir, ray1Length);
            Vector2D end2 = Extend(ray2Start, ray2Dir, ray2Length);
            if (Distance(ray1Start, ray2Start) <= LengthTolerance)
            {
                return new[] { new Vector2D(ray1Start), end1, end2 };
            }
            return new[] { new Vector2D(ray1Start), end1, end2, new Vector2D(ray2Start) };
        }

        /// <summary>
        /// point + unit(direction)·length as a new vector.
        /// </summary>
        private static Vector2D Extend(Vector2D point, Vector2D direction, double length)
        {
            double l = direction.Length;
            if (l == 0)
            {
                return new Vector2D(point);
            }
            return new Vector2D(point.X + direction.X / l * length, point.Y + direction.Y / l * length);
        }

        /// <summary>
        /// Signed distance of (x, y) from the line (point, dir): positive on the left.
        /// </summary>
        private static double SignedDistance(double x, double y, Vector2D point, Vector2D dir, double dirLength)
        {
            return Cross(dir.X, dir.Y, x - point.X, y - point.Y) / dirLength;
        }

        private static double Cross(double ax, double ay, double bx, double by)
        {
            return ax * by - ay * bx;
        }

        /// <summary>
        /// Solves p + t·r = q + u·s. False if the lines are parallel or a direction is zero.
        /// </summary>
        private static bool LineParameters(double px, double py, double rx, double ry, double qx, double qy, double sx, double sy, out double t, out double u)
        {
            t = 0;
            u = 0;
            double denom = Cross(rx, ry, sx, sy);
            double scale = System.Math.Sqrt(rx * rx + ry * ry) * System.Math.Sqrt(sx * sx + sy * sy);
            if (scale == 0 || System.Math.Abs(denom) <= 1e-12 * scale)
            {
                return false;
            }
            double wx = qx - px;
            double wy = qy - py;
            t = Cross(wx, wy, sx, sy) / denom;
            u = Cross(wx, wy, rx, ry) / denom;
            return true;
        }

        /// <summary>
        /// Parameters t (ascending) where p + t·d meets the circle; empty if it misses,
        /// one value if it touches.
        /// </summary>
        private static double[] LineCircleParameters(double px, double py, double dx, double dy, double cx, double cy, double radius)
        {
            double a = dx * dx + dy * dy;
            if (a == 0)
            {
                return new double[0];
            }
            double fx = px - cx;
            double fy = py - cy;
            double b = 2 * (fx * dx + fy * dy);
            double c = fx * fx + fy * fy - radius * radius;
            double disc = b * b - 4 * a * c;
            if (disc < 0)
            {
                // A line that touches the circle may come out slightly negative.
                if (disc < -1e-12 * (b * b + System.Math.Abs(4 * a * c)))
                {
                    return new double[0];
                }
                disc = 0;
            }
            if (disc == 0)
            {
                return new[] { -b / (2 * a) };
            }
            double sq = System.Math.Sqrt(disc);
            return new[] { (-b - sq) / (2 * a), (-b + sq) / (2 * a) };
        }

        /// <summary>
        /// True if the angle lies in the window from start counter-clockwise to end (degrees).
        /// </summary>
        private static bool IsInAngleWindow(double angleDeg, double startDeg, double endDeg)
        {
            double span = endDeg - startDeg;
            if (span == 0 || System.Math.Abs(span) >= 360 - AngleTolerance)
            {
                return true;
            }
            double sweep = AngleMath.Mod360(span);
            double rel = AngleMath.Mod360(angleDeg - startDeg);
            return rel <= sweep + AngleTolerance || rel >= 360 - AngleTolerance;
        }

        private static double DistancePointSegment(double x, double y, double ax, double ay, double bx, double by)
        {
            double dx = bx - ax;
            double dy = by - ay;
            double len2 = dx * dx + dy * dy;
            double t = len2 == 0 ? 0 : ((x - ax) * dx + (y - ay) * dy) / len2;
            t = System.Math.Max(0, System.Math.Min(1, t));
            double ex = ax + t * dx - x;
            double ey = ay + t * dy - y;
            return System.Math.Sqrt(ex * ex + ey * ey);
        }

        /// <summary>
        /// Even-odd point-in-polygon test (boundary points may fall either way).
        /// </summary>
        private static bool IsInsidePolygon(double x, double y, Vector2D[] polygon)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                Vector2D pi = polygon[i];
                Vector2D pj = polygon[j];
                if ((pi.Y > y) != (pj.Y > y))
                {
                    double xCross = pj.X + (y - pj.Y) * (pi.X - pj.X) / (pi.Y - pj.Y);
                    if (x < xCross)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        /// <summary>
        /// Inside the polygon and not on (within tolerance of) its boundary.
        /// </summary>
        private static bool IsStrictlyInsidePolygon(double x, double y, Vector2D[] polygon)
        {
            for (int i = 0; i < polygon.Length; i++)
            {
                Vector2D p = polygon[i];
                Vector2D q = polygon[(i + 1) % polygon.Length];
                if (DistancePointSegment(x, y, p.X, p.Y, q.X, q.Y) <= LengthTolerance)
                {
                    return false;
                }
            }
            return IsInsidePolygon(x, y, polygon);
        }

        /// <summary>
        /// True if the closed segments p-q and r-s have a point in common.
        /// </summary>
        private static bool SegmentsTouch(Vector2D p, Vector2D q, Vector2D r, Vector2D s)
        {
            double t;
            double u;
            if (LineParameters(p.X, p.Y, q.X - p.X, q.Y - p.Y, r.X, r.Y, s.X - r.X, s.Y - r.Y, out t, out u))
            {
                return t >= -ParamTolerance && t <= 1 + ParamTolerance && u >= -ParamTolerance && u <= 1 + ParamTolerance;
            }
            // Parallel or degenerate: touching only if an end point lies on the other segment.
            return DistancePointSegment(p.X, p.Y, r.X, r.Y, s.X, s.Y) <= LengthTolerance
                || DistancePointSegment(q.X, q.Y, r.X, r.Y, s.X, s.Y) <= LengthTolerance
                || DistancePointSegment(r.X, r.Y, p.X, p.Y, q.X, q.Y) <= LengthTolerance
                || DistancePointSegment(s.X, s.Y, p.X, p.Y, q.X, q.Y) <= LengthTolerance;
        }

        /// <summary>
        /// Arc from start counter-clockwise to end about center, parametrised by the angle phi
        /// (radians) measured from the start point.
        /// </summary>
        private sealed class ArcGeometry
        {
            private readonly Vector2D _start;
            private readonly Vector2D _end;
            private readonly double _startAngle;

            internal ArcGeometry(Vector2D center, Vector2D start, Vector2D end)
            {
                _start = start;
                _end = end;
                CenterX = center.X;
                CenterY = center.Y;
                Radius = Distance(center, start);
                _startAngle = System.Math.Atan2(start.Y - center.Y, start.X - center.X);
                double sweep = AngleMath.Mod2Pi(System.Math.Atan2(end.Y - center.Y, end.X - center.X) - _startAngle);
                IsFullCircle = Distance(start, end) <= LengthTolerance || sweep == 0;
                Sweep = IsFullCircle ? 2 * System.Math.PI : sweep;
            }

            internal double CenterX { get; }

            internal double CenterY { get; }

            internal double Radius { get; }

            internal double Sweep { get; }

            internal bool IsFullCircle { get; }

            internal double X(double phi)
            {
                return CenterX + Radius * System.Math.Cos(_startAngle + phi);
            }

            internal double Y(double phi)
            {
                return CenterY + Radius * System.Math.Sin(_startAngle + phi);
            }

            /// <summary>
            /// Adds the parameter of the circle point (x, y) if it lies inside the arc.
            /// </summary>
            internal void AddCut(double x, double y, List<double> cuts)
            {
                double phi = AngleMath.Mod2Pi(System.Math.Atan2(y - CenterY, x - CenterX) - _startAngle);
                if (phi > 0 && phi < Sweep)
                {
                    cuts.Add(phi);
                }
            }

            /// <summary>
            /// Turns parameter pieces into (start, end) point pairs; on a full circle the pieces at
            /// both ends of the parameter range are joined across the start point.
            /// </summary>
            internal List<Vector2D[]> Pieces(List<double[]> pieces)
            {
                List<double[]> list = new List<double[]>(pieces);
                if (IsFullCircle && list.Count > 1 && list[0][0] <= 0 && list[list.Count - 1][1] >= Sweep)
                {
                    double[] joined = { list[list.Count - 1][0], list[0][1] };
                    list.RemoveAt(list.Count - 1);
                    list[0] = joined;
                }

                List<Vector2D[]> result = new List<Vector2D[]>();
                foreach (double[] piece in list)
                {
                    result.Add(new[] { PointAt(piece[0]), PointAt(piece[1]) });
                }
                return result;
            }

            private Vector2D PointAt(double phi)
            {
                if (phi <= 0)
                {
                    return new Vector2D(_start);
                }
                if (phi >= Sweep)
                {
                    return new Vector2D(IsFullCircle ? _start : _end);
                }
                return new Vector2D(X(phi), Y(phi));
            }
        }

        #endregion
    }
}
