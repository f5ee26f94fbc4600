namespace RalroTia.Perimeter
{
    using RalroTia.Contracts;
    using System.Collections.Generic;

    /// <summary>
    /// Walks the main rails of a round column at a slab corner from one free edge around to the
    /// other, like the rectangular corner column; the column counts as a square of its diameter.
    /// </summary>
    internal class PerimeterStrategy_Angular_CircularCorner : PerimeterStrategy_Angular_Rectangular_Base
    {
        /// <summary>
        /// Returns null for a model that is not a round corner column, or when either edge is
        /// missing.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            if (!(model is IColumnCircleModel) || model.EdgeType != EColumnLocation.Corner)
                return null;
            if (model.EdgeX == null || model.EdgeY == null)
                return null;
            if (model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection,
                    EPerimeterLocation.BottomLeft, EPerimeterLocation.RightTop);
            if (model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection,
                    EPerimeterLocation.LeftTop, EPerimeterLocation.BottomRight);
            if (model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection,
                    EPerimeterLocation.RightBottom, EPerimeterLocation.TopLeft);
            if (model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection,
                    EPerimeterLocation.TopRight, EPerimeterLocation.LeftBottom);

            return null;
        }
    }
}
