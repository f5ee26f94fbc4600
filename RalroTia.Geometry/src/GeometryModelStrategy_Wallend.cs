/*
 * Caps a wall-end column's length of influence and stores it as the reduced value, by the same
 * rule as the wall-corner strategy.
 */
using System;

using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal class GeometryModelStrategy_Wallend : GeometryModelStrategy_Base
    {
        public override void SetPerimeterValues(IPosition position, ColumnBaseModel model)
        {
            // This expects a ColumnWallendModel, since the as-cast gives null for any other model
            // type.
            ColumnWallendModel cm_wallend = model as ColumnWallendModel;

            double wallthickness = cm_wallend.Wallthickness;
            double lengthOfInfluenceReduced = Math.Min(cm_wallend.LengthOfInfluence, Math.Min(2 * wallthickness, 1.5 * model.dm));

            cm_wallend.ReducedLengthOfInfluence = lengthOfInfluenceReduced;
        }
    }
}
