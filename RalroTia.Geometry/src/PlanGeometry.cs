/*
 * Create builds the plan in a fixed order. Column, slab and raster need only the model. Perimeters
 * are built only when the optional service provider supplies a perimeter service. The arrangement
 * and the rail markers come only from a successful calculation. The coordinate system is placed
 * against the finished slab contour, so the slab must exist first. Parts that cannot be built stay
 * null. CreateColumn and GetArrangement are static, so callers can use them without a plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FentaVan.Extensions;
using SellaVia.Math;
using RalroTia.Contracts;
using RalroTia.Services;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Plan of one geometry model: column, slab with openings, raster, perimeters, the calculated
    /// arrangement and the coordinate system, each built by the strategy for the column's shape
    /// and location. The display flags must be set before Create. A null model gives an empty
    /// plan.
    /// </summary>
    internal class PlanGeometry : IPlanGeometry, IInputGraphicGeometry, IPlanResultGraphicGeometry
    {
        /// <summary>
        /// May be null; Create then returns at once and leaves every geometry property null.
        /// </summary>
        private readonly IGeometryModel m_Model;
        /// <summary>
        /// May be null; every lookup on it uses ?., so perimeters and arrangement are simply left
        /// out.
        /// </summary>
        private readonly IServiceProvider m_ServiceProvider;

        public PlanGeometry(IGeometryModel model, IServiceProvider serviceProvider)
        {
            m_Model = model;
            m_ServiceProvider = serviceProvider;
        }

        /// <summary>
        /// Read only inside Create, so it must be set before that call.
        /// </summary>
        public bool ShowRailPositionAndDirection { get; set; }

        /// <summary>
        /// Passed to the slab strategy during Create.
        /// </summary>
        public bool ShowVirtualOpenings { get; set; }

        /// <summary>
        /// ShowU0 and ShowU1Star are copied into the perimeter strategy when Create runs; changing
        /// them later has no effect on the built perimeters.
        /// </summary>
        public bool ShowU0 { get; set; }

        public bool ShowU1Star { get; set; }

        /// <summary>
        /// Offered only for codes the program does not calculate; no perimeter lines are built.
        /// </summary>
        public bool ShowAnchorPerimeterLines { get; set; }

        /// <summary>
        /// Offered only for codes the program does not calculate; no shear stress is built.
        /// </summary>
        public bool ShowShearstress { get; set; }

        /// <summary>
        /// Null when CreateColumn finds no strategy for the model's shape and location.
        /// </summary>
        public IColumnPlanGeometry Column { get; private set; }

        public ISlabPlanGeometry Slab { get; private set; }

        public IPerimeterPlanGeometry Perimeter { get; private set; }

        /// <summary>
        /// Holds the rails first, then the gaps. It stays null unless ShowRailPositionAndDirection
        /// is set and an arrangement exists.
        /// </summary>
        public IList<IPositionAndDirection> PositionAndDirection { get; private set; }

        public IArrangementPlanGeometry Arrangement { get; private set; }

        public IRasterPlanGeometry Raster { get; private set; }

        public ICoordinateSystemGeometry CoordinateSystem { get; private set; }

        public IShearstressPlanGeometry Shearstress { get; private set; }

        public void Create()
        {
            if (m_Model == null)
            {
                return;
            }

            // These three depend only on the model and are always attempted once the model is
            // present.
            Column = CreateColumn(m_Model);
            Slab = CreateSlab();
            Raster = CreateRaster();

            // The calculation service may be null even when the perimeter service exists; it is
            // passed on to the perimeter strategy as it is.
            var perimeterService = m_ServiceProvider?.GetService<IPerimeterService>();
            var calculationService = m_ServiceProvider?.GetService<ICalculationService>();
            if (perimeterService != null)
            {
                Perimeter = new PerimeterStrategy(m_Model, perimeterService, calculationService) { ShowU0 = ShowU0, ShowU1Star = ShowU1Star }.Create();
            }

            // Null when there is no provider or no calculation service, when the results are not
            // ICommonCalculationResults, or when they did not succeed.
            var arrangement = GetArrangement(m_ServiceProvider);
            if (arrangement != null)
            {
                Arrangement = CreateArrangement(arrangement);
                if (ShowRailPositionAndDirection)
                {
                    // A null Gaps list counts as empty. For example, four rails and two gaps give
                    // six entries, with the four rails first.
                    PositionAndDirection = arrangement.Rails.Cast<IPositionAndDirection>().Concat(arrangement.Gaps ?? new List<IPositionAndDirection>()).ToList();
                }
            }

            // The coordinate system is positioned from the slab outline, so an empty or missing
            // contour means no symbol is built.
            if (Slab?.Contour != null && Slab.Contour.Points.Count > 0)
            {
                CoordinateSystem = new CoordinateSystemStrategy(m_Model, Slab).Create();
            }
        }

        /// <summary>
        /// The arrangement of a successful calculation, as the 3D view uses it; otherwise null.
        /// </summary>
        internal static IArrangement GetArrangement(IServiceProvider serviceProvider)
        {
            // The as cast turns results of any other type into null, which is handled the same way
            // as a failed calculation.
            var results = serviceProvider?.GetService<ICalculationService>()?.Results as ICommonCalculationResults;
            return results != null && results.IsSuccessful ? results.Arrangement : null;
        }

        /// <summary>
        /// Wall corners and wall ends have their own outline; every other location is drawn by
        /// the column's shape.
        /// </summary>
        internal static IColumnPlanGeometry CreateColumn(IGeometryModel model)
        {
            ColumnBaseStrategy strategy = null;
            // Location is checked before shape, so a wall corner or wall end uses its own outline
            // whatever ColumnType says.
            switch (model.EdgeType)
            {
                case EColumnLocation.WallCorner:
                    strategy = new ColumnInternalCornerStrategy(model);
                    break;
                case EColumnLocation.WallEnd:
                    strategy = new ColumnWallendStrategy(model);
                    break;
                default:
                    switch (model.ColumnType)
                    {
                        case EColumnShape.Rectangular: strategy = new ColumnRectangleStrategy(model); break;
                        case EColumnShape.Circular: strategy = new ColumnCircleStrategy(model); break;
                        case EColumnShape.Oval: strategy = new ColumnOvalStrategy(model); break;
                    }
                    break;
            }
            // The strategy is null for a shape outside the three cases, and the method then
            // returns null.
            return strategy?.Create();
        }

        /// <summary>
        /// The slab reaches 6 dm beyond the column faces, or up to a free edge.
        /// </summary>
        private ISlabPlanGeometry CreateSlab()
        {
            // Re-entrant corners, wall corners and wall ends have their own slab. Internal, edge
            // and corner columns share the rectangle strategy.
            SlabBaseStrategy strategy;
            switch (m_Model.EdgeType)
            {
                case EColumnLocation.ReentrantCorner:
                    strategy = new SlabReEntrantCornerStrategy(m_Model);
                    break;
                case EColumnLocation.WallCorner:
                    strategy = new SlabInternalCornerStrategy(m_Model);
                    break;
                case EColumnLocation.WallEnd:
                    strategy = new SlabWallendStrategy(m_Model);
                    break;
                default:
                    strategy = new SlabRectangleStrategy(m_Model);
                    break;
            }
            // Must be set before strategy.Create. For example, a dm of 200 gives an extension of
            // 1200 beyond the column faces.
            strategy.dm_x_6 = 6 * m_Model.dm;
            strategy.ShowVirtualOpenings = ShowVirtualOpenings;
            return strategy.Create();
        }

        private IRasterPlanGeometry CreateRaster()
        {
            // Every location has its own raster strategy; any value not listed falls to the
            // internal one.
            RasterBaseStrategy strategy;
            switch (m_Model.EdgeType)
            {
                case EColumnLocation.Edge:
                    strategy = new RasterStrategy_EdgeColumn(m_Model);
                    break;
                case EColumnLocation.Corner:
                    strategy = new RasterStrategy_CornerColumn(m_Model);
                    break;
                case EColumnLocation.ReentrantCorner:
                    strategy = new RasterStrategy_ReentrantCorner(m_Model);
                    break;
                case EColumnLocation.WallCorner:
                    strategy = new RasterStrategy_InternalCorner(m_Model);
                    break;
                case EColumnLocation.WallEnd:
                    strategy = new RasterStrategy_Wallend(m_Model);
                    break;
                default:
                    strategy = new RasterStrategy_InternalColumn(m_Model);
                    break;
            }
            return strategy.Create();
        }

        private IArrangementPlanGeometry CreateArrangement(IArrangement arrangement)
        {
            var geometry = new ArrangementPlanGeometry();
            // Builds one RailPlanGeometry per rail, in the arrangement's rail order. The sheet
            // contour comes from the same routine the 3D arrangement uses.
            foreach (IRail rail in arrangement.Rails)
            {
                var railGeometry = new RailPlanGeometry
                {
                    Contour = Arrangement3DStrategy.CreateSheetContour(rail),
                    AnchorDiameter = rail.AnchorDiameter,
                    IsTypeOf = rail.IsTypeOf,
                    Rail = rail,
                    Arrangement = arrangement
                };
                // Each anchor position becomes a new Vector2D built from the rail's position.
                railGeometry.AnchorPositions.AddRange(rail.AnchorPositions.Select(n => new Vector2D(n)));
                geometry.Rails.Add(railGeometry);
            }

            // A null strategy or a null result leaves DimensionLines empty, but the rails are
            // still returned.
            var dimensionLines = CreateDimensionLinesStrategy(arrangement)?.Create();
            if (dimensionLines != null)
            {
                geometry.DimensionLines.AddRange(dimensionLines);
            }
            return geometry;
        }

        /// <summary>
        /// Picked by the location the rails were arranged for. Round internal columns and oval
        /// re-entrant corners get no dimension lines.
        /// </summary>
        private ArrangementPlanDimensionLinesStrategy_Base CreateDimensionLinesStrategy(IArrangement arrangement)
        {
            // The choice follows EdgeTypeForArrangement, not EdgeType, so the dimension lines
            // match the location the rails were laid out for. The wall locations are settled
            // first, whatever the shape.
            switch (m_Model.EdgeTypeForArrangement)
            {
                case EColumnLocation.WallCorner:
                    return new ArrangementPlanDimensionLinesStrategy_WallCorner(m_Model, arrangement);
                case EColumnLocation.WallEnd:
                    return new ArrangementPlanDimensionLinesStrategy_Wallend(m_Model, arrangement);
            }

            // Any shape and location pair not listed below breaks out of its inner switch and
            // reaches the final return of null.
            switch (m_Model.ColumnType)
            {
                case EColumnShape.Rectangular:
                    switch (m_Model.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal: return new ArrangementPlanDimensionLinesStrategy_RectangularInternal(m_Model, arrangement);
                        case EColumnLocation.Edge: return new ArrangementPlanDimensionLinesStrategy_RectangularEdge(m_Model, arrangement);
                        case EColumnLocation.Corner: return new ArrangementPlanDimensionLinesStrategy_RectangularCorner(m_Model, arrangement);
                        case EColumnLocation.ReentrantCorner: return new ArrangementPlanDimensionLinesStrategy_RectangularReentrantCorner(m_Model, arrangement);
                    }
                    break;
                case EColumnShape.Circular:
                    switch (m_Model.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Edge: return new ArrangementPlanDimensionLinesStrategy_CircularEdge(m_Model, arrangement);
                        case EColumnLocation.Corner: return new ArrangementPlanDimensionLinesStrategy_CircularCorner(m_Model, arrangement);
                        case EColumnLocation.ReentrantCorner: return new ArrangementPlanDimensionLinesStrategy_CircularReentrantCorner(m_Model, arrangement);
                    }
                    break;
                case EColumnShape.Oval:
                    switch (m_Model.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal: return new ArrangementPlanDimensionLinesStrategy_OvalInternal(m_Model, arrangement);
                        case EColumnLocation.Edge: return new ArrangementPlanDimensionLinesStrategy_OvalEdge(m_Model, arrangement);
                        case EColumnLocation.Corner: return new ArrangementPlanDimensionLinesStrategy_OvalCorner(m_Model, arrangement);
                    }
                    break;
            }
            // CreateArrangement treats this null as having no dimension lines.
            return null;
        }
    }
}
