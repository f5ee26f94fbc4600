namespace RalroTia.Perimeter
{
    using RalroTia.Contracts;
    using System.Collections.Generic;

    /// <summary>
    /// Cruciform outer perimeter of a rectangular column at a slab corner: the outline around the
    /// arms, cut at both free edges.
    /// </summary>
    internal class PerimeterStrategy_Cruciform_RectangularCorner : PerimeterStrategy_Cruciform_Base
    {
        public PerimeterStrategy_Cruciform_RectangularCorner()
            : base()
        {
        }

        /// <summary>
        /// Returns null for a model that is not a rectangular column with both edges.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, double sr0, double ls_prov)
        {
            var m = model as IColumnRectangleModel;
            if (m == null || positionAndDirection == null || m.EdgeX == null || m.EdgeY == null)
                return null;

            var perimeter = CreateArmOutline(positionAndDirection, ls, ls - ls_prov);
            if (perimeter == null)
                return null;
            perimeter = TrimAtEdge(perimeter, EdgeNormal(m.EdgeX, true), m.y / 2, m.EdgeX.r);
            return TrimAtEdge(perimeter, EdgeNormal(m.EdgeY, false), m.x / 2, m.EdgeY.r);
        }
    }
}
