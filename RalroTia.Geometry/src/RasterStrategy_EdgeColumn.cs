/*
 * Builds the raster plan for a column on a single edge, chosen by which one of EdgeX or EdgeY is
 * set and by its direction. The top-edge builder computes every layout: one horizontal line below
 * the column, two vertical lines beside it reaching past h/2 by the edge's r, and width and height
 * dimension lines. Bottom turns that result 180°. Left and right first move the model's EdgeY into
 * EdgeX and swap width with height, build a top layout in that frame, restore the edges, then turn
 * it by 90° or 270°. Bottom and left then pass the dimension lines of one ID through a second
 * matrix that also carries a shift.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Geometry
{
	internal class RasterStrategy_EdgeColumn : RasterBaseStrategy
	{
		#region public 메서드

		public RasterStrategy_EdgeColumn(IGeometryModel geometryModel)
			: base(geometryModel)
		{
		}

		/// <summary>
		/// The cast gives null when CreateGeometry returns null, and also when it returns an
		/// IRasterPlanGeometry that is not a RasterPlanGeometry.
		/// </summary>
		public override IRasterPlanGeometry Create()
		{
			return CreateGeometry() as RasterPlanGeometry;
		}

		#endregion

		#region RasterBaseStrategy 메서드 재정의

		protected override IRasterPlanGeometry CreateGeometry()
		{
			var geometryModel = m_GeometryModel;
			// A null model or any location other than Edge gives null. An edge column must have
			// exactly one of EdgeX and EdgeY set; any other combination also ends in null.
			if (geometryModel == null || geometryModel.EdgeType != EColumnLocation.Edge)
				return null;

			if (geometryModel.EdgeX != null && geometryModel.EdgeY == null &&
				geometryModel.EdgeX.Direction == EMathDirection.Positive)
				return CreateRasterPlanGeometry_EdgeTop();
			else if (geometryModel.EdgeX != null && geometryModel.EdgeY == null &&
				geometryModel.EdgeX.Direction == EMathDirection.Negative)
				return CreateRasterPlanGeometry_EdgeBottom();
			else if (geometryModel.EdgeY != null && geometryModel.EdgeX == null &&
				geometryModel.EdgeY.Direction == EMathDirection.Negative)
				return CreateRasterPlanGeometry_EdgeLeft();
			else if (geometryModel.EdgeY != null && geometryModel.EdgeX == null &&
				geometryModel.EdgeY.Direction == EMathDirection.Positive)
				return CreateRasterPlanGeometry_EdgeRight();
			else
				return null;
		}

		#endregion

		#region private 메서드

		/// <summary>
		/// isSwapWidthHeight builds in a frame turned by 90°: Height becomes w, Width becomes h,
		/// and the ax and ay IDs are exchanged. After the caller's rotation, each dimension then
		/// carries the ID of the model axis it measures. Only EdgeX.r is read, which is why the
		/// left and right builders place EdgeY in EdgeX before calling.
		/// </summary>
		protected IRasterPlanGeometry CreateRasterPlanGeometry_EdgeTop(bool isSwapWidthHeight = false)
		{
			var rasterPlanGeometry = new RasterPlanGeometry();

			// Raster Lines
			var w = isSwapWidthHeight ? m_GeometryModel.ColumnBounds.Height : m_GeometryModel.ColumnBounds.Width;
			var h = isSwapWidthHeight ? m_GeometryModel.ColumnBounds.Width : m_GeometryModel.ColumnBounds.Height;
			var d = m_GeometryModel.dm / 2;
			var oa = m_GeometryModel.dm * d25_Factor;

			// Horizontal
			var l = new Polyline();
			// With w=400, h=300 and dm=20 (d=10), the horizontal lies at y=-160 and spans -200-oa
			// to 200+oa; the verticals below stand at x=-210 and x=210.
			l.Points.Add(new Vector2D(-w / 2 - oa, -h / 2 - d));
			l.Points.Add(new Vector2D(w / 2 + oa, l.Points[0].Y));
			rasterPlanGeometry.RasterLines.Add(l);

			// Vertical 1 (Left)
			l = new Polyline();
			l.Points.Add(new Vector2D(-w / 2 - d, -h / 2 - oa));
			// The top end goes past h/2 by EdgeX.r, not by oa as the bottom end does.
			l.Points.Add(new Vector2D(l.Points[0].X, h / 2 + m_GeometryModel.EdgeX.r));
			rasterPlanGeometry.RasterLines.Add(l);

			// Vertical 2 (Right)
			l = new Polyline();
			l.Points.Add(new Vector2D(w / 2 + d, -h / 2 - oa));
			l.Points.Add(new Vector2D(l.Points[0].X, h / 2 + m_GeometryModel.EdgeX.r));
			rasterPlanGeometry.RasterLines.Add(l);

			// Dimension Line
			// 1. Width
			var dl = new DimensionLine(isSwapWidthHeight ? EIdentifier.ay : EIdentifier.ax);
			// The width dimension joins the two verticals' lower starts, so it measures w+2d, e.g.
			// 420 for w=400 and d=10.
			dl.Start = new Vector2D(rasterPlanGeometry.RasterLines[1].Points[0]);
			dl.End = new Vector2D(rasterPlanGeometry.RasterLines[2].Points[0]);
			dl.Distance = 100;
			dl.IsEditable = false;
			rasterPlanGeometry.DimensionLines.Add(dl);

			// 2. Height
			dl = new DimensionLine(isSwapWidthHeight ? EIdentifier.ax : EIdentifier.ay);
			dl.Start = new Vector2D(rasterPlanGeometry.RasterLines[0].Points[1]);
			// The height dimension ends at h/2 plus the smaller of d and EdgeX.r, e.g. at 155 when
			// d=10 and r=5.
			dl.End = new Vector2D(rasterPlanGeometry.RasterLines[0].Points[1].X, h / 2 + Math.Min(d, m_GeometryModel.EdgeX.r));
			dl.Distance = 100;
			dl.IsEditable = false;
			rasterPlanGeometry.DimensionLines.Add(dl);

			return rasterPlanGeometry;
		}

		private IRasterPlanGeometry CreateRasterPlanGeometry_EdgeBottom()
		{
			var rasterPlanGeometry = CreateRasterPlanGeometry_EdgeTop(false);

			// Matrix(-1,0,0,-1,0,0) negates both coordinates, turning the top layout 180° about
			// the origin. Both raster and dimension points are passed through it.
			var rotateMatrix = new Matrix(-1, 0, 0, -1, 0, 0);
			foreach (var item in rasterPlanGeometry.RasterLines)
			{
				var polyline = item as Polyline;
				foreach (var point in polyline.Points)
					rotateMatrix.TransformVector2D(point);
			}
			foreach (var item in rasterPlanGeometry.DimensionLines)
			{
				rotateMatrix.TransformVector2D(item.Start);
				rotateMatrix.TransformVector2D(item.End);
			}
			// Translate appends a shift, so the matrix now negates both coordinates and then adds
			// max(0, dm/2 - EdgeX.r) to Y. With dm=20 that shift is 6 for r=4 and 0 for any r of
			// 10 or more. The combined matrix is applied a second time, to the ay dimension lines
			// only.
			rotateMatrix.Translate(0, Math.Max(0, m_GeometryModel.dm / 2 - m_GeometryModel.EdgeX.r));
			foreach (var item in rasterPlanGeometry.DimensionLines.Where(n => n.ID == EIdentifier.ay))
			{
				rotateMatrix.TransformVector2D(item.Start);
				rotateMatrix.TransformVector2D(item.End);
			}
			return rasterPlanGeometry;
		}

		private IRasterPlanGeometry CreateRasterPlanGeometry_EdgeLeft()
		{
			var geometryModel = m_GeometryModel;
			var temp = geometryModel.EdgeY;
			// EdgeTop reads EdgeX.r, so EdgeY is moved into EdgeX for the call. Afterwards the
			// model is put back to EdgeX null and EdgeY set, the state the dispatcher checked.
			geometryModel.EdgeX = temp;
			geometryModel.EdgeY = null;
			var rasterPlanGeometry = CreateRasterPlanGeometry_EdgeTop(true);
			geometryModel.EdgeX = null;
			geometryModel.EdgeY = temp;

			var rotateMatrix = Matrix.Identity;
			// Rotate appends a 90° rotation to the identity; all raster and dimension points are
			// passed through it.
			rotateMatrix.Rotate(90);

			foreach (var item in rasterPlanGeometry.RasterLines)
			{
				var polyline = item as Polyline;
				foreach (var point in polyline.Points)
					rotateMatrix.TransformVector2D(point);
			}

			foreach (var item in rasterPlanGeometry.DimensionLines)
			{
				rotateMatrix.TransformVector2D(item.Start);
				rotateMatrix.TransformVector2D(item.End);
			}

			// A fresh matrix negates both coordinates and then adds max(0, dm/2 - EdgeY.r) to X.
			// It is applied to the ax dimension lines only, mirroring what the bottom builder does
			// for ay.
			rotateMatrix = new Matrix(-1, 0, 0, -1, 0, 0);
			rotateMatrix.Translate(Math.Max(0, m_GeometryModel.dm / 2 - m_GeometryModel.EdgeY.r), 0);

			foreach (var item in rasterPlanGeometry.DimensionLines.Where(n => n.ID == EIdentifier.ax))
			{
				rotateMatrix.TransformVector2D(item.Start);
				rotateMatrix.TransformVector2D(item.End);
			}

			return rasterPlanGeometry;
		}

		private IRasterPlanGeometry CreateRasterPlanGeometry_EdgeRight()
		{
			var geometryModel = m_GeometryModel;
			var temp = geometryModel.EdgeY;
			geometryModel.EdgeX = temp;
			geometryModel.EdgeY = null;
			var rasterPlanGeometry = CreateRasterPlanGeometry_EdgeTop(true);
			geometryModel.EdgeX = null;
			geometryModel.EdgeY = temp;

			var rotateMatrix = Matrix.Identity;
			rotateMatrix.Rotate(90);
			// WPF multiplies in row-vector order, so the product applies the 180° negation first
			// and the 90° rotation second, 270° in all. No extra shift is applied to any dimension
			// here.
			rotateMatrix = new Matrix(-1, 0, 0, -1, 0, 0) * rotateMatrix;
			foreach (var item in rasterPlanGeometry.RasterLines)
			{
				var polyline = item as Polyline;
				foreach (var point in polyline.Points)
					rotateMatrix.TransformVector2D(point);
			}

			foreach (var item in rasterPlanGeometry.DimensionLines)
			{
				rotateMatrix.TransformVector2D(item.Start);
				rotateMatrix.TransformVector2D(item.End);
			}

			return rasterPlanGeometry;
		}

		#endregion
	}
}
