/*
 * Connects the load increase calculation to the application's services: once the container has
 * loaded, it attaches to the view controller, listens for geometry changes and gets the perimeter
 * service. A new view model, a new design code or a changed load increase input rebuilds the EC2
 * strategy when the input is Calculated. Geometry changes then pass the new model to that strategy
 * and run it again.
 */
using System;
using RalroTia;


using RalroTia.Contracts;
using FentaVan.Extensions;
using System.Windows;
using SellaVia.Measurement;
using RalroTia.Services;
using RalroTia.LoadIncrease;
using SellaVia.Common;
using System.ComponentModel;

namespace RalroTia.Services
{
    class LoadIncreaseService : AbstractNotifyPropertyChanged, ILoadIncreaseService, IDelayLoadService, IView
    {
        private IServiceProvider m_serviceProvider;
        private IViewController m_viewController;
        private IGeometryService m_geometryService;
        private IPerimeterService m_perimeterService;

        public string Name { get { return GetType().FullName; } }
        public ILoadIncreaseResults Results
        {
            // Null whenever no strategy exists, or the strategy's last run produced no results.
            get { return m_LoadIncreaseFactorStrategy?.Results; }
        }

        public void OnContainerLoadFinished(IServiceProvider container)
        {
            m_serviceProvider = container.ThrowIfNull(nameof(container));
            m_viewController = m_serviceProvider.GetService<IViewController>();
            m_viewController?.Attach(this);
            m_geometryService = m_serviceProvider.GetService<IGeometryService>();

            (m_geometryService as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += GeometryService_PropertyChanged;
            m_perimeterService = m_serviceProvider.GetService<IPerimeterService>();
        }

        private void GeometryService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of GeometryModel triggers a new run, and only while a strategy exists,
            // i.e. while the input is Calculated.
            if (m_LoadIncreaseFactorStrategy != null && e.PropertyName.Equals(nameof(m_geometryService.GeometryModel)))
            {
                m_LoadIncreaseFactorStrategy.GeometryModel = m_geometryService.GeometryModel;
                m_LoadIncreaseFactorStrategy.Run();
            }
        }

        public void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(m_viewController.Model):
                case nameof(IPosition.DesignCode):
                // The loading input arrives as the composite name
                // "Loading.LoadIncreaseFactorInput".
                case nameof(IPosition.Loading) + "." + nameof(ILoading.LoadIncreaseFactorInput):
                    SetStrategy();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears the old strategy first, so any input other than Calculated leaves no strategy
        /// and Results becomes null.
        /// </summary>
        private void SetStrategy()
        {

            var position = m_viewController?.Model as IPosition;
            m_LoadIncreaseFactorStrategy = null;
            if (position == null) { return; }
            var enumValue = position.Loading.LoadIncreaseFactorInput;
            if (enumValue == ELoadIncreaseFactor.Calculated)
            {
                LoadIncreaseFactorStrategy_EC2 strategy = new LoadIncreaseFactorStrategy_EC2();
                m_LoadIncreaseFactorStrategy = strategy;
                // The geometry service sees the same change first, so its model is already the
                // position's; the strategy runs on it at once and again on each geometry change.
                strategy.Position = position;
                strategy.PerimeterService = m_perimeterService;
                // A null geometry service leaves GeometryModel null, and Run then returns without
                // setting a factor.
                strategy.GeometryModel = m_geometryService?.GeometryModel;
                strategy.Run();
            }
        }

        LoadIncreaseFactorStrategy_Base m_LoadIncreaseFactorStrategy = null;
    }

    /// <summary>
    /// Returns a new service on each call; the service gets its collaborators only in
    /// OnContainerLoadFinished.
    /// </summary>
    public class LoadIncreaseServiceFactory : IServiceFactory
    {
        public IService CreateService()
        {
            return new LoadIncreaseService();
        }
    }


}
