using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// One perimeter as polylines, one per section; ID tells which perimeter it is.
    /// </summary>
    internal class PerimeterGeometry : IPerimeterGeometry
    {
        public EIdentifier ID { get; set; }

        public List<IPolyline> Lines { get; } = new List<IPolyline>();
    }
}
