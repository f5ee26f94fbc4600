/*
 * Caps a wall-corner column's length of influence and stores the result on the model as its
 * reduced length of influence.
 */
using System;

using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal class GeometryModelStrategy_InternalCorner : GeometryModelStrategy_Base
    {
        public override void SetPerimeterValues(IPosition position, ColumnBaseModel model)
        {
            ColumnInternalCornerModel cm_internalCorner = model as ColumnInternalCornerModel;

            double lengthOfInfluence = cm_internalCorner.LengthOfInfluence;
            double wallthickness = cm_internalCorner.Wallthickness;

            // The result is the smallest of three limits; for example, length 500, thickness 200
            // and dm 300 give min(500, min(400, 450)) = 400.
            double lengthOfInfluenceReduced = Math.Min(lengthOfInfluence, Math.Min(2 * wallthickness, 1.5 * model.dm));

            cm_internalCorner.ReducedLengthOfInfluence = lengthOfInfluenceReduced;
        }
    }
}
