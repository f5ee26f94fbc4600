/*
 * Stores the smaller of the two vertex-to-edge distances between the column and opening outlines
 * on the opening. If that distance exceeds a limit set by the model's design code, a Critical
 * opening is downgraded to Noncritical.
 */
using System;
using RalroTia.Contracts;
using SellaVia.Math;

namespace RalroTia.Geometry
{
    internal class DistanceFromColumnStrategy : DistanceFromBaseStrategy
    {
        public DistanceFromColumnStrategy() : base()
        {
        }

        public override void Calculate(IGeometryModel model, IOpeningModel opening, EDesignCode designCode)
        {
            IColumnPlanGeometry column = CreateColum(model);
            IPolygon openingContour = CreateOpening(opening);

            double minDist = Math.Min(CalculateMinDistance(column.Contour, openingContour), CalculateMinDistance(openingContour, column.Contour));
            opening.DistanceToColumn = minDist;
            // EC2UK uses 4 * h and every other code uses 6 * dm; for example, h 250 gives 1000 and
            // dm 200 gives 1200.
            double distLimit = model.DesignCode == EDesignCode.EC2UK ? 4 * model.h : 6 * model.dm;
            if (opening.OpeningType == EOpeningType.Critical && minDist > distLimit)
                opening.OpeningType = EOpeningType.Noncritical;
        }
        
    }
}
