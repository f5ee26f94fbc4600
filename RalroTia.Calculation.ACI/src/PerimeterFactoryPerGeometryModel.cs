using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Measurement;
using FentaVan.Extensions;
using RalroTia.Services;

namespace RalroTia.Calculation.ACI
{
    /// <summary>
    /// Binds one geometry model to the arrangement strategy for its column shape and supplies outer
    /// perimeters built from the minimum arrangement's rails.
    /// </summary>
    internal class PerimeterFactoryPerGeometryModel
    {
        /// <summary>
        /// A service provider.
        /// </summary>
        protected IServiceProvider m_ServiceProvider;
        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>The model.</value>
        protected Contracts.IGeometryModel m_GeometryModel;
        /// <summary>
        /// Gets the PerimeterService.
        /// </summary>
        /// <value>The service.</value>
        protected IPerimeterService m_PerimeterService;

        /// <summary>Gets the position and direction.</summary>
        /// <value>The position and direction.</value>
        protected List<Contracts.IPositionAndDirection> m_PositionAndDirection;

        /// <summary>
        /// List of AnchorDiameters
        /// </summary>
        private List<int> m_anchorDiameters;
        /// <summary>
        /// Dictionary of the stud properties per stud size.
        /// </summary>
        private Dictionary<int, StudProperties> m_studProperties;
        /// <summary>
        /// Passed on to the arrangement strategy, which uses it to test whether an arrangement is
        /// sufficient for a given value.
        /// </summary>
        private Func<Contracts.IArrangement, double, bool> m_check_Arrangement_sufficient;


        /// <summary>Initializes a new instance of the <see cref="PerimeterFactoryPerGeometryModel"/> class.</summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <param name="model">The model.</param>
        public PerimeterFactoryPerGeometryModel(IServiceProvider serviceProvider, Contracts.IGeometryModel model,
            Func<Contracts.IArrangement, double, bool> check_Arrangement_sufficient, List<int> anchorDiameters, Dictionary<int, StudProperties> studProperties)
        {
            m_ServiceProvider = serviceProvider;
            m_GeometryModel = model;
            m_check_Arrangement_sufficient = check_Arrangement_sufficient;
            m_anchorDiameters = anchorDiameters;
            m_studProperties = studProperties;

            // Must run before the minimum arrangement is created below, because that call goes
            // through the strategy chosen here.
            SetArrangementFactoryStrategy();

            // A null service provider leaves the perimeter service null, and Get_uOut_Angular then
            // returns null.
            m_PerimeterService = m_ServiceProvider?.GetService<IPerimeterService>();
            // The rails of the minimum arrangement built with argument 2 fix the positions and
            // directions that every outer perimeter from this instance uses.
            var arrangement = ArrangementFactoryStrategy?.CreateMinimumArrangement(2);
            // A null arrangement falls back to an empty list, so the field is never null.
            m_PositionAndDirection = arrangement?.Rails.OfType<Contracts.IPositionAndDirection>().ToList()
                ?? new List<Contracts.IPositionAndDirection>();

        }
        /// <summary>
        /// Stays null for a column shape or location not handled in SetArrangementFactoryStrategy.
        /// </summary>
        public ArrangementFactoryStrategy_Base ArrangementFactoryStrategy
        {
            get; private set;
        }
        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>The model.</value>
        public Contracts.IGeometryModel GeometryModel
        {
            get => m_GeometryModel;
        }

        /// <summary>Creates a Angular perimeter calculation alogithm for outside.</summary>
        /// <param name="ls">The tangent perimeter.</param>
        /// <returns>Returns the Angular perimeter alogithm for outside.</returns>
        public Contracts.IPerimeter Get_uOut_Angular(double ls)
        {
            // Returns null when no perimeter service was resolved; callers must handle that.
            return m_PerimeterService?.Get_uOut_Angular(m_GeometryModel, ls, m_PositionAndDirection);
        }

        /// <summary>
        /// Every listed location maps to the same strategy per shape, so only the column shape
        /// picks the type.
        /// </summary>
        private void SetArrangementFactoryStrategy()
        {
            switch (m_GeometryModel.ColumnType)
            {
                case Contracts.EColumnShape.Rectangular:
                    switch (m_GeometryModel.EdgeTypeForArrangement)
                    {
                        case Contracts.EColumnLocation.Internal:
                        case Contracts.EColumnLocation.Edge:
                        case Contracts.EColumnLocation.Corner:
                        case Contracts.EColumnLocation.ReentrantCorner:
                            ArrangementFactoryStrategy = new ArrangementFactoryStrategy_Rectangular(m_ServiceProvider, m_GeometryModel);
                            break;
                    }
                    break;
                case Contracts.EColumnShape.Circular:
                    switch (m_GeometryModel.EdgeTypeForArrangement)
                    {
                        case Contracts.EColumnLocation.Internal:
                        case Contracts.EColumnLocation.Edge:
                        case Contracts.EColumnLocation.Corner:
                        case Contracts.EColumnLocation.ReentrantCorner:
                            ArrangementFactoryStrategy = new ArrangementFactoryStrategy_Circular(m_ServiceProvider, m_GeometryModel);
                            break;
                    }
                    break;
            }

            // Callback, anchor diameters and stud properties are handed over by reference, so
            // later changes to those lists show up in the strategy.
            if (ArrangementFactoryStrategy != null)
            {
                ArrangementFactoryStrategy.Check_Arrangement_sufficient = m_check_Arrangement_sufficient;
                ArrangementFactoryStrategy.AnchorDiameters = m_anchorDiameters;
                ArrangementFactoryStrategy.StudProperties = m_studProperties;
            }
        }
    }
}
