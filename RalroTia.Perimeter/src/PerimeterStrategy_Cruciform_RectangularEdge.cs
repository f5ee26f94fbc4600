namespace RalroTia.Perimeter
{
    using RalroTia.Contracts;
    using System.Collections.Generic;

    /// <summary>
    /// Cruciform outer perimeter of a rectangular column at one slab edge: the outline around the
    /// arms, cut at the free edge.
    /// </summary>
    internal class PerimeterStrategy_Cruciform_RectangularEdge : PerimeterStrategy_Cruciform_Base
    {
        public PerimeterStrategy_Cruciform_RectangularEdge()
            : base()
        {
        }

        /// <summary>
        /// Returns null for a model that is not a rectangular column with exactly one edge.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, double sr0, double ls_prov)
        {
            var m = model as IColumnRectangleModel;
            if (m == null || positionAndDirection == null)
                return null;
            if ((m.EdgeX == null) == (m.EdgeY == null))
                return null;

            var perimeter = CreateArmOutline(positionAndDirection, ls, ls - ls_prov);
            if (perimeter == null)
                return null;
            if (m.EdgeX != null)
                return TrimAtEdge(perimeter, EdgeNormal(m.EdgeX, true), m.y / 2, m.EdgeX.r);
            return TrimAtEdge(perimeter, EdgeNormal(m.EdgeY, false), m.x / 2, m.EdgeY.r);
        }
    }
}
