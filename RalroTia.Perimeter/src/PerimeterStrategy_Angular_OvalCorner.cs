/*
 * Builds a perimeter for a rectangular column at a corner, and returns null for any other model
 * type or edge type. The signs of the column's X and Y edge directions pick one of four pairs of
 * perimeter locations. That pair goes to the inherited CreatePerimeterWithLocation along with ls
 * and the position list.
 */
using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Perimeter
{
    internal class PerimeterStrategy_Angular_OvalCorner : PerimeterStrategy_Angular_Rectangular_Base
    {
        public PerimeterStrategy_Angular_OvalCorner()
        {
        }

        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            // The type test comes before the as-cast, so rectModel can't be null when it is used
            // below.
            if (!(model is IColumnRectangleModel))
            {
                return null;
            }
            var rectModel = model as IColumnRectangleModel;
            if (rectModel.EdgeType != EColumnLocation.Corner)
            {
                return null;
            }
            // Each branch null-checks both edges before reading Direction. For example, X Positive
            // and Y Negative gives BottomLeft with RightTop.
            if (rectModel.EdgeX != null && rectModel.EdgeY != null
                && rectModel.EdgeX.Direction == EMathDirection.Positive && rectModel.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePerimeterWithLocation(rectModel, ls, positionAndDirection, EPerimeterLocation.BottomLeft, EPerimeterLocation.RightTop);
            }
            if (rectModel.EdgeX != null && rectModel.EdgeY != null
                && rectModel.EdgeX.Direction == EMathDirection.Positive && rectModel.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeterWithLocation(rectModel, ls, positionAndDirection, EPerimeterLocation.LeftTop, EPerimeterLocation.BottomRight);
            }
            if (rectModel.EdgeY != null && rectModel.EdgeX != null
                && rectModel.EdgeX.Direction == EMathDirection.Negative && rectModel.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePerimeterWithLocation(rectModel, ls, positionAndDirection, EPerimeterLocation.RightBottom, EPerimeterLocation.TopLeft);
            }
            if (rectModel.EdgeY != null && rectModel.EdgeX != null
                && rectModel.EdgeX.Direction == EMathDirection.Negative && rectModel.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeterWithLocation(rectModel, ls, positionAndDirection, EPerimeterLocation.TopRight, EPerimeterLocation.LeftBottom);
            }

            // Reached when either edge is null or the directions match none of the four sign
            // pairs.
            return null;
        }
    }
}
