using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// One rail of the arrangement in section: the flat steel, the anchors and their dimension
    /// lines.
    /// </summary>
    internal class ArrangementSectionGeometry : IArrangementSectionGeometry
    {
        public IPolygon SheetContour { get; set; }

        public List<IAnchorSectionGeometry> Anchors { get; } = new List<IAnchorSectionGeometry>();

        public List<IDimensionLineGeometry> DimensionLines { get; } = new List<IDimensionLineGeometry>();
    }
}
