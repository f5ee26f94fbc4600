using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Column in section: cut lines, dimension lines and help lines.
    /// </summary>
    internal class ColumnSectionGeometry : IColumnSectionGeometry
    {
        public List<IPolyline> Contour { get; } = new List<IPolyline>();

        public List<IDimensionLineGeometry> DimensionLines { get; } = new List<IDimensionLineGeometry>();

        public List<IPolyline> HelpLines { get; } = new List<IPolyline>();
    }
}
