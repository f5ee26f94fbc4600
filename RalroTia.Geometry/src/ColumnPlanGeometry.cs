using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Column outline in plan with its dimension lines and help lines.
    /// </summary>
    internal class ColumnPlanGeometry : IColumnPlanGeometry
    {
        public IPolygon Contour { get; set; }

        public List<IDimensionLineGeometry> DimensionLines { get; } = new List<IDimensionLineGeometry>();

        public List<IPolyline> HelpLines { get; } = new List<IPolyline>();
    }
}
