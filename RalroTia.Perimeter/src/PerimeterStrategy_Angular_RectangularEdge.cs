/*
 * Picks where an open perimeter starts and ends around an edge column and hands that pair to
 * CreatePerimeterWithLocation. The choice depends on the single free edge given in
 * InnerPerimeterAdditionalProperties. Exactly one of EdgeX and EdgeY must be set, and its
 * Direction selects one of four start and end pairs.
 */
namespace RalroTia.Perimeter
{
    using System.Collections.Generic;
    using RalroTia.Contracts;

    /// <remarks>
    /// Umfahrung von <see cref="EColumnLocation.Edge"/>.
    /// </remarks>
    internal class PerimeterStrategy_Angular_RectangularEdge : PerimeterStrategy_Angular_Rectangular_Base
    {
        #region public methods

        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls
            , IList<IPositionAndDirection> positionAndDirection)
        {
            // A null model, or an edge type other than Edge, yields no perimeter.
            if (model == null || model.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
                return null;
            // EdgeX set with a positive direction starts at LeftTop and ends at RightTop. The next
            // three checks cover the negative direction and the Y edge in the same way.
            if (model.InnerPerimeterAdditionalProperties.EdgeX != null && model.InnerPerimeterAdditionalProperties.EdgeY == null && model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection
                    , EPerimeterLocation.LeftTop, EPerimeterLocation.RightTop);
            if (model.InnerPerimeterAdditionalProperties.EdgeX != null && model.InnerPerimeterAdditionalProperties.EdgeY == null && model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection
                    , EPerimeterLocation.RightBottom, EPerimeterLocation.LeftBottom);
            if (model.InnerPerimeterAdditionalProperties.EdgeY != null && model.InnerPerimeterAdditionalProperties.EdgeX == null && model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection
                    , EPerimeterLocation.BottomLeft, EPerimeterLocation.TopLeft);
            if (model.InnerPerimeterAdditionalProperties.EdgeY != null && model.InnerPerimeterAdditionalProperties.EdgeX == null && model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeterWithLocation(model, ls, positionAndDirection
                    , EPerimeterLocation.TopRight, EPerimeterLocation.BottomRight);

            // Reached when both edges or neither are set, or when the direction is neither
            // Positive nor Negative; the caller gets null.
            return null;
        }

        #endregion public methods
    }
}
