/*
 * Runs the same check as the column strategy, but measures to a column outline enlarged by dm. The
 * limit comes from the opening's two tangents. OpeningTangentsFactory.AssignTangents must run
 * first; its tangents are read here and then cleared before returning.
 */
using System;
using RalroTia.Contracts;
using SellaVia.Math;

namespace RalroTia.Geometry
{
    internal class DistanceFromPerimeterStrategy : DistanceFromBaseStrategy
    {
        public DistanceFromPerimeterStrategy() : base()
        {
        }

        public override void Calculate(IGeometryModel model, IOpeningModel opening, EDesignCode designCode)
        {
            OpeningTangentsFactory.AssignTangents(opening, designCode);
            // If either tangent is missing, nothing is written and the tangents are not cleared.
            if (opening.Tangent1 == null || opening.Tangent2 == null)
                return;
            IColumnPlanGeometry column = CreateColum(model);
            IPolygon openingContour = CreateOpening(opening);

            // Each scale grows its bound by dm: width 400 with dm 200 gives scaleX 1.5, so the
            // width becomes 600.
            double scaleX = (model.ColumnBounds.Width + model.dm) / model.ColumnBounds.Width;
            double scaleY = (model.ColumnBounds.Height + model.dm) / model.ColumnBounds.Height;
            column.Contour.Points.ForEach(p => p.ScaleTransform(scaleX, scaleY));            

            double minDist = Math.Min(CalculateMinDistance(column.Contour, openingContour), CalculateMinDistance(openingContour, column.Contour));
            opening.DistanceToColumn = minDist;
            Vector2D tVec1 = new Vector2D(opening.Tangent1.EndVector);
            Vector2D tVec2 = new Vector2D(opening.Tangent2.EndVector);
            // Shortens each tangent end vector by 300 along its own direction: length 1000 gives
            // factor 0.7 and a new length of 700.
            tVec1 *= (1 - 300.0 / tVec1.Length);
            tVec2 *= (1 - 300.0 / tVec2.Length);
            double tanDist = VectorGeo.Distance(tVec1, tVec2);
            // The limit is 2.5 times the gap between the two shortened tangent ends.
            double distLimit = 2.5 * tanDist;
            if (opening.OpeningType == EOpeningType.Critical && minDist > distLimit)
                opening.OpeningType = EOpeningType.Noncritical;
            opening.Tangent1 = null;
            opening.Tangent2 = null;
        }
        
    }
}
