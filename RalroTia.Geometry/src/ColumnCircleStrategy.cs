/*
 * Builds the plan geometry for a round column: a 32-vertex polygon approximating the circle, a
 * diameter dimension, and an edge-distance dimension for each edge the model has.
 * ColumnBaseStrategy.Create runs it and then mirrors the dimension lines by the edge directions.
 */
using SellaVia.Math;

namespace RalroTia.Geometry
{
    using System.Windows;
    using System.Windows.Media;
    using RalroTia.Contracts;

    class ColumnCircleStrategy : ColumnBaseStrategy
    {
        public ColumnCircleStrategy(IGeometryModel geometryModel) : base(geometryModel) { }

        /// <summary>
        /// Returns null when the model is not an IColumnCircleModel. Create passes that null
        /// through, because TransformDimLines returns early on a null geometry.
        /// </summary>
        protected override IColumnPlanGeometry CreateGeometry()
        {
            IColumnCircleModel model = this.m_GeometryModel as IColumnCircleModel;
            ColumnPlanGeometry geo = new ColumnPlanGeometry();
            if(model == null)
            { return null; }

            Polygon contour = new Polygon();
            double radius = model.Radius;
            int n = 32;
            // The angle passed to Rotate grows by 360/32 = 11.25 per vertex, starting from
            // (radius, 0).
            double part = 360.0 / n;
            for(int i = 0; i < n; i++)
            {
                Vector2D v = new Vector2D(radius, 0);
                v.Rotate(i * part);
                contour.Points.Add(v);
            }
            geo.Contour = contour;

            // Spans the bottom tangent from (-r,-r) to (r,-r), so radius 150 gives a 300-long line
            // at y = -150.
            DimensionLine dim = new DimensionLine(EIdentifier.ColumnDiameter);
            dim.Start = new Vector2D(-radius, -radius);
            dim.End = new Vector2D(radius, -radius);
            dim.Distance = 100;
            dim.IsEditable = true;
            geo.DimensionLines.Add(dim);

            if(model.EdgeY != null)
            {
                dim = new DimensionLine(EIdentifier.EdgeDistanceHorizontal);
                dim.Start = new Vector2D(model.ColumnBounds.Left, model.ColumnBounds.Top);
                dim.End = new Vector2D(dim.Start);
                // With r = 30 the line runs from (Left-30, Top) to (Left, Top). A negative r
                // instead shifts both ends 213.75 in -y and runs |r| in +x from Left.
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
                dim.Start = new Vector2D(model.ColumnBounds.Right, model.ColumnBounds.Bottom);
                dim.End = new Vector2D(dim.Start);
                // With r = 40 the end moves to Bottom+40. For a negative r the start moves
                // instead, so r = -40 gives (Right, Bottom-40) to (Right, Bottom).
                if(model.EdgeX.r >= 0)
                {
                    dim.End.Translate(0, model.EdgeX.r);
                }
                else
                {
                    dim.Start.Translate(0, model.EdgeX.r);
                    dim.End.Translate(0, 0);
                }
                dim.Distance = 100;
                dim.IsEditable = true;
                geo.DimensionLines.Add(dim);
            }


            return geo;
        }
    }
}
