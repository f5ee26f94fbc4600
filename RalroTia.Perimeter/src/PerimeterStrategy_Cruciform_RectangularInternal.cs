namespace RalroTia.Perimeter
{
    using RalroTia.Contracts;
    using System.Collections.Generic;

    /// <summary>
    /// Cruciform outer perimeter of an interior rectangular column: the closed outline around the
    /// four arms.
    /// </summary>
    internal class PerimeterStrategy_Cruciform_RectangularInternal : PerimeterStrategy_Cruciform_Base
    {
        public PerimeterStrategy_Cruciform_RectangularInternal()
            : base()
        {
        }

        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, double sr0, double ls_prov)
        {
            if (!(model is IColumnRectangleModel) || positionAndDirection == null)
                return null;
            return CreateArmOutline(positionAndDirection, ls, ls - ls_prov);
        }
    }
}
