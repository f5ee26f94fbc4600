using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Slab outline in plan, its free edges, the line where its thickness changes and its
    /// openings.
    /// </summary>
    internal class SlabPlanGeometry : ISlabPlanGeometry
    {
        public IPolygon Contour { get; set; }

        public List<IDimensionLineGeometry> DimensionLines { get; } = new List<IDimensionLineGeometry>();

        public IPolyline Edges { get; set; }

        public IPolyline ChangeInSlabDepthLine { get; set; }

        public List<IOpeningPlanGeometry> Openings { get; } = new List<IOpeningPlanGeometry>();
    }
}
