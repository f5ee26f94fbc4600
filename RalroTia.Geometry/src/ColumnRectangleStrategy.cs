/*
 * Builds plan geometry for a rectangular column centred on the origin, with width and height
 * dimensions and an edge-distance dimension for each edge the model has. Edge dimensions start at
 * contour corners. ColumnBaseStrategy.Create mirrors all dimension lines afterwards by the edge
 * directions.
 */
using SellaVia.Math;

namespace RalroTia.Geometry
{
    using System.Windows;
    using System.Windows.Media;
    using RalroTia.Contracts;

    class ColumnRectangleStrategy : ColumnBaseStrategy
    {
        public ColumnRectangleStrategy(IGeometryModel geometryModel) : base(geometryModel) { }

        protected override IColumnPlanGeometry CreateGeometry()
        {
            IColumnRectangleModel model = this.m_GeometryModel as IColumnRectangleModel;
            ColumnPlanGeometry geo = new ColumnPlanGeometry();
            if(model == null)
            { return null; }

            Polygon contour = new Polygon();
            // Half sizes: model.x 400 and model.y 300 give corners (-200,-150), (200,-150),
            // (200,150), (-200,150) in that order, which the dimensions below index.
            double x = model.x / 2;
            double y = model.y / 2;
            contour.Points.Add(new Vector2D(-x, -y));
            contour.Points.Add(new Vector2D(x, -y));
            contour.Points.Add(new Vector2D(x, y));
            contour.Points.Add(new Vector2D(-x, y));
            geo.Contour = contour;

            DimensionLine dim = new DimensionLine(EIdentifier.ColumnWidth);
            dim.Start = new Vector2D(contour.Points[0]);
            dim.End = new Vector2D(contour.Points[1]);
            dim.Distance = 100;
            dim.IsEditable = true;
            geo.DimensionLines.Add(dim);

            dim = new DimensionLine(EIdentifier.ColumnHeight);
            dim.Start = new Vector2D(contour.Points[1]);
            dim.End = new Vector2D(contour.Points[2]);
            dim.Distance = 100;
            dim.IsEditable = true;
            geo.DimensionLines.Add(dim);

            if(model.EdgeY != null)
            {
                dim = new DimensionLine(EIdentifier.EdgeDistanceHorizontal);
                dim.Start = new Vector2D(contour.Points[0]);
                dim.End = new Vector2D(contour.Points[0]);
                if(model.EdgeY.r >= 0)
                {
                    dim.Start.Translate(-model.EdgeY.r, 0);
                }
                else
                {
                    dim.Start.Translate(0, -dimLineHeight);
                    dim.End.Translate(-model.EdgeY.r, -dimLineHeight);
                }
                dim.Distance = 100;
                dim.IsEditable = true;
                geo.DimensionLines.Add(dim);
            }
            if(model.EdgeX != null)
            {
                dim = new DimensionLine(EIdentifier.EdgeDistanceVertical);
                dim.Start = new Vector2D(contour.Points[2]);
                dim.End = new Vector2D(contour.Points[2]);
                // From corner 2, r = 80 gives (200,150) to (200,230). A negative r shifts both
                // ends 213.75 in +x and puts the start at the corner's y plus r.
                if(model.EdgeX.r >= 0)
                {
                    dim.End.Translate(0, model.EdgeX.r);
                }
                else
                {
                    dim.End.Translate(dimLineHeight, 0);
                    dim.Start.Translate(dimLineHeight, model.EdgeX.r);
                }
                dim.Distance = 100;
                dim.IsEditable = true;
                geo.DimensionLines.Add(dim);
            }

            return geo;
        }
    }

}
