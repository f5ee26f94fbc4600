/*
 * Abstract base for builders of perimeter plan geometry. The constructor keeps the geometry model
 * and both services in protected fields for derived Create implementations. ShowU0 and ShowU1Star
 * are plain settable flags for those implementations to read.
 */
using RalroTia.Contracts;
using RalroTia.Services;
using SellaVia.Math;


namespace RalroTia.Geometry
{
    internal abstract class PerimeterBaseStrategy
    {
        protected IGeometryModel m_GeometryModel;
        protected IPerimeterService m_PerimeterService;
        protected ICalculationService m_CalculationService;

        public PerimeterBaseStrategy(IGeometryModel geometryModel, IPerimeterService perimeterService, ICalculationService calculationService)
        {
            m_GeometryModel = geometryModel;
            m_PerimeterService = perimeterService;
            m_CalculationService = calculationService;
        }

        public bool ShowU0 { get; set; }
        public bool ShowU1Star { get; set; }
        public abstract IPerimeterPlanGeometry Create();
    }

}
