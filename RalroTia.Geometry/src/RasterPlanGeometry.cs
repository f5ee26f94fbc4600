using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Raster lines around the column and their dimension lines.
    /// </summary>
    internal class RasterPlanGeometry : IRasterPlanGeometry
    {
        public List<IPolyline> RasterLines { get; } = new List<IPolyline>();

        public List<IDimensionLineGeometry> DimensionLines { get; } = new List<IDimensionLineGeometry>();
    }
}
