/*
 * Builds raster and dimension lines for a column at a re-entrant corner. Four lines frame the
 * column on all sides, the part lying in the filled corner is cut away, and two dimension lines
 * span the frame. As with the wall corner, CreateGeometry picks the corner from the edge
 * directions and the top-left layout is built once. The other corners mirror its raster lines, and
 * RasterBaseStrategy.Create mirrors the dimension lines afterwards.
 */
using System;
using RalroTia.Contracts;
using SellaVia.Math;

namespace RalroTia.Geometry
{
    internal class RasterStrategy_ReentrantCorner : RasterBaseStrategy
    {
        public RasterStrategy_ReentrantCorner(IGeometryModel geometryModel) : base(geometryModel) { }

        /// <summary>
        /// Only serves re-entrant corner columns; it returns null for any other edge type or for an
        /// edge pair that is not one of the four Positive/Negative combinations.
        /// </summary>
        protected override IRasterPlanGeometry CreateGeometry()
        {
            #region Check Arguments
            var otm = m_GeometryModel as IGeometryModel;
            if (otm == null || otm.EdgeType != EColumnLocation.ReentrantCorner)
                return null;
            #endregion
            if (otm.EdgeX != null && otm.EdgeY != null && otm.EdgeX.Direction == EMathDirection.Positive && otm.EdgeY.Direction == EMathDirection.Negative)
                return CreateRasterPlanGeometry_CornerTopLeft();
            else if (otm.EdgeX != null && otm.EdgeY != null && otm.EdgeX.Direction == EMathDirection.Positive && otm.EdgeY.Direction == EMathDirection.Positive)
                return CreateRasterPlanGeometry_CornerTopRight();
            else if (otm.EdgeY != null && otm.EdgeX != null && otm.EdgeX.Direction == EMathDirection.Negative && otm.EdgeY.Direction == EMathDirection.Negative)
                return CreateRasterPlanGeometry_CornerBottomLeft();
            else if (otm.EdgeY != null && otm.EdgeX != null && otm.EdgeX.Direction == EMathDirection.Negative && otm.EdgeY.Direction == EMathDirection.Positive)
                return CreateRasterPlanGeometry_CornerBottomRight();
            return null;            
        }

        /// <summary>
        /// Virtual, so a subclass can change the base layout, and the three mirrored corners call
        /// through it. Lines are added in the order top, bottom, left, right, and the dimension
        /// lines below read them by those indices after the cut.
        /// </summary>
        protected virtual IRasterPlanGeometry CreateRasterPlanGeometry_CornerTopLeft()
        {
            // Transversal lines are created dx
            // Longitudinal lines are created dy
            RasterPlanGeometry geo = new RasterPlanGeometry();
            double dExtension = m_GeometryModel.dm / 2.0;   // Extension
            double dm_25 = m_GeometryModel.dm * d25_Factor;   // d25 dimension
            // transversal line at top
            Polyline item = new Polyline();
            // Every line sits dm/2 outside a face and reaches dm*2.5 past both ends. For example,
            // width 400, height 300 and dm 200 give top (-700,-250)-(700,-250), bottom at y 250,
            // left at x -300 and right at x 300, with both side lines running from y -650 to 650.
            item.Points.Add(new Vector2D(-m_GeometryModel.ColumnBounds.Width / 2 - dm_25, -m_GeometryModel.ColumnBounds.Height / 2 - dExtension));
            item.Points.Add(new Vector2D(m_GeometryModel.ColumnBounds.Width / 2 + dm_25, item.Points[0].Y));
            geo.RasterLines.Add(item);

            // transversal line at bottom
            item = new Polyline();
            item.Points.Add(new Vector2D(-m_GeometryModel.ColumnBounds.Width / 2 - dm_25, m_GeometryModel.ColumnBounds.Height / 2 + dExtension));
            item.Points.Add(new Vector2D(m_GeometryModel.ColumnBounds.Width / 2 + dm_25, item.Points[0].Y));
            geo.RasterLines.Add(item);

            // longitudinal line at left
            item = new Polyline();
            item.Points.Add(new Vector2D(-m_GeometryModel.ColumnBounds.Width / 2 - dExtension, -m_GeometryModel.ColumnBounds.Height / 2 - dm_25));
            item.Points.Add(new Vector2D(item.Points[0].X, m_GeometryModel.ColumnBounds.Height / 2 + dm_25));
            geo.RasterLines.Add(item);

            // longitudinal line at right
            item = new Polyline();
            item.Points.Add(new Vector2D(m_GeometryModel.ColumnBounds.Width / 2 + dExtension, -m_GeometryModel.ColumnBounds.Height / 2 - dm_25));
            item.Points.Add(new Vector2D(item.Points[0].X, m_GeometryModel.ColumnBounds.Height / 2 + dm_25));
            geo.RasterLines.Add(item);

            #region Cut at the filled corner
            double cornerOffset = .0001;
            // The corner point sits EdgeY.r to the left of the left face and EdgeX.r beyond y =
            // height/2, moved by cornerOffset in +x and +y. For example, EdgeY.r 150 and EdgeX.r
            // 100 with the sizes above give (-349.9999, 250.0001).
            Vector2D cornerPoint = new Vector2D(-m_GeometryModel.ColumnBounds.Width / 2 - (m_GeometryModel.EdgeY.r - cornerOffset), m_GeometryModel.ColumnBounds.Height / 2 + (m_GeometryModel.EdgeX.r + cornerOffset));
            // Twice the larger bound plus twice dm*2.5 is longer than any raster line: 2 * (400 +
            // 500) = 1800, against at most 1400 in the example.
            double cornerOverlapLength = 2 * (Math.Max(m_GeometryModel.ColumnBounds.Width, m_GeometryModel.ColumnBounds.Height) + dm_25);
            CutOutTheCorner(ref geo, cornerPoint, cornerOverlapLength);
            #endregion

            #region Draw Dimension Lines
            // vertical dimension line:
            DimensionLine dim = new DimensionLine(EIdentifier.ax);
            // ax runs between the first points of the left and right lines, which are width + dm
            // apart: (-300,-650) to (300,-650), 600 long in the example.
            dim.Start = new Vector2D(geo.RasterLines[2].Points[0]);
            dim.End = new Vector2D(geo.RasterLines[3].Points[0]);
            dim.Distance = 100;
            dim.IsEditable = false;
            geo.DimensionLines.Add(dim);
            // horizontal dimension line
            dim = new DimensionLine(EIdentifier.ay);
            // ay runs between the second points of the top and bottom lines, which are height + dm
            // apart: (700,-250) to (700,250), 500 long.
            dim.Start = new Vector2D(geo.RasterLines[0].Points[1]);
            dim.End = new Vector2D(geo.RasterLines[1].Points[1]);
            dim.Distance = 100;
            dim.IsEditable = false;
            geo.DimensionLines.Add(dim);
            #endregion
            return geo;
        }

        /// <summary>
        /// Mirrors x, negating both edge angles around the base build and restoring them
        /// afterwards.
        /// </summary>
        private IRasterPlanGeometry CreateRasterPlanGeometry_CornerTopRight()
        {
            // 90° = 0°, 0° = 90° rotation of line is enough
            m_GeometryModel.EdgeX.Angle = m_GeometryModel.EdgeX.Angle * -1;
            m_GeometryModel.EdgeY.Angle = m_GeometryModel.EdgeY.Angle * -1;
            var geo = CreateRasterPlanGeometry_CornerTopLeft();
            m_GeometryModel.EdgeX.Angle = m_GeometryModel.EdgeX.Angle * -1;
            m_GeometryModel.EdgeY.Angle = m_GeometryModel.EdgeY.Angle * -1;
            #region Transform all Lines horizontaly
            System.Windows.Media.Matrix mat = new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0);
            foreach (var line in geo.RasterLines)
            {
                foreach (var point in line.Points)
                    mat.TransformVector2D(point);
            }
            #endregion
            return geo;
        }
        /// <summary>
        /// Mirrors y, using the same temporary angle negation.
        /// </summary>
        private IRasterPlanGeometry CreateRasterPlanGeometry_CornerBottomLeft()
        {
            // 0° = 180°, 90° = 270° rotation of line is enough
            m_GeometryModel.EdgeX.Angle = m_GeometryModel.EdgeX.Angle * -1;
            m_GeometryModel.EdgeY.Angle = m_GeometryModel.EdgeY.Angle * -1;
            var geo = CreateRasterPlanGeometry_CornerTopLeft();
            m_GeometryModel.EdgeX.Angle = m_GeometryModel.EdgeX.Angle * -1;
            m_GeometryModel.EdgeY.Angle = m_GeometryModel.EdgeY.Angle * -1;
            #region Transform all Lines verticaly
            System.Windows.Media.Matrix mat = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);
            foreach (var line in geo.RasterLines)
            {
                foreach (var point in line.Points)
                    mat.TransformVector2D(point);
            }
            #endregion
            return geo;
        }
        /// <summary>
        /// Mirrors both axes without touching the edge angles.
        /// </summary>
        private IRasterPlanGeometry CreateRasterPlanGeometry_CornerBottomRight()
        {
            var geo = CreateRasterPlanGeometry_CornerTopLeft();
            #region Transform all Lines verticaly and horizontaly
            System.Windows.Media.Matrix mat = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var line in geo.RasterLines)
            {
                foreach (var point in line.Points)
                    mat.TransformVector2D(point);
            }
            #endregion
            return geo;
        }

        /// <summary>
        /// Cuts every raster line against two rays from cornerVector, one toward -x and one toward
        /// +y, each vectorLength long, using VectorGeo.LineTrimMidOrDelete. When that call returns
        /// true, the line is replaced by up to two pieces, cut[0]-cut[1] and cut[2]-cut[3]. Each
        /// piece is kept only if both of its ends are set, so a fully removed line leaves nothing.
        /// When the call returns false, the line is kept unchanged. Only raster lines are copied
        /// into the new geometry, which then replaces geo through ref.
        /// </summary>
        protected void CutOutTheCorner(ref RasterPlanGeometry geo, Vector2D cornerVector, double vectorLength)
        {
            if (geo == null)
                return;
            RasterPlanGeometry tempGeo = new RasterPlanGeometry();
            Vector2D VectorHor = new Vector2D(-1, 0);
            Vector2D VectorVer = new Vector2D(0, 1);
            foreach (var line in geo.RasterLines)
            {
                Vector2D[] cut = new Vector2D[4];
                if (VectorGeo.LineTrimMidOrDelete(line.Points[0], line.Points[1], cornerVector, VectorHor, vectorLength, cornerVector, VectorVer, vectorLength, ref cut))
                {
                    if (cut[0] != null && cut[1] != null)
                    {
                        Polyline line1 = new Polyline();
                        line1.Points.Add(cut[0]);
                        line1.Points.Add(cut[1]);
                        tempGeo.RasterLines.Add(line1);
                    }
                    if (cut[2] != null && cut[3] != null)
                    {
                        Polyline line2 = new Polyline();
                        line2.Points.Add(cut[2]);
                        line2.Points.Add(cut[3]);
                        tempGeo.RasterLines.Add(line2);
                    }
                }
                else
                {
                    tempGeo.RasterLines.Add(line);
                }
            }
            geo = tempGeo;
        }
    }


}
