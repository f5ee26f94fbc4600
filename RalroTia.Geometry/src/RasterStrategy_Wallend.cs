/*
 * Builds the raster plan for a column at a wall end, choosing top, bottom, left or right from
 * which one of EdgeX or EdgeY is set and from its direction. Every layout comes from the top
 * builder: a horizontal line below the column and two verticals beside it that stop at the
 * column's far face, with width and height dimensions. Bottom turns that layout 180°, while left
 * and right build it with width and height swapped and turn it by 90° or 270°. Bottom and left
 * also pass one dimension through a second matrix carrying a fixed dm/2 shift. Left and right move
 * EdgeY into EdgeX on the shared model around the inner call and restore it afterwards.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Raster 생성 전략으로
    /// 벽체 단부 단면(?)의 Raster를 생성하는 클래스
    /// </summary>
    internal class RasterStrategy_Wallend : RasterBaseStrategy
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="geometryModel">형상 모델</param>
		public RasterStrategy_Wallend(IGeometryModel geometryModel)
			: base(geometryModel)
		{
		}

		#region public 메서드

		/// <summary>
		/// RasterBaseStrategy 메서드 재정의.
		/// </summary>
		/// <returns><see cref="RasterPlanGeometry"/></returns>
		public override IRasterPlanGeometry Create()
		{
			// The as cast yields null for a null result, and also for an IRasterPlanGeometry of
			// another type.
			return CreateGeometry() as RasterPlanGeometry;
		}

		#endregion

		#region RasterBaseStrategy 메서드 재정의

		/// <summary>
		/// RasterBaseStrategy 메서드 재정의
		/// </summary>
		/// <returns><see cref="IRasterPlanGeometry"/></returns>
		protected override IRasterPlanGeometry CreateGeometry()
		{
			var geometryModel = m_GeometryModel;
			// Returns null unless the location is WallEnd and exactly one of EdgeX and EdgeY is
			// set, with a direction one of the branches below matches.
			if (geometryModel == null || geometryModel.EdgeType != EColumnLocation.WallEnd)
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

		protected IRasterPlanGeometry CreateRasterPlanGeometry_EdgeTop(bool isSwapWidthHeight = false)
		{
			var rasterPlanGeometry = new RasterPlanGeometry();

			// Raster Lines
			var w = isSwapWidthHeight ? m_GeometryModel.ColumnBounds.Height : m_GeometryModel.ColumnBounds.Width;
			var h = isSwapWidthHeight ? m_GeometryModel.ColumnBounds.Width : m_GeometryModel.ColumnBounds.Height;
			var d = m_GeometryModel.dm / 2;
			var oa = m_GeometryModel.dm * d25_Factor;

			// 1. Horizontal
			//	X: -{Width} / 2 - 25 * dMax -> {Width} / 2 + 25 * dMax
			//	Y: -{Height} / 2 - dm / 2
			var l = new Polyline();
			// With w=400, h=300 and dm=20 (d=10), this line runs at y=-160 from -200-oa to 200+oa.
			l.Points.Add(new Vector2D(-w / 2 - oa, -h / 2 - d));
			l.Points.Add(new Vector2D(w / 2 + oa, l.Points[0].Y));
			rasterPlanGeometry.RasterLines.Add(l);

			// 2. Vertical 1 (Left)
			l = new Polyline();
			l.Points.Add(new Vector2D(-w / 2 - d, -h / 2 - oa));
			// Unlike the edge-column version, the verticals end exactly at h/2 and no edge r is
			// read, so this builder uses neither EdgeX nor EdgeY.
			l.Points.Add(new Vector2D(l.Points[0].X, h / 2));
			rasterPlanGeometry.RasterLines.Add(l);

			// 3. Vertical 2 (Right)
			l = new Polyline();
			l.Points.Add(new Vector2D(w / 2 + d, -h / 2 - oa));
			l.Points.Add(new Vector2D(l.Points[0].X, h / 2));
			rasterPlanGeometry.RasterLines.Add(l);

			// Dimension Line
			// 1. Width
			var dl = new DimensionLine(isSwapWidthHeight ? EIdentifier.ay : EIdentifier.ax);
			// Width spans the two verticals' starts, w + 2d, e.g. 420 for w=400 and d=10.
			dl.Start = new Vector2D(rasterPlanGeometry.RasterLines[1].Points[0]);
			dl.End = new Vector2D(rasterPlanGeometry.RasterLines[2].Points[0]);
			dl.Distance = 100;
			dl.IsEditable = false;
			rasterPlanGeometry.DimensionLines.Add(dl);

			// 2. Height
			dl = new DimensionLine(isSwapWidthHeight ? EIdentifier.ax : EIdentifier.ay);
			dl.Start = new Vector2D(rasterPlanGeometry.RasterLines[0].Points[1]);
			// Height runs from the horizontal's right end at -h/2-d up to h/2, a length of h + d,
			// which is 310 in the example.
			dl.End = new Vector2D(rasterPlanGeometry.RasterLines[0].Points[1].X, h / 2);
			dl.Distance = 100;
			dl.IsEditable = false;
			rasterPlanGeometry.DimensionLines.Add(dl);

			return rasterPlanGeometry;
		}

		private IRasterPlanGeometry CreateRasterPlanGeometry_EdgeBottom()
		{
			var rasterPlanGeometry = CreateRasterPlanGeometry_EdgeTop(false);
			// Negating both coordinates turns the top layout 180° about the origin, for raster and
			// dimension points alike.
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
			// Translate appends a fixed dm/2 shift in Y (10 for dm=20) after the negation. This
			// combined matrix is applied again to the ay dimension lines only.
			rotateMatrix.Translate(0, m_GeometryModel.dm / 2);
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
			// EdgeY sits in EdgeX only for the duration of the call. Afterwards EdgeX is null and
			// EdgeY is restored, matching what the dispatcher required.
			geometryModel.EdgeX = temp;
			geometryModel.EdgeY = null;
			var rasterPlanGeometry = CreateRasterPlanGeometry_EdgeTop(true);
			geometryModel.EdgeX = null;
			geometryModel.EdgeY = temp;

			var rotateMatrix = Matrix.Identity;
			// Rotate(90) appended to the identity gives a pure quarter turn, applied to all raster
			// and dimension points.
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

			// The replacement matrix negates both coordinates, then adds dm/2 to X, and touches
			// only the ax dimension lines.
			rotateMatrix = new Matrix(-1, 0, 0, -1, 0, 0);
			rotateMatrix.Translate(m_GeometryModel.dm / 2, 0);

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
			// In WPF's row-vector order the product applies the 180° negation and then the 90°
			// rotation, a 270° turn in all, with no later shift on any dimension.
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
