/*
 * One anchor's section drawing: a closed contour plus open lines.
 */
using System.Collections.Generic;

namespace RalroTia.Contracts
{
    public interface IAnchorSectionGeometry
    {
        IPolygon Contour { get; }

        List<IPolyline> Lines { get; }
    }
}
