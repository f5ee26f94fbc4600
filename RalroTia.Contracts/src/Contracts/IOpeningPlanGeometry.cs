/*
 * Plan drawing of one opening: contour, inner shadow, the two tangent polylines and dimension
 * lines. Settable references link it back to its IOpening and IOpeningModel.
 */
using System.Collections.Generic;

namespace RalroTia.Contracts
{
	public interface IOpeningPlanGeometry
    {
        EOpeningShape Shape { get; }

        int Index { get; }

        IPolygon Contour { get; }

        IPolygon InnerShadow { get; }

        IPolyline Tangente1 { get; }

        IPolyline Tangente2 { get; }

        List<IDimensionLineGeometry> DimensionLines { get; }

        IOpening Opening { get; set; }

        IOpeningModel Model { get; set; }
    }
}
