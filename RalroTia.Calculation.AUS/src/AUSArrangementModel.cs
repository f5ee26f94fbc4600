/*
 * Input record for generating an arrangement: geometry and arrangement type are fixed at
 * construction, while rail counts, spacings, rail offsets and edge limits are set by the caller
 * before the record is handed to the arrangement service.
 */
using RalroTia.Contracts;

namespace RalroTia.Calculation.AUS
{
    internal class AUSArrangementModel : IAUSArrangementModel
    {
        public AUSArrangementModel(IGeometryModel geometryModel, EArrangementType arrangementType)
        {
            GeometryModel = geometryModel;
            ArrangementType = arrangementType;
        }

        public int nx
        { get; set; }

        public int ny { get; set; }

        public double sr0 { get; set; }

        public double sr { get; set; }

        public EArrangementType ArrangementType { get; private set; }

        public IGeometryModel GeometryModel { get; private set; }

        public double srX { get; set; }
        public double srY { get; set; }
        public double dA { get; set; }
        
        public double offsetX { get; set; }
        public double offsetY { get; set; }

        /// <summary>
        /// Stays 0 unless the factory finds enough edge distance on that axis while rails to the
        /// edge are allowed.
        /// </summary>
        public int maxAnchorCountToEdgeX { get; set; }
        public int maxAnchorCountToEdgeY { get; set; }

        public double MinRaildistanceToEdge { get; set; }

    }
}
