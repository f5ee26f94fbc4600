using System.Collections.Generic;

namespace RalroTia.Contracts
{
    /// <summary>
    /// die enthält die maßlinien und rasterlinien und ist für den grundriss als 2d-Grafik
    /// </summary>
    public interface IRasterPlanGeometry
    {
        /// <summary>
        /// Die rasterlinien, die im Grundriss gezeichnt werden
        /// </summary>
        List<IPolyline> RasterLines { get; }
        

        /// <summary>
        /// Die maßlinien, die im Grundriss gezeichnt werden
        /// </summary>
        List<IDimensionLineGeometry> DimensionLines { get; }        

    }
}
