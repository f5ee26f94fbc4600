/*
 * Measures how far a floor opening lies from a column outline. Derived strategies implement
 * Calculate: they build the column outline with CreateColum and the opening outline with
 * CreateOpening, then call CalculateMinDistance in both directions. The column builder is chosen
 * by EdgeType and, for four of the locations, also by ColumnType. No state is kept between calls.
 */
using System;
using RalroTia.Contracts;
using SellaVia.Math;

namespace RalroTia.Geometry
{
    internal abstract class DistanceFromBaseStrategy
    {

        public abstract void Calculate(IGeometryModel model, IOpeningModel opening, EDesignCode designCode);
        protected IColumnPlanGeometry CreateColum(IGeometryModel model)
        {
            ColumnBaseStrategy columnStrategy = null;
            switch(model.EdgeType)
            {
                case EColumnLocation.Internal:
                case EColumnLocation.Edge:
                case EColumnLocation.ReentrantCorner:
                case EColumnLocation.Corner:
                    switch(model.ColumnType)
                    {
                        case EColumnShape.Rectangular: columnStrategy = new ColumnRectangleStrategy(model); break;
                        case EColumnShape.Circular: columnStrategy = new ColumnCircleStrategy(model); break;
                        case EColumnShape.Oval: columnStrategy = new ColumnOvalStrategy(model); break;
                    }
                    break;
                case EColumnLocation.WallCorner: columnStrategy = new ColumnInternalCornerStrategy(model); break;
                case EColumnLocation.WallEnd: columnStrategy = new ColumnWallendStrategy(model); break;
                default: break;
            }
            // Null when EdgeType is unmatched, or when one of the first four locations has an
            // unlisted ColumnType, because columnStrategy then stays null.
            return columnStrategy?.Create();
        }
        protected IPolygon CreateOpening(IOpeningModel opening)
        {
            Polygon openingContour = new Polygon();
            switch(opening.Shape)
            {
                case EOpeningShape.Rectangular:
                    // Corners are added in this order; for example, center (0,0) with dx 400 and
                    // dy 200 gives (-200,-100), (200,-100), (200,100), (-200,100).
                    openingContour.Points.Add(new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y - opening.dy / 2));
                    openingContour.Points.Add(new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y - opening.dy / 2));                    
                    openingContour.Points.Add(new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y + opening.dy / 2));
                    openingContour.Points.Add(new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y + opening.dy / 2));
                    break;
                case EOpeningShape.Circular:
                    // Only dx sets the radius. Each of the 32 points is (r, 0) rotated by i *
                    // 11.25 and then moved to Center.
                    double r = opening.dx / 2;
                    int n = 32;
                    double angle = 360.0d / n;
                    for (int i = 0; i < n; i++)
                    {
                        Vector2D point = new Vector2D(r, 0);
                        point.Rotate(i * angle);
                        point = point + opening.Center;
                        openingContour.Points.Add(point);
                    }
                    break;
                default: break;
            }
            return openingContour;
        }
        /// <summary>
        /// Tests each vertex of polygon1 against each edge of polygon2, so callers run it both
        /// ways. An empty polygon on either side leaves the result at double.MaxValue.
        /// </summary>
        protected double CalculateMinDistance(IPolygon polygon1, IPolygon polygon2)
        {
            double minDist = double.MaxValue;
            for (int i = 0; i < polygon1.Points.Count; i++)
            {
                for (int j = 0; j < polygon2.Points.Count; j++)
                {
                    // The modulo closes the outline: with 4 points, edge j = 3 runs back to point
                    // 0.
                    minDist = Math.Min(minDist, VectorGeo.GetDistancePointFromLine(polygon1.Points[i], polygon2.Points[j], polygon2.Points[(j + 1) % polygon2.Points.Count]));
                }
            }
            return minDist;
        }

    }
}
