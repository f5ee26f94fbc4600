/*
 * Once the container has finished loading, creates the 3D view with its view model and controller,
 * wraps it in a docking pane with the header 3D, and adds that pane to the docking manager.
 * DockingPaneViewModel accepts only its first assignment and raises PropertyChanged with a cached
 * args instance.
 */
using FentaVan.Extensions;
using SellaVia.Common;
using RalroTia.Contracts;
using RalroTia.Graphic3D.Controller;
using RalroTia.Windows.Controls;
using RalroTia.Windows.ViewModels;
using RalroTia.Windows.ViewModels.DockPanels;
using System;
using System.ComponentModel;

namespace RalroTia.Services
{
    class Graphic3DService : AbstractNotifyPropertyChanged, IService, IDelayLoadService
    {
        private IServiceProvider m_serviceProvider;
        private IDockingPaneViewModel m_dockingPaneViewModel;

        public Graphic3DService()
        {
        }

        public string Name => GetType().FullName;

        public IDockingPaneViewModel DockingPaneViewModel
        {
            get { return m_dockingPaneViewModel; }
            set
            {
                // Assignments are ignored while a pane is held, so the pane created at load stays
                // fixed. Assigning null while the field is empty still raises the event.
                if (m_dockingPaneViewModel == null)
                {
                    m_dockingPaneViewModel = value;
                    firePropertyChangedEvent(m_dockingPaneViewModelArgs);
                }
            }
        }

        public void OnContainerLoadFinished(IServiceProvider container)
        {
            m_serviceProvider = container.ThrowIfNull("container");

            IDockingService dockingService = m_serviceProvider.GetService<IDockingService>();

            Graphic3DView view3D = new Graphic3DView();
            Graphic3DViewModel graphic3DViewModel = new Graphic3DViewModel();
            view3D.DataContext = graphic3DViewModel;
            // The same view model instance serves as the view's DataContext and is handed to the
            // controller.
            view3D.Controller = new Graphic3DController(graphic3DViewModel, container);

            string header = "3D";

            DockingPaneViewModel = new DockingPaneViewModel
            {
                Content = view3D,
                SerializationTag = "View3D",
                Tag = DockContainerTags.View,
                Header = header
            };

            // Without a docking service, the pane is still created and stored but is not added to
            // any manager.
            if (dockingService != null)
            {
                dockingService.Manager.Panes.Add(DockingPaneViewModel);
            }
        }

        private static readonly PropertyChangedEventArgs m_dockingPaneViewModelArgs = EventExtensions.CreatePropertyChangedArgs<Graphic3DService>(o => o.DockingPaneViewModel);
    }
}
