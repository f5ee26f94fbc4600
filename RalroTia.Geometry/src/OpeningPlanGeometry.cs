using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// One opening in plan: outline, shading, tangent lines and dimension lines. Opening is set
    /// only for real openings; Model always.
    /// </summary>
    internal class OpeningPlanGeometry : IOpeningPlanGeometry
    {
        public OpeningPlanGeometry(EOpeningShape shape, int index)
        {
            Shape = shape;
            Index = index;
        }

        public EOpeningShape Shape { get; private set; }

        public int Index { get; private set; }

        public IPolygon Contour { get; set; }

        public IPolygon InnerShadow { get; set; }

        public IPolyline Tangente1 { get; set; }

        public IPolyline Tangente2 { get; set; }

        public List<IDimensionLineGeometry> DimensionLines { get; } = new List<IDimensionLineGeometry>();

        public IOpening Opening { get; set; }

        public IOpeningModel Model { get; set; }
    }
}
