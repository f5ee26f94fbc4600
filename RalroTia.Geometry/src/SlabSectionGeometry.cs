using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Slab in section: cut lines, dimension lines and help lines.
    /// </summary>
    internal class SlabSectionGeometry : ISlabSectionGeometry
    {
        public List<IPolyline> Contour { get; } = new List<IPolyline>();

        public List<IDimensionLineGeometry> DimensionLines { get; } = new List<IDimensionLineGeometry>();

        public List<IPolyline> HelpLines { get; } = new List<IPolyline>();
    }
}
