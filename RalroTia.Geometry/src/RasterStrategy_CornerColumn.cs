/*
 * Builds the raster-line and dimension-line plan for a column whose model reports a corner
 * location, picking one of four corners from the signs of the X and Y edge directions. Only the
 * top-left layout is computed from coordinates: one horizontal and one vertical line set half a
 * bar diameter outside the column faces, plus two dimension lines taken from those lines' ends.
 * The other three corners call the top-left builder and then pass its raster-line points through a
 * WPF mirror or 180° matrix. Both mirrored corners negate the edge angles on the shared model
 * before that call and negate them back after it.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Geometry
{
    internal class RasterStrategy_CornerColumn : RasterBaseStrategy
	{
		public RasterStrategy_CornerColumn(IGeometryModel geometryModel)
			: base(geometryModel)
		{
		}

		#region RasterBaseStrategy 메서드 재정의

		protected override IRasterPlanGeometry CreateGeometry()
		{
			var geometryModel = m_GeometryModel;
			// Returns null for a missing model or for any location other than Corner. Below, a
			// corner also needs both edges set, and any direction pair outside the four listed
			// falls through to null.
			if (geometryModel == null || geometryModel.EdgeType != EColumnLocation.Corner)
				return null;

			if (geometryModel.EdgeX != null && geometryModel.EdgeY != null &&
				geometryModel.EdgeX.Direction == EMathDirection.Positive && geometryModel.EdgeY.Direction == EMathDirection.Negative)
				return CreateRasterPlanGeometry_CornerTopLeft();
			else if (geometryModel.EdgeX != null && geometryModel.EdgeY != null &&
				geometryModel.EdgeX.Direction == EMathDirection.Positive && geometryModel.EdgeY.Direction == EMathDirection.Positive)
				return CreateRasterPlanGeometry_CornerTopRight();
			else if (geometryModel.EdgeY != null && geometryModel.EdgeX != null &&
				geometryModel.EdgeX.Direction == EMathDirection.Negative && geometryModel.EdgeY.Direction == EMathDirection.Negative)
				return CreateRasterPlanGeometry_CornerBottomLeft();
			else if (geometryModel.EdgeY != null && geometryModel.EdgeX != null &&
				geometryModel.EdgeX.Direction == EMathDirection.Negative && geometryModel.EdgeY.Direction == EMathDirection.Positive)
				return CreateRasterPlanGeometry_CornerBottomRight();
			else
				return null;
		}

		/// <summary>
		/// Lines are placed relative to the column centre. With w=400, h=300 and dm=20 (d=10), the
		/// horizontal runs at y=-160 and the vertical at x=210. The horizontal's left end reaches
		/// past the face by EdgeY.r and the vertical's top end by EdgeX.r, while the opposite ends
		/// reach past by oa.
		/// </summary>
		protected IRasterPlanGeometry CreateRasterPlanGeometry_CornerTopLeft()
		{
			var rasterPlanGeometry = new RasterPlanGeometry();

			// Raster Lines
			var w = m_GeometryModel.ColumnBounds.Width;
			var h = m_GeometryModel.ColumnBounds.Height;
			var d = m_GeometryModel.dm / 2;
			var oa = m_GeometryModel.dm * d25_Factor;

			// Horizontal
			var l = new Polyline();
			l.Points.Add(new Vector2D(-w / 2 - m_GeometryModel.EdgeY.r, -h / 2 - d));
			l.Points.Add(new Vector2D(w / 2 + oa, l.Points[0].Y));
			rasterPlanGeometry.RasterLines.Add(l);

			// Vertical
			l = new Polyline();
			l.Points.Add(new Vector2D(w / 2 + d, -h / 2 - oa));
			l.Points.Add(new Vector2D(l.Points[0].X, h / 2 + m_GeometryModel.EdgeX.r));
			rasterPlanGeometry.RasterLines.Add(l);

			// Dimension Line
			var dl = new DimensionLine(EIdentifier.ax);
			// The ax dimension lies at the vertical line's start Y. It runs from the left face
			// minus the smaller of d and EdgeY.r to the vertical line's start; with d=10 and
			// EdgeY.r=5 it starts at x=-205 and ends at x=210.
			dl.Start = new Vector2D(-w / 2 - Math.Min(d, m_GeometryModel.EdgeY.r), rasterPlanGeometry.RasterLines[1].Points[0].Y);
			dl.End = new Vector2D(rasterPlanGeometry.RasterLines[1].Points[0]);
			dl.Distance = 100;
			dl.IsEditable = false;
			rasterPlanGeometry.DimensionLines.Add(dl);

			dl = new DimensionLine(EIdentifier.ay);
			// The ay dimension starts at the horizontal's right end and ends, on the same X, at
			// h/2 plus the smaller of d and EdgeX.r.
			dl.Start = new Vector2D(rasterPlanGeometry.RasterLines[0].Points[1]);
			dl.End = new Vector2D(rasterPlanGeometry.RasterLines[0].Points[1].X, h / 2 + Math.Min(d, m_GeometryModel.EdgeX.r));
			dl.Distance = 100;
			dl.IsEditable = false;
			rasterPlanGeometry.DimensionLines.Add(dl);

			return rasterPlanGeometry;
		}

		private IRasterPlanGeometry CreateRasterPlanGeometry_CornerTopRight()
		{
			var geometryModel = m_GeometryModel;
			// Edge angles on the shared model are negated before building and negated back right
			// after, so the model holds its original angles once this returns normally.
			geometryModel.EdgeX.Angle *= -1;
			geometryModel.EdgeY.Angle *= -1;
			var rasterPlanGeometry = CreateRasterPlanGeometry_CornerTopLeft();
			geometryModel.EdgeX.Angle *= -1;
			geometryModel.EdgeY.Angle *= -1;
			// Matrix(-1,0,0,1,0,0) flips the sign of X. Only raster-line points are passed through
			// it; dimension lines stay as the top-left builder made them.
			var mirrorMatrix = new Matrix(-1, 0, 0, 1, 0, 0);
			foreach (var item in rasterPlanGeometry.RasterLines)
			{
				var polyline = item as Polyline;
				foreach (var point in polyline.Points)
					mirrorMatrix.TransformVector2D(point);
			}
			return rasterPlanGeometry;
		}

		private IRasterPlanGeometry CreateRasterPlanGeometry_CornerBottomLeft()
		{
			var geometryModel = m_GeometryModel;
			geometryModel.EdgeX.Angle *= -1;
			geometryModel.EdgeY.Angle *= -1;
			var rasterPlanGeometry = CreateRasterPlanGeometry_CornerTopLeft();
			geometryModel.EdgeX.Angle *= -1;
			geometryModel.EdgeY.Angle *= -1;
			// Matrix(1,0,0,-1,0,0) flips the sign of Y and, as with the top-right corner, is
			// applied to raster-line points only.
			var mirrorMatrix = new Matrix(1, 0, 0, -1, 0, 0);
			foreach (var item in rasterPlanGeometry.RasterLines)
			{
				var polyline = item as Polyline;
				foreach (var point in polyline.Points)
					mirrorMatrix.TransformVector2D(point);
			}
			return rasterPlanGeometry;
		}

		private IRasterPlanGeometry CreateRasterPlanGeometry_CornerBottomRight()
		{
			var rasterPlanGeometry = CreateRasterPlanGeometry_CornerTopLeft();
			// Matrix(-1,0,0,-1,0,0) negates both coordinates, a 180° turn about the origin. Unlike
			// the mirrored corners, the edge angles are not touched here.
			var rotateMatrix = new Matrix(-1, 0, 0, -1, 0, 0);
			foreach (var item in rasterPlanGeometry.RasterLines)
			{
				var polyline = item as Polyline;
				foreach (var point in polyline.Points)
					rotateMatrix.TransformVector2D(point);
			}
			return rasterPlanGeometry;
		}
		#endregion
	}
}
