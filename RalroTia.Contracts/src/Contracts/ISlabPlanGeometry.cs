/*
 * Holds the plan geometry of the slab: a contour polygon, dimension lines, an edge polyline, a
 * line for the change in slab depth, and the plan geometry of each opening.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface ISlabPlanGeometry
    {
        IPolygon Contour { get; }

        List<IDimensionLineGeometry> DimensionLines { get; }

        // das sind die Kanten (sichtbar und unsichtbar)
        IPolyline Edges { get; }

        IPolyline ChangeInSlabDepthLine { get; }

        // die Öffnungen

        List<IOpeningPlanGeometry> Openings { get; }
    }
}
