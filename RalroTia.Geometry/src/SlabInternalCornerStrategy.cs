/*
 * Builds a slab outline for a column at an internal corner, as a polygon of points placed around
 * the column centre, where the column spans ±Width/2 and ±Height/2. CreateGeometry sets
 * edgeDistanceLeft and edgeDistanceTop first, because the point builders read them. It then joins
 * the bottom edge, the right edge and the corner points, and lets TransformContour mirror the
 * result by edge direction. Inner edge points get random offsets, so each call gives a different
 * outline.
 */
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;

namespace RalroTia.Geometry
{
    internal class SlabInternalCornerStrategy : SlabBaseStrategy
    {
        /// <summary>
        /// Set by CreateGeometry before any point builder runs; read by getEdgePointsTop and
        /// getCornerPoint.
        /// </summary>
        protected double edgeDistanceLeft;
        /// <summary>
        /// Copied from edgeDistanceLeft in CreateGeometry.
        /// </summary>
        protected double edgeDistanceTop;

        public SlabInternalCornerStrategy(IGeometryModel geometryModel) : base(geometryModel)
        {
        }

        protected override ISlabPlanGeometry CreateGeometry()
        {
            var slab = new SlabPlanGeometry();
            // Any other model type yields null instead of a slab.
            var internalcorner = m_GeometryModel as IColumnInternalCornerModel;
            if (internalcorner == null)
            {
                return null;
            }

            // For example, LengthOfInfluence 50 and Wallthickness 20 give -30, which places the
            // corner 30 to the right of the column's left side.
            edgeDistanceLeft = m_GeometryModel.EdgeY != null ? -internalcorner.LengthOfInfluence + internalcorner.Wallthickness : m_dm_x_6;
            edgeDistanceTop = edgeDistanceLeft;

            Polygon c = new Polygon();
            var re = getEdgePointsBottom().Concat(getEdgePointsRight());


            re = re.Concat(getCornerPoint());

            c.Points.AddRange(re.ToList());

            slab.Contour = c;

            TransformContour(slab);

            return slab;
        }

        /// <summary>
        /// Example: Width 40, m_dm_x_6 20 and _slicesLength 15 give a length of 60, 4 slices and a
        /// step of 15, so X runs -20, -5, 10, 25, 40; the truncating cast stretches the step so the
        /// last slice ends exactly on the fixed end point.
        /// </summary>
        protected List<Vector2D> getEdgePointsBottom()
        {
            var startY = -m_dm_x_6 - m_GeometryModel.ColumnBounds.Height / 2f;
            var CountingLength = (m_GeometryModel.ColumnBounds.Width + m_dm_x_6);
            var countOfPoints = (int)(CountingLength / _slicesLength);

            Random r = new Random();

            var realStep = CountingLength / countOfPoints;

            List<Vector2D> points = new List<Vector2D>();

            points.Add(new Vector2D(-m_GeometryModel.ColumnBounds.Width / 2d, startY));

            // Each inner point is one step right of the last and is shifted down from startY by
            // Random.Next(_minHeight, _maxHeight), whose upper bound is exclusive.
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

        protected List<Vector2D> getEdgePointsRight()
        {
            var CountingLength = m_dm_x_6 + m_GeometryModel.ColumnBounds.Height;
            var countOfPoints = (int)(CountingLength / _slicesLength);

            Random r = new Random();

            var realStep = CountingLength / countOfPoints;
            List<Vector2D> points = new List<Vector2D>();

            // (X=w/2+dm     ,  Y=-dm-b/2)
            var x = m_dm_x_6 + m_GeometryModel.ColumnBounds.Width / 2f;
            points.Add(new Vector2D(x, -m_dm_x_6 - m_GeometryModel.ColumnBounds.Height / 2d));

            // The start point must stay in the list while the loop reads points[i - 1]; it is
            // removed afterwards because it equals the bottom edge's last point.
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
            // n+1 (X=w/2+dm,Y=b/2)
            points.Add(new Vector2D(x, m_GeometryModel.ColumnBounds.Height / 2d));

            return points;
        }

        /// <summary>
        /// Runs right to left along Height/2 to x = -edgeDistanceLeft - Width/2, raising the inner
        /// points; unlike the right and left builders it keeps its first point.
        /// </summary>
        protected List<Vector2D> getEdgePointsTop()
        {
            var startY = m_GeometryModel.ColumnBounds.Height / 2f;
            var CountingLength = edgeDistanceLeft + m_GeometryModel.ColumnBounds.Width + m_dm_x_6;
            var countOfPoints = (int)(CountingLength / _slicesLength);

            Random r = new Random();

            var realStep = CountingLength / countOfPoints;

            List<Vector2D> points = new List<Vector2D>();

            // (X= w/2+dm   , Y= b/2)
            points.Add(new Vector2D(m_GeometryModel.ColumnBounds.Width / 2d + m_dm_x_6, startY));

            for (int i = 1; i <= countOfPoints - 1; i++)
            {
                var old = points[i - 1];

                Vector2D v = new Vector2D();
                v.X = old.X - realStep;
                var val = r.Next(_minHeight, _maxHeight);
                v.Y = startY + val;
                points.Add(v);
            }

            //n+1 (X=-probereign-w/2,   Y=b/2)
            points.Add(new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2d, startY));
            return points;
        }

        /// <summary>
        /// Runs down the left side from edgeDistanceTop + Height/2 to -m_dm_x_6 - Height/2, pushing
        /// the inner points further left, then drops its first point as getEdgePointsRight does.
        /// </summary>
        protected List<Vector2D> getEdgePointsLeft()
        {
            var CountingLength = m_dm_x_6 + m_GeometryModel.ColumnBounds.Height + edgeDistanceTop;
            var countOfPoints = (int)(CountingLength / _slicesLength);

            Random r = new Random();

            var realStep = CountingLength / countOfPoints;
            List<Vector2D> points = new List<Vector2D>();

            var x = -m_dm_x_6 - m_GeometryModel.ColumnBounds.Width / 2f;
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
            // n+1 (X=-dm-w/2,Y=-dm-b/2)
            points.Add(new Vector2D(x, -m_dm_x_6 - m_GeometryModel.ColumnBounds.Height / 2d));

            return points;
        }
        /// <summary>
        /// Goes left along Height/2 to x = -edgeDistanceLeft - Width/2, up by edgeDistanceTop, then
        /// right to x = -Width/2; from there the polygon closes straight down to the bottom edge's
        /// start.
        /// </summary>
        protected List<Vector2D> getCornerPoint()
        {
            List<Vector2D> points = new List<Vector2D>();
            points.Add(new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2f, m_GeometryModel.ColumnBounds.Height / 2f));
            points.Add(new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2f, edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2f));
            points.Add(new Vector2D(-m_GeometryModel.ColumnBounds.Width / 2f, edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2f));
            return points;
        }

        protected void TransformContour(SlabPlanGeometry geo)
        {
            if (m_GeometryModel.EdgeX == null && m_GeometryModel.EdgeY == null)
            {
                return;
            }

            // The contour is mirrored in X unless EdgeY is Negative (left), and in Y unless EdgeX is
            // Positive (top). A missing edge counts as the default direction.
            int scaleX = (m_GeometryModel.EdgeY == null || m_GeometryModel.EdgeY.Direction == EMathDirection.Negative) ? 1 : -1;
            int scaleY = (m_GeometryModel.EdgeX == null || m_GeometryModel.EdgeX.Direction == EMathDirection.Positive) ? 1 : -1;
            // Only M11 and M22 are set, so values of ±1 flip signs without scaling or shifting;
            // for example, scaleX -1 turns (30, 10) into (-30, 10).
            var transform = new System.Windows.Media.Matrix(scaleX, 0, 0, scaleY, 0, 0);
            foreach (var item in geo.Contour.Points)
            {
                transform.TransformVector2D(item);
            }
        }
    }
}
