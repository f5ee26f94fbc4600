/*
 * Builds raster and dimension lines for a column at a wall corner. CreateGeometry picks one of
 * four corners from the directions of EdgeX and EdgeY. Every case builds the top-left layout, and
 * the other three mirror its raster lines across the x axis, the y axis or both. Dimension lines
 * are not mirrored here because RasterBaseStrategy.Create mirrors them afterwards using the same
 * axis choice.
 */
using RalroTia.Contracts;
using SellaVia.Math;
using System.Windows.Media;

namespace RalroTia.Geometry
{
    internal class RasterStrategy_InternalCorner : RasterBaseStrategy
    {
        public RasterStrategy_InternalCorner(IGeometryModel geometryModel) : base(geometryModel) { }

        protected override IRasterPlanGeometry CreateGeometry()
        {
            #region Check Arguments            
            var otm = m_GeometryModel;
            if (otm == null || otm.EdgeType != EColumnLocation.WallCorner)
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
            // Reached when EdgeX or EdgeY is null, since every branch above needs both edges.
            return null;            
        }

        /// <summary>
        /// Draws two lines around column bounds centered on the origin. The first lies at y =
        /// -height/2 - dm/2 and runs from x = -width/2 to width/2 + dm*2.5. The second lies at x =
        /// width/2 + dm/2 and runs from y = -height/2 - dm*2.5 to height/2. For example, width 400,
        /// height 300 and dm 200 give (-200,-250)-(700,-250) and (300,-650)-(300,150).
        /// </summary>
        protected IRasterPlanGeometry CreateRasterPlanGeometry_CornerTopLeft()
        {
            // Transversal lines are created Width
            // Longitudinal lines are created Height
            RasterPlanGeometry geo = new RasterPlanGeometry();
            #region Create raster geometry:
            double width = m_GeometryModel.ColumnBounds.Width;
            double height = m_GeometryModel.ColumnBounds.Height;
            double dExtension = m_GeometryModel.dm / 2.0;   // Extension
            // Despite its name, this local holds dm * 2.5, not dm.
            double dm = m_GeometryModel.dm * d25_Factor;   // d25 dimension
            // transversal line at top
            Polyline item = new Polyline();
            item.Points.Add(new Vector2D(-width / 2, -height / 2 - dExtension));
            item.Points.Add(new Vector2D(width / 2 + dm, item.Points[0].Y));
            geo.RasterLines.Add(item);            
            // longitudinal line at right
            item = new Polyline();
            item.Points.Add(new Vector2D(width / 2 + dExtension, -height / 2 - dm));
            item.Points.Add(new Vector2D(item.Points[0].X, height / 2));
            geo.RasterLines.Add(item);            
            // vertical dimension line:
            DimensionLine dim = new DimensionLine(EIdentifier.ax);
            // ax runs from the left face to the second line's start, at that start's height; in
            // the example that is (-200,-650) to (300,-650), 500 long.
            dim.Start = new Vector2D(-width / 2, geo.RasterLines[1].Points[0].Y);
            dim.End = new Vector2D(geo.RasterLines[1].Points[0]);
            dim.Distance = 100;
            dim.IsEditable = false;
            geo.DimensionLines.Add(dim);
            // horizontal dimension line
            dim = new DimensionLine(EIdentifier.ay);
            // ay runs along the first line's end x, from that line to y = height/2; in the example
            // that is (700,-250) to (700,150), 400 long.
            dim.Start = new Vector2D(geo.RasterLines[0].Points[1]);
            dim.End = new Vector2D(geo.RasterLines[0].Points[1].X, height / 2);
            dim.Distance = 100;
            dim.IsEditable = false;
            geo.DimensionLines.Add(dim);
            #endregion

            return geo;
        }

        /// <summary>
        /// Mirrors x. Edge angles are negated around the build and negated back afterwards, so the
        /// model ends with its original angles.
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
            // Only raster lines are flipped here. The dimension lines get their x flip from
            // TransformDimLines, which also swaps them because only one axis is mirrored.
            Matrix mat = new Matrix(-1, 0, 0, 1, 0, 0);
            foreach (var line in geo.RasterLines)
            {
                foreach (var point in line.Points)
                    mat.TransformVector2D(point);
            }
            #endregion
            return geo;
        }
        /// <summary>
        /// Mirrors y, using the same temporary angle negation as the top-right case.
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
            Matrix mat = new Matrix(1, 0, 0, -1, 0, 0);
            foreach (var line in geo.RasterLines)
            {
                foreach (var point in line.Points)
                    mat.TransformVector2D(point);
            }
            #endregion
            return geo;
        }
        /// <summary>
        /// Mirrors both axes without any angle negation. TransformDimLines then flips both
        /// dimension lines without swapping them.
        /// </summary>
        private IRasterPlanGeometry CreateRasterPlanGeometry_CornerBottomRight()
        {
            var geo = CreateRasterPlanGeometry_CornerTopLeft();
            #region Transform all Lines verticaly and horizontaly
            Matrix mat = new Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var line in geo.RasterLines)
            {
                foreach (var point in line.Points)
                    mat.TransformVector2D(point);
            }
            #endregion
            return geo;
        }
    }
}
