/*
 * Builds plan geometry for an oval column as a stadium, two semicircles joined by straight sides,
 * or as a 32-vertex circle when both sizes match. The outline is laid along x using the larger
 * size and turned 90 when model.y is larger. Dimension lines take their positions from
 * model.ColumnBounds rather than from the contour, and ColumnBaseStrategy.Create mirrors them
 * afterwards.
 */
using System;
using SellaVia.Math;

namespace RalroTia.Geometry
{
    using System.Windows;
    using System.Windows.Media;
    using RalroTia.Contracts;

    class ColumnOvalStrategy : ColumnBaseStrategy
    {
        public ColumnOvalStrategy(IGeometryModel geometryModel) : base(geometryModel) { }

        protected override IColumnPlanGeometry CreateGeometry()
        {
            IColumnOvalModel model = this.m_GeometryModel as IColumnOvalModel;
            ColumnPlanGeometry geo = new ColumnPlanGeometry();
            if(model == null)
            { return null; }
            // d1 ends up as the larger and d2 as the smaller of model.x and model.y.
            double d1 = model.x;
            double d2 = model.y;
            if(model.x < model.y)
            {
                d2 = model.x;
                d1 = model.y;
            }

            Polygon contour = new Polygon();
            // Sizes within 0.0001 of each other count as equal and produce a circle of diameter
            // d1.
            if(Math.Abs(d1 - d2)<0.0001)
            {
                double radius = d1 / 2;
                int n = 32;
                double part = 360.0 / n;
                for(int i = 0; i < n; i++)
                {
                    Vector2D v = new Vector2D(radius, 0);
                    v.Rotate(i * part);
                    contour.Points.Add(v);
                }
            }
            else
            {
                // d is each arc centre's offset from the origin and r the arc radius. x = 600, y =
                // 200 gives d = 200, r = 100, so the outline reaches ±300 in x and ±100 in y.
                double d = Math.Abs(d1 - d2)/2;
                double r = d2 / 2;
                int n = 16;
                double part = 180.0 / n;
                // The <= bound gives 17 vertices per arc, 34 in all. Rotation steps by 180/16 =
                // 11.25, so this arc runs from (d, -r) to (d, r) and the next from (-d, r) to (-d,
                // -r).
                for(int i = 0; i <= n; i++)
                {
                    Vector2D v1 = new Vector2D(0, -r);
                    v1.Rotate(i * part);
                    v1.Translate(d, 0);
                    contour.Points.Add(v1);
                }

                for(int i = 0; i <= n; i++)
                {
                    Vector2D v1 = new Vector2D(0, r);
                    v1.Rotate(i * part);
                    v1.Translate(-d, 0);
                    contour.Points.Add(v1);
                }
                // Only the case with the larger model.y is turned, which puts the long axis along
                // y.
                if(model.x < model.y)
                {
                    for(int i=0;i<contour.Points.Count;i++)
                    {
                        contour.Points[i].Rotate(90); 
                    }
                }
            }
            geo.Contour = contour;

            DimensionLine dim = new DimensionLine(EIdentifier.ColumnWidth);
            dim.Start = new Vector2D(model.ColumnBounds.Left, model.ColumnBounds.Top);
            dim.End = new Vector2D(model.ColumnBounds.Right, model.ColumnBounds.Top);
            dim.Distance = 100;
            dim.IsEditable = true;
            geo.DimensionLines.Add(dim);

            dim = new DimensionLine(EIdentifier.ColumnHeight);
            dim.Start = new Vector2D(model.ColumnBounds.Right, model.ColumnBounds.Top);
            dim.End = new Vector2D(model.ColumnBounds.Right, model.ColumnBounds.Bottom);
            dim.Distance = 100;
            dim.IsEditable = true;
            geo.DimensionLines.Add(dim);

            if(model.EdgeY != null)
            {
                dim = new DimensionLine(EIdentifier.EdgeDistanceHorizontal);
                dim.Start = new Vector2D(model.ColumnBounds.Left, model.ColumnBounds.Top);
                dim.End = new Vector2D(dim.Start);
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
                if(model.EdgeX.r >= 0)
                {
                    dim.End.Translate(0, model.EdgeX.r);
                }
                else
                {
                    // For r < 0 both ends sit 213.75 further along +x and the line runs from
                    // Bottom + r to Bottom, so r = -40 gives (Right+213.75, Bottom-40) to
                    // (Right+213.75, Bottom).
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
