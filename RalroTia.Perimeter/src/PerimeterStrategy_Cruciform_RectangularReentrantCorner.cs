namespace RalroTia.Perimeter
{
    using SellaVia.Math;
    using RalroTia.Contracts;
    using System.Collections.Generic;

    /// <summary>
    /// Cruciform outer perimeter of a rectangular column at a re-entrant slab corner: the outline
    /// around the arms with the missing slab quadrant cut out. The quadrant starts at the column
    /// corner moved out by the two edge distances; EdgeX gives its side in Y, EdgeY its side in X.
    /// </summary>
    internal class PerimeterStrategy_Cruciform_RectangularReentrantCorner : PerimeterStrategy_Cruciform_Base
    {
        public PerimeterStrategy_Cruciform_RectangularReentrantCorner()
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

            var normalY = EdgeNormal(m.EdgeX, true);
            var normalX = EdgeNormal(m.EdgeY, false);
            var corner = new Vector2D(normalX.X * (m.x / 2 + m.EdgeY.r), normalY.Y * (m.y / 2 + m.EdgeX.r));
            // The cut region is the triangle between two rays from the corner into the missing
            // quadrant; they are made long enough to take in the whole outline.
            double reach = 2 * (m.x + m.y + m.EdgeX.r + m.EdgeY.r + ls);
            return Trim(perimeter, corner, corner + normalX * reach, corner + normalY * reach);
        }
    }
}
