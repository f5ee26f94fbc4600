/*
 * Builds the raster plan for an internal column: four lines framing the column at d = dm/2 outside
 * each face, each running oa past both corners, plus one width and one height dimension between
 * them.
 */
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
	internal class RasterStrategy_InternalColumn : RasterBaseStrategy
	{
		public RasterStrategy_InternalColumn(IGeometryModel geometryModel)
			: base(geometryModel)
		{
		}

		#region RasterBaseStrategy 메서드 재정의

		protected override IRasterPlanGeometry CreateGeometry()
		{
			var rasterPlanGeometry = new RasterPlanGeometry();

			// Raster Lines
			var d = m_GeometryModel.dm / 2;
			var oa = m_GeometryModel.dm * d25_Factor;

			// Horizontal
			//			X: -{Width} / 2 - 25 * dMax -> {Width} / 2 + 25 * dMax
			//			Y: -{Height} / 2 - dm / 2
			var l = new Polyline();
			l.Points.Add(new Vector2D(-m_GeometryModel.ColumnBounds.Width / 2 - oa, -m_GeometryModel.ColumnBounds.Height / 2 - d));
			l.Points.Add(new Vector2D(m_GeometryModel.ColumnBounds.Width / 2 + oa, l.Points[0].Y));
			rasterPlanGeometry.RasterLines.Add(l);

			// The second horizontal mirrors the first above the column, at y = h/2 + d.
			l = new Polyline();
			l.Points.Add(new Vector2D(-m_GeometryModel.ColumnBounds.Width / 2 - oa, m_GeometryModel.ColumnBounds.Height / 2 + d));
			l.Points.Add(new Vector2D(m_GeometryModel.ColumnBounds.Width / 2 + oa, l.Points[0].Y));
			rasterPlanGeometry.RasterLines.Add(l);

			// The two verticals sit at x = ∓(w/2 + d) and run from -h/2-oa to h/2+oa. With w=400
			// and dm=20 they lie at x=-210 and x=210.
			l = new Polyline();
			l.Points.Add(new Vector2D(-m_GeometryModel.ColumnBounds.Width / 2 - d, -m_GeometryModel.ColumnBounds.Height / 2 - oa));
			l.Points.Add(new Vector2D(l.Points[0].X, m_GeometryModel.ColumnBounds.Height / 2 + oa));
			rasterPlanGeometry.RasterLines.Add(l);

			l = new Polyline();
			l.Points.Add(new Vector2D(m_GeometryModel.ColumnBounds.Width / 2 + d, -m_GeometryModel.ColumnBounds.Height / 2 - oa));
			l.Points.Add(new Vector2D(l.Points[0].X, m_GeometryModel.ColumnBounds.Height / 2 + oa));
			rasterPlanGeometry.RasterLines.Add(l);

			// Dimension Line
			var dl = new DimensionLine(EIdentifier.ax);
			// ax joins the lower starts of the two verticals, measuring w + dm. The ay dimension
			// below joins the right ends of the two horizontals, measuring h + dm, e.g. 320 for
			// h=300 and dm=20.
			dl.Start = new Vector2D(rasterPlanGeometry.RasterLines[2].Points[0]);
			dl.End = new Vector2D(rasterPlanGeometry.RasterLines[3].Points[0]);
			dl.Distance = 100;
			dl.IsEditable = false;
			rasterPlanGeometry.DimensionLines.Add(dl);

			dl = new DimensionLine(EIdentifier.ay);
			dl.Start = new Vector2D(rasterPlanGeometry.RasterLines[0].Points[1]);
			dl.End = new Vector2D(rasterPlanGeometry.RasterLines[1].Points[1]);
			dl.Distance = 100;
			dl.IsEditable = false;
			rasterPlanGeometry.DimensionLines.Add(dl);

			return rasterPlanGeometry;
		}

		#endregion
	}
}
