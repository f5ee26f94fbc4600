namespace RalroTia.Perimeter
{
    using RalroTia.Contracts;
    using System.Collections.Generic;

    /// <summary>
    /// Walks the main rails of an oval column at one slab edge from the free edge around to the
    /// free edge, like the rectangular edge column.
    /// </summary>
    internal class PerimeterStrategy_Angular_OvalEdge : PerimeterStrategy_Angular_RectangularEdge
    {
        /// <summary>
        /// Returns null for a model that is not a oval column.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls
            , IList<IPositionAndDirection> positionAndDirection)
        {
            return model is IColumnOvalModel ? base.CreatePerimeter(model, ls, positionAndDirection) : null;
        }
    }
}
