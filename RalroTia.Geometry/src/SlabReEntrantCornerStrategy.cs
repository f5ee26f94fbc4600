/*
 * Builds a slab outline for a column at a re-entrant corner: before mirroring, the slab wraps the
 * column except for a rectangular notch at its upper left. CreateGeometry first fixes
 * edgeDistanceLeft, edgeDistanceTop and m_SlabBounds, which the point builders read. It then
 * chains the bottom, right, top, corner and left points into one polygon. SetEdgeLine traces the
 * notch as a separate polyline, and TransformContour mirrors both the contour and the polyline by
 * edge direction.
 */
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;
using System.Drawing;

namespace RalroTia.Geometry
{
    internal class SlabReEntrantCornerStrategy : SlabBaseStrategy
    {
        protected double edgeDistanceLeft;
        protected double edgeDistanceTop;
        /// <summary>
        /// Outer box of the slab, set in CreateGeometry. RectangleF.Bottom is Y + Height, which
        /// here is the highest Y, so getEdgePointsTop and SetEdgeLine use it as the top line.
        /// </summary>
        protected RectangleF m_SlabBounds;

        public SlabReEntrantCornerStrategy(IGeometryModel geometryModel) : base(geometryModel)
        {
        }

        protected override ISlabPlanGeometry CreateGeometry()
        {
            var slab = new SlabPlanGeometry();

            edgeDistanceLeft = m_GeometryModel.EdgeY != null ? m_GeometryModel.EdgeY.r : m_dm_x_6;
            edgeDistanceTop = m_GeometryModel.EdgeX != null ? m_GeometryModel.EdgeX.r : m_dm_x_6;

            //create Bounds
            Vector2D p1 = new Vector2D();
            Vector2D p2 = new Vector2D();

            // Math.Max keeps a negative edge distance from shrinking the box. Example:
            // ColumnBounds X -20, Y -30, Width 40, Height 60, with m_dm_x_6 10, edgeDistanceLeft
            // 25 and edgeDistanceTop -5, give X from -55 to 30 and Y from -40 to 40.
            p1.X = m_GeometryModel.ColumnBounds.X - m_dm_x_6 - Math.Max(0, edgeDistanceLeft);
            p2.X = m_GeometryModel.ColumnBounds.X + m_GeometryModel.ColumnBounds.Width + m_dm_x_6;
            p1.Y = m_GeometryModel.ColumnBounds.Y - m_dm_x_6;
            p2.Y = m_GeometryModel.ColumnBounds.Y + m_GeometryModel.ColumnBounds.Height + m_dm_x_6 + Math.Max(0, edgeDistanceTop);

            m_SlabBounds = new RectangleF((float)p1.X, (float)p1.Y, (float)(p2.X - p1.X), (float)(p2.Y - p1.Y));

            Polygon c = new Polygon();
            // This order walks the outline counterclockwise once: along the bottom, up the right,
            // back along the top, into the notch, then down the left.
            var re = getEdgePointsBottom().Concat(getEdgePointsRight());
            re = re.Concat(getEdgePointsTop());

            re = re.Concat(getCornerPoint());

            re = re.Concat(getEdgePointsLeft());

            c.Points.AddRange(re.ToList());

            slab.Contour = c;

            // Must run before TransformContour, which mirrors Edges as well; both methods bail out
            // when EdgeX and EdgeY are null, so Edges is non-null whenever it gets mirrored.
            slab.Edges = SetEdgeLine();

            TransformContour(slab);

            return slab;
        }

        /// <summary>
        /// Spans the whole box width from (m_SlabBounds.X, Y), shifting the inner points down, then
        /// ends at (m_dm_x_6 + Width/2, Y).
        /// </summary>
        protected List<Vector2D> getEdgePointsBottom()
        {
            var startY = m_SlabBounds.Y;
            var CountingLength = m_SlabBounds.Width;
            var countOfPoints = (int)(CountingLength / _slicesLength);

            Random r = new Random();

            var realStep = CountingLength / countOfPoints;

            List<Vector2D> points = new List<Vector2D>();

            
            points.Add(new Vector2D(m_SlabBounds.X, startY));

            
            for (int i = 1; i <= countOfPoints - 1; i++)
            {
                var old = points[i - 1];

                Vector2D v = new Vector2D();
                v.X = + old.X + realStep;
                var val = r.Next(_minHeight, _maxHeight);

                v.Y = startY - val;
                points.Add(v);
            }

            
            points.Add(new Vector2D(m_dm_x_6 + m_GeometryModel.ColumnBounds.Width / 2d, startY));
            return points;
        }

        /// <summary>
        /// Climbs the box's right side over its full height, pushing the inner points right. No
        /// closing point is added, so after the start is dropped the list ends on the last inner
        /// point, and getEdgePointsTop supplies the top right corner.
        /// </summary>
        protected List<Vector2D> getEdgePointsRight()
        {
            var CountingLength = m_SlabBounds.Height;
            var countOfPoints = (int)(CountingLength / _slicesLength);

            Random r = new Random();

            var realStep = CountingLength / countOfPoints;
            List<Vector2D> points = new List<Vector2D>();

            var x = m_SlabBounds.X + m_SlabBounds.Width;
            points.Add(new Vector2D(x, m_SlabBounds.Y));

            
            for (int i = 1; i <= countOfPoints - 1; i++)
            {
                var old = points[i - 1];

                Vector2D v = new Vector2D();
                v.Y = + old.Y + realStep;
                var val = r.Next(_minHeight, _maxHeight);

                v.X = x + val;
                points.Add(v);
            }
            //remove first point
            points.RemoveAt(0);

            return points;
        }

        /// <summary>
        /// Starts at the top right corner (box right, m_SlabBounds.Bottom) and runs left over
        /// edgeDistanceLeft + Width + m_dm_x_6 to the notch's vertical side at -edgeDistanceLeft -
        /// Width/2, raising the inner points.
        /// </summary>
        protected List<Vector2D> getEdgePointsTop()
        {
            var startY = m_SlabBounds.Bottom;
            var CountingLength = edgeDistanceLeft + m_GeometryModel.ColumnBounds.Width + m_dm_x_6;
            var countOfPoints = (int)(CountingLength / _slicesLength);

            Random r = new Random();

            var realStep = CountingLength / countOfPoints;

            List<Vector2D> points = new List<Vector2D>();

            
            points.Add(new Vector2D(m_SlabBounds.X + m_SlabBounds.Width, startY));

            
            for (int i = 1; i <= countOfPoints - 1; i++)
            {
                var old = points[i - 1];

                Vector2D v = new Vector2D();
                v.X = old.X - realStep;
                var val = r.Next(_minHeight, _maxHeight);

                v.Y = startY + val;
                points.Add(v);
            }

            points.Add(new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2d, startY));
            return points;
        }

        /// <summary>
        /// Runs down the box's left side from the notch floor at edgeDistanceTop + Height/2; its
        /// first point duplicates the last corner point and is removed once the loop no longer
        /// reads points[i - 1].
        /// </summary>
        protected List<Vector2D> getEdgePointsLeft()
        {
            var CountingLength = m_dm_x_6 + m_GeometryModel.ColumnBounds.Height + edgeDistanceTop;
            var countOfPoints = (int)(CountingLength / _slicesLength);

            Random r = new Random();

            var realStep = CountingLength / countOfPoints;
            List<Vector2D> points = new List<Vector2D>();

            var x = m_SlabBounds.X;
            points.Add(new Vector2D(x, edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2d));

            
            for (int i = 1; i <= countOfPoints - 1; i++)
            {
                var old = points[i - 1];

                Vector2D v = new Vector2D();
                v.Y = old.Y - realStep;
                var val = r.Next(_minHeight, _maxHeight);

                v.X = x - val;
                points.Add(v);
            }
            //remove first point
            points.RemoveAt(0);
            
            points.Add(new Vector2D(x, -m_dm_x_6 - m_GeometryModel.ColumnBounds.Height / 2d));

            return points;
        }
        /// <summary>
        /// The two notch points: down the vertical side to edgeDistanceTop + Height/2, then left
        /// along that line to the box's left side.
        /// </summary>
        protected List<Vector2D> getCornerPoint()
        {
            return new List<Vector2D> {
                new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2f, edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2f),
                new Vector2D(m_SlabBounds.X, edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2f) };
        }

        /// <summary>
        /// Returns the notch as an open three-point polyline that runs from the box top down the
        /// vertical side and across to the left side, matching the contour's notch; returns null
        /// when neither edge is set.
        /// </summary>
        private IPolyline SetEdgeLine()
        {
            if (m_GeometryModel.EdgeX == null && m_GeometryModel.EdgeY == null)
            {
                return null;
            }

            Polyline l = new Polyline();

            var posY = edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2d;
            var posX = -edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2d;
            l.Points.Add(new Vector2D(posX, m_SlabBounds.Bottom));
            l.Points.Add(new Vector2D(posX, edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2d));
            l.Points.Add(new Vector2D(m_SlabBounds.X, posY));
            return l;
        }

        protected void TransformContour(SlabPlanGeometry geo)
        {
            if (m_GeometryModel.EdgeX == null && m_GeometryModel.EdgeY == null)
            {
                return;
            }

            int scaleX = (m_GeometryModel.EdgeY == null || m_GeometryModel.EdgeY.Direction == EMathDirection.Negative) ? 1 : -1;
            int scaleY = (m_GeometryModel.EdgeX == null || m_GeometryModel.EdgeX.Direction == EMathDirection.Positive) ? 1 : -1;
            var transform = new System.Windows.Media.Matrix(scaleX, 0, 0, scaleY, 0, 0);
            foreach (var item in geo.Contour.Points)
            {
                transform.TransformVector2D(item);
            }
            foreach (var item in geo.Edges.Points)
            {
                transform.TransformVector2D(item);
            }
        }
    }
}
