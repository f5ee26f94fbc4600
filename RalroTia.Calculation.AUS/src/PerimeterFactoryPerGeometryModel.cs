/*
 * Builds outer perimeters for one geometry model by combining the perimeter service with rail
 * positions from a minimal arrangement. The constructor picks an arrangement strategy from the
 * column shape and hands it the sufficiency check, diameters and stud properties. It then resolves
 * the perimeter service and asks the strategy for a two-stud minimum arrangement, whose rails
 * become the position list. Get_uOut_Angular passes the model, the given length and that list to
 * the service.
 */
using FentaVan;
using FentaVan.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Measurement;
using SellaVia.Math;
using RalroTia.Contracts;
using RalroTia.Services;

namespace RalroTia.Calculation.AUS
{
    internal class PerimeterFactoryPerGeometryModel
    {
        public PerimeterFactoryPerGeometryModel(IServiceProvider serviceProvider, IGeometryModel model, Func<IArrangement, double, bool> check_Arrangement_sufficient, List<int> anchorDiameters, Dictionary<int, StudProperties> studProperties)
        {
            m_ServiceProvider = serviceProvider;
            m_GeometryModel = model;
            m_check_Arrangement_sufficient = check_Arrangement_sufficient;
            m_anchorDiameters = anchorDiameters;
            m_studProperties = studProperties;

            // Must run before the minimum arrangement is built, because it creates the strategy
            // and gives it the stud properties it may need.
            SetArrangementFactoryStrategy();

            m_PerimeterService = m_ServiceProvider?.GetService<IPerimeterService>();

            // An unsupported shape or location leaves the strategy null, so this yields null and
            // the position list falls back to empty.
            var minArrangement = ArrangementFactoryStrategy?.CreateMinimumArrangement(2);
            // Only rails that implement IPositionAndDirection are kept; OfType drops the rest.
            m_PositionAndDirection = minArrangement is null ? new List<IPositionAndDirection>() : minArrangement.Rails.OfType<IPositionAndDirection>().ToList();
            
        }

        protected IServiceProvider m_ServiceProvider;

        protected IGeometryModel m_GeometryModel;

        protected IPerimeterService m_PerimeterService;

        protected List<IPositionAndDirection> m_PositionAndDirection;

        private Func<IArrangement, double, bool> m_check_Arrangement_sufficient;

        private List<int> m_anchorDiameters;
        private Dictionary<int, StudProperties> m_studProperties;

        public ArrangementFactoryStrategy_Base ArrangementFactoryStrategy { get; private set; }

        public IGeometryModel GeometryModel { get { return m_GeometryModel; } }

        private void SetArrangementFactoryStrategy()
        {
            // Rectangular and circular columns get their own strategy for each of the four listed
            // locations; any other shape or location leaves ArrangementFactoryStrategy null.
            switch (m_GeometryModel.ColumnType)
            {
                case EColumnShape.Rectangular:
                    switch (m_GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                        case EColumnLocation.Edge:
                        case EColumnLocation.Corner:
                        case EColumnLocation.ReentrantCorner:
                            ArrangementFactoryStrategy = new ArrangementFactoryStrategy_Rectangular(m_ServiceProvider, m_GeometryModel);
                            break;
                        default:
                            break;
                    }
                    break;
                case EColumnShape.Circular:
                    switch (m_GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                        case EColumnLocation.Edge:
                        case EColumnLocation.Corner:
                        case EColumnLocation.ReentrantCorner:
                            ArrangementFactoryStrategy = new ArrangementFactoryStrategy_Circular(m_ServiceProvider, m_GeometryModel);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }

            // The list, dictionary and delegate are assigned by reference, so later changes to
            // them are seen by the strategy.
            if (ArrangementFactoryStrategy != null)
            {
                ArrangementFactoryStrategy.Check_Arrangement_sufficient = m_check_Arrangement_sufficient;
                ArrangementFactoryStrategy.AnchorDiameters = m_anchorDiameters;
                ArrangementFactoryStrategy.StudProperties = m_studProperties;
            }
        }

        public IPerimeter Get_uOut_Angular(double ls)
        {
            // Returns null when no perimeter service was resolved.
            return m_PerimeterService?.Get_uOut_Angular(m_GeometryModel, ls, m_PositionAndDirection);
        }
    }
}
