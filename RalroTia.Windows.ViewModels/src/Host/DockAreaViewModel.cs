/*
 * Builds the list of docking panes: a project explorer pane, an input pane and, only when a
 * service provider is given, an info/result pane from ViewModelFactory. With a provider that
 * yields an IDockingService, Panes is taken over from the docking manager's pane collection by a
 * one-way binding, and the service's element-loaded command is exposed. Without one, Panes is a
 * collection owned here. Both constructors set up Panes and the two child view models before
 * createPanes runs, because createPanes adds to Panes and wraps ProjectExplorer and Input.
 */
using FentaVan.Bindings.Mapping;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Services;
using RalroTia.Windows.Commands;
using RalroTia.Windows.ViewModels.DockPanels;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using SellaVia.WPF.Controlls;
using System;

namespace RalroTia.Windows.ViewModels.Host
{
    public class DockAreaViewModel : AbstractBindableViewModel
    {
        // property arguments.
        private readonly IServiceProvider m_serviceProvider;
        private static readonly PropertyChangedEventArgs m_panesArgs = EventExtensions.CreatePropertyChangedArgs<DockAreaViewModel>(o => o.Panes);
        private static readonly PropertyChangedEventArgs m_projectExplorerArgs = EventExtensions.CreatePropertyChangedArgs<DockAreaViewModel>(o => o.ProjectExplorer);
        private static readonly PropertyChangedEventArgs m_inputArgs = EventExtensions.CreatePropertyChangedArgs<DockAreaViewModel>(o => o.Input);

        // support variables.
        private ObservableCollection<IDockingPaneViewModel> m_panes;
        private ProjektExplorerViewModel m_projectExplorer;
        private DockPanels.InputViewModel m_input;

        /// <summary>
        /// Path without services: m_panes is assigned directly, so no change event fires, no info
        /// pane is added and DockElementLoadedCommand stays null.
        /// </summary>
        public DockAreaViewModel()
        {
            m_panes = new ObservableCollection<IDockingPaneViewModel>();

            ProjectExplorer = new ProjektExplorerViewModel();
            Input = new DockPanels.InputViewModel();

            // Create Panes.
            createPanes();
        }

        public DockAreaViewModel(IServiceProvider serviceProvider)
        {

            {
                // The provider is kept because createPanes checks it to decide whether to add the
                // info pane.
                m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));

                ProjectExplorer = new ProjektExplorerViewModel(serviceProvider);
                Input = new DockPanels.InputViewModel(serviceProvider);

                // Bind panes to docking manager.
                var dockingService = serviceProvider.GetService<IDockingService>();
                // Without a docking service there is nothing to bind, so Panes gets a fresh
                // collection and DockElementLoadedCommand remains null.
                if (dockingService == null)
                {
                    Panes = new ObservableCollection<IDockingPaneViewModel>();
                }
                else
                {
                    // Panes follows the manager's collection in one direction only; createPanes
                    // then adds into whatever collection Panes holds, so Panes must not be null by
                    // then.
                    m_bindings
                        .AddOneWay(() => dockingService.Manager.Panes, () => Panes)
                        .ForceTargetUpdate();

                    DockElementLoadedCommand = new UiWrapperCommand(dockingService.ElementLoadedCommand);
                }
            }

            // Create Panes.
            createPanes();
        }

        /// <summary>
        /// Gets the service provider.
        /// </summary>
        ///
        /// <value>
        /// The service provider.
        /// </value>
        public IServiceProvider ServiceProvider => m_serviceProvider;

        public ICommand DockElementLoadedCommand { get; set; }

        public ObservableCollection<IDockingPaneViewModel> Panes
        {
            get => m_panes;
            set
            {
                // Reference check: assigning the same collection again raises nothing, while a
                // different collection with equal items still notifies.
                if (!ReferenceEquals(m_panes, value))
                {
                    m_panes = value;
                    firePropertyChangedEvent(m_panesArgs);
                }
            }
        }

        public ProjektExplorerViewModel ProjectExplorer
        {
            get => m_projectExplorer;
            set
            {
                if (!ReferenceEquals(m_projectExplorer, value))
                {
                    m_projectExplorer = value;
                    firePropertyChangedEvent(m_projectExplorerArgs);
                }
            }
        }

        public DockPanels.InputViewModel Input
        {
            get => m_input;
            set
            {
                if (!ReferenceEquals(m_input, value))
                {
                    m_input = value;
                    firePropertyChangedEvent(m_inputArgs);
                }
            }
        }

        /// <summary>
        /// Erzeugt die Docking-Fenster.
        /// </summary>
        ///
        private void createPanes()
        {
            // Panes are added in a fixed order: project explorer, input, then the optional info
            // pane.
            Panes.Add(ViewModelFactory.CreateDockingPaneViewModel("Project Explorer", ProjectExplorer, "ProjektExplorer"));
            Panes.Add(ViewModelFactory.CreateDockingPaneViewModel("Input", Input, "Input"));
            
            if (m_serviceProvider != null)
            {
                Panes.Add(ViewModelFactory.CreateInfoResultDockingPane(m_serviceProvider));
            }
        }
    }
}
