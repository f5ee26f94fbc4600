/*
 * Registers the 2D view and builds 2D graphics for other services. When the container finishes
 * loading, OnContainerLoadFinished keeps the provider and Init creates a docking pane that hosts a
 * Graphic2DControl. Init adds that pane to the docking manager when the docking service exists and
 * links a new Graphic2DController with the control's view model. Each Create method makes a fresh
 * input or result factory and passes the position on, so all of them need the provider that
 * OnContainerLoadFinished sets.
 */
using System;
using System.Windows.Controls;
using FentaVan.Extensions;
using FentaVan.ViewGraphic;
using SellaVia;
using RalroTia.Contracts;
using RalroTia.Graphic2D;
using RalroTia.Windows.ViewModels.DockPanels;

namespace RalroTia.Services
{
    internal class Graphic2DService : AbstractNotifyPropertyChanged, IGraphic2DService, SellaVia.Common.IService, IDelayLoadService
    {
        private IServiceProvider m_serviceProvider;

        #region IService ムンバ
        public Graphic2DService()
        {
        }

        /// <summary>
        /// The service's name is its full type name.
        /// </summary>
        public string Name
        {
            get { return GetType().FullName; }
        }

        public void OnContainerLoadFinished(IServiceProvider container)
        {
            m_serviceProvider = container.ThrowIfNull("container");

            Init();
        }

        private void Init()
        {
            var dockingPane = new DockingPaneViewModel();
            dockingPane.Content = new Graphic2DControl();
            dockingPane.Header = "2D";
            dockingPane.SerializationTag = "View2D";
            dockingPane.Tag = DockContainerTags.View;

            var docking = m_serviceProvider.GetService<IDockingService>();
            if (docking != null)
                docking.Manager.Panes.Add(dockingPane);

            var graph2DController = new Graphic2DController(m_serviceProvider);
            // The view model is the one Graphic2DControl set as DataContext in its constructor; if
            // it is not a Graphic2DViewModel, the controller is created but left unlinked.
            var graph2DViewModel = (dockingPane.Content as UserControl).DataContext as Graphic2DViewModel;
            if (graph2DViewModel != null)
            {
                // The controller draws into the view model's picture, and the view model gets both
                // the controller and the provider.
                graph2DController.Picture = graph2DViewModel.Picture;
                graph2DViewModel.Graphic2DController = graph2DController;
                graph2DViewModel.ServiceProvider = m_serviceProvider;
            }
        }

        #endregion
        #region IGraphic2DService Members

        public IGraphicForGraphics CreateInputGraphic(IPosition position)
        {
            var factory = new InputGraphicFactory(m_serviceProvider);
            return factory.CreateGraphic(position);
        }

        public IGraphicForGraphics CreatePlanResultGraphic(IPosition position)
        {
            var factory = new ResultGraphicFactory(m_serviceProvider);
            return factory.CreatePlanGraphic(position);
        }

        public IGraphicForGraphics CreateSectionResultGraphic(IPosition position)
        {
            var factory = new ResultGraphicFactory(m_serviceProvider);
            return factory.CreateSectionGraphic(position);
        }

        public vp_PartPicture CreateResultGraphicForDXF(IPosition position, vp_Viewport viewport)
        {
            var factory = new ResultGraphicFactory(m_serviceProvider);
            return factory.CreateResultGraphicForDXF(position, viewport);
        }

        public vp_PartPicture Create2DGraphicForDXF(IPosition position, vp_Viewport viewport)
        {
            var factory = new ResultGraphicFactory(m_serviceProvider);
            return factory.Create2DGraphicForDXF(position, viewport);
        }

        #endregion
    }
}
