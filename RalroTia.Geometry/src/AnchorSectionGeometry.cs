using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// One anchor in section: the outline of its shaft and the lines of its heads.
    /// </summary>
    internal class AnchorSectionGeometry : IAnchorSectionGeometry
    {
        public IPolygon Contour { get; set; }

        public List<IPolyline> Lines { get; } = new List<IPolyline>();
    }
}
