/*
 * Builds the plan geometry for an L-shaped internal-corner column whose two legs are both
 * LengthOfInfluence long and Wallthickness thick. CreateGeometry lays out the contour, four
 * 200-long help-line stubs and four dimension lines around the origin. TransformContour then
 * mirrors the contour and help lines. ColumnBaseStrategy.Create later mirrors the dimension lines
 * with the same edge-based matrix, so all parts land in the same quadrant.
 */
using SellaVia.Math;

namespace RalroTia.Geometry
{
    using System.Windows;
    using System.Windows.Media;
    using RalroTia.Contracts;

    class ColumnInternalCornerStrategy : ColumnBaseStrategy
    {
        public ColumnInternalCornerStrategy(IGeometryModel geometryModel) : base(geometryModel) { }

        protected override IColumnPlanGeometry CreateGeometry()
        {
            IColumnInternalCornerModel model = this.m_GeometryModel as IColumnInternalCornerModel;
            ColumnPlanGeometry geo = new ColumnPlanGeometry();
            if(model == null)
            { return null; }

            Polygon contour = new Polygon();
            // d is half the leg length and d1 equals it, so the corner is square.
            // LengthOfInfluence 1000 and Wallthickness 200 give the contour (-500,-500),
            // (500,-500), (500,500), (300,500), (300,-300), (-500,-300).
            double d = model.LengthOfInfluence / 2;
            double d1 = d;

            // Two stubs run +200 in y from the free end of the right leg, at x = d - t and x = d.
            // The other two run -200 in x from the free end of the bottom leg, at y = -d and y =
            // -d + t.
            Polyline helpl = new Polyline();
            helpl.Points.Add(new Vector2D(d - model.Wallthickness, d1));
            helpl.Points.Add(new Vector2D(d - model.Wallthickness, d1 + 200));
            geo.HelpLines.Add(helpl);
            helpl = new Polyline();
            helpl.Points.Add(new Vector2D(d, d1));
            helpl.Points.Add(new Vector2D(d, d1 + 200));
            geo.HelpLines.Add(helpl);
            helpl = new Polyline();
            helpl.Points.Add(new Vector2D(-d, -d1));
            helpl.Points.Add(new Vector2D(-d - 200, -d1));
            geo.HelpLines.Add(helpl);
            helpl = new Polyline();
            helpl.Points.Add(new Vector2D(-d, -d1 + model.Wallthickness));
            helpl.Points.Add(new Vector2D(-d - 200, -d1 + model.Wallthickness));
            geo.HelpLines.Add(helpl);
            
            contour.Points.Add(new Vector2D(-d, -d1));
            contour.Points.Add(new Vector2D(d, -d1));
            contour.Points.Add(new Vector2D(d, d1));
            contour.Points.Add(new Vector2D(d - model.Wallthickness, d1));
            contour.Points.Add(new Vector2D(d - model.Wallthickness, -d1 + model.Wallthickness));
            contour.Points.Add(new Vector2D(-d, -d1 + model.Wallthickness));
            geo.Contour = contour;

            // Dimensions index the contour by vertex. 0→1 and 1→2 are the outer leg lengths and
            // are locked when IsAutoEffectiveLength is set. 2→3 and 5→0 cross the leg ends as
            // thickness dimensions at Distance 300.
            DimensionLine dim = new DimensionLine(EIdentifier.LengthOfInfluence);
            dim.Start = new Vector2D(contour.Points[0]);
            dim.End = new Vector2D(contour.Points[1]);
            dim.Distance = 100;
            dim.IsEditable = !m_GeometryModel.IsAutoEffectiveLength;
            geo.DimensionLines.Add(dim);

            dim = new DimensionLine(EIdentifier.Wallthickness);
            dim.Start = new Vector2D(contour.Points[2]);
            dim.End = new Vector2D(contour.Points[3]);
            dim.Distance = 300;
            dim.IsEditable = true;
            geo.DimensionLines.Add(dim);

            dim = new DimensionLine(EIdentifier.LengthOfInfluence);
            dim.Start = new Vector2D(contour.Points[1]);
            dim.End = new Vector2D(contour.Points[2]);
            dim.Distance = 100;
            dim.IsEditable = !m_GeometryModel.IsAutoEffectiveLength;
            geo.DimensionLines.Add(dim);

            dim = new DimensionLine(EIdentifier.Wallthickness);
            dim.Start = new Vector2D(contour.Points[5]);
            dim.End = new Vector2D(contour.Points[0]);
            dim.Distance = 300;
            dim.IsEditable = true;
            geo.DimensionLines.Add(dim);

            this.TransformContour(geo);
            return geo;
        }

        /// <summary>
        /// Uses the same sign rule as TransformDimLines. For example, EdgeY Positive with EdgeX
        /// absent gives x = -1, y = 1 and negates every x coordinate. Both signs -1 turn the L by
        /// 180 degrees about the origin.
        /// </summary>
        protected void TransformContour(ColumnPlanGeometry geo)
        {
            if(m_GeometryModel.EdgeX == null && m_GeometryModel.EdgeY == null)
            { return; }
            int x = m_GeometryModel.EdgeY == null || m_GeometryModel.EdgeY.Direction == EMathDirection.Negative ? 1 : -1;
            int y = m_GeometryModel.EdgeX == null || m_GeometryModel.EdgeX.Direction == EMathDirection.Positive ? 1 : -1;
            Matrix matrix = new Matrix(x, 0, 0, y, 0, 0);
            foreach(Vector2D v in geo.Contour.Points)
            {
                matrix.TransformVector2D(v);
            }

            foreach(Polyline line in geo.HelpLines)
            {
                foreach(Vector2D v in line.Points)
                {
                    matrix.TransformVector2D(v);
                }
            }
        }
    }
}
