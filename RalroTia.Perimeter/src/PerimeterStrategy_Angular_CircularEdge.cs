namespace RalroTia.Perimeter
{
    using RalroTia.Contracts;
    using System.Collections.Generic;

    /// <summary>
    /// Walks the main rails of a round column at one slab edge from the free edge around to the
    /// free edge, like the rectangular edge column; the column counts as a square of its diameter.
    /// </summary>
    internal class PerimeterStrategy_Angular_CircularEdge : PerimeterStrategy_Angular_RectangularEdge
    {
        /// <summary>
        /// Returns null for a model that is not a round column.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls
            , IList<IPositionAndDirection> positionAndDirection)
        {
            return model is IColumnCircleModel ? base.CreatePerimeter(model, ls, positionAndDirection) : null;
        }
    }
}
