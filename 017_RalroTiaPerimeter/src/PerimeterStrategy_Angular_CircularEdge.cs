namespace RalroTia.Perimeter
{
    using RalroTia.Contracts;
    using System.Collections.Generic;

    /// <summary>
    /// Walks the main rails of a round column at one slab edge from the free edge around to the
    /// free edge, like the rectangular edge column; the column counts as a square of its diameter.
    /// </summary>
    internal class PerimeterStrategy_Angular_CircularEdge : PerimeterStrategy_Angular_Rectangular_Base
    {
        /// <summary>
        /// Returns null for a model that is not a round edge column or an edge direction that
        /// matches none of the four sides.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls
            , IList<IPositionAndDirection> positionAndDirection)
        {
            if (!(model is IColumnCircleModel) || model.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
                return null;
            var edgeX = model.InnerPerimeterAdditionalProperties.EdgeX;
            var edgeY = model.InnerPerimeterAdditionalProperties.EdgeY;
            if (edgeX != null && edgeY == null && edgeX.Direction == EMathDirection.Positive)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection
                    , EPerimeterLocation.LeftTop, EPerimeterLocation.RightTop);
            if (edgeX != null && edgeY == null && edgeX.Direction == EMathDirection.Negative)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection
                    , EPerimeterLocation.RightBottom, EPerimeterLocation.LeftBottom);
            if (edgeY != null && edgeX == null && edgeY.Direction == EMathDirection.Negative)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection
                    , EPerimeterLocation.BottomLeft, EPerimeterLocation.TopLeft);
            if (edgeY != null && edgeX == null && edgeY.Direction == EMathDirection.Positive)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection
                    , EPerimeterLocation.TopRight, EPerimeterLocation.BottomRight);

            return null;
        }
    }
}
