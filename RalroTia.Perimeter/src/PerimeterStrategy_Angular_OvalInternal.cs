namespace RalroTia.Perimeter
{
    using RalroTia.Contracts;
    using System.Collections.Generic;

    /// <remarks>
    /// Umfahrung von <see cref="EColumnLocation.Internal"/> bei ovaler Stütze.
    /// </remarks>
    internal class PerimeterStrategy_Angular_OvalInternal : PerimeterStrategy_Angular_RectangularInternal
    {
        /// <summary>
        /// The closed loop of the rectangular interior column: an oval is a rectangle model whose
        /// x1 or y1 marks the reduced straight part, trimmed the same way.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls
            , IList<IPositionAndDirection> positionAndDirection)
        {
            if (!(model is IColumnOvalModel))
                return null;
            return base.CreatePerimeter(model, ls, positionAndDirection);
        }
    }
}
