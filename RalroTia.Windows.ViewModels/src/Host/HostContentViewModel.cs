/*
 * Holds the three parts of the host window's content, a main menu, the dock area and a status bar,
 * and raises a change notification when any of them is replaced by another instance. The
 * parameterless constructor builds the parts without services. The other constructor checks the
 * provider first and passes the same provider to all three parts.
 */
using FentaVan.Extensions;
using FentaVan.WPF.Controls;
using System;
using System.ComponentModel;

namespace RalroTia.Windows.ViewModels.Host
{
    public class HostContentViewModel : AbstractViewModel
    {
        // property arguments.
        private static readonly PropertyChangedEventArgs m_mainMenuArgs = EventExtensions.CreatePropertyChangedArgs<HostContentViewModel>(o => o.MainMenu);
        /// <summary>
        /// The event args are created once per type and reused on every change.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_dockAreaArgs = EventExtensions.CreatePropertyChangedArgs<HostContentViewModel>(o => o.DockArea);
        private static readonly PropertyChangedEventArgs m_statusBarArgs = EventExtensions.CreatePropertyChangedArgs<HostContentViewModel>(o => o.StatusBar);

        /// <summary>
        /// Set only by the provider constructor; with the parameterless one it stays null.
        /// </summary>
        private readonly IServiceProvider m_serviceProvider;
        private MenuViewModel m_mainMenu;
        private DockAreaViewModel m_dockArea;
        private StatusBarViewModel m_statusBar;

        /// <summary>
        /// The children built here get no provider, so the dock area gets no info pane and no
        /// docking binding.
        /// </summary>
        public HostContentViewModel()
        {
            MainMenu = new MenuViewModel();
            DockArea = new DockAreaViewModel();
            StatusBar = new StatusBarViewModel();
        }

        public HostContentViewModel(IServiceProvider serviceProvider)
        {
            m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));

            MainMenu = new MenuViewModel(serviceProvider);
            DockArea = new DockAreaViewModel(serviceProvider);
            StatusBar = new StatusBarViewModel(serviceProvider);
        }

        public MenuViewModel MainMenu
        {
            get => m_mainMenu;
            set
            {
                // Comparison is by reference, so only assigning a different instance notifies.
                if (!ReferenceEquals(m_mainMenu, value))
                {
                    m_mainMenu = value;
                    firePropertyChangedEvent(m_mainMenuArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets the dock area.
        /// </summary>
        ///
        /// <value>
        /// The dock area.
        /// </value>
        public DockAreaViewModel DockArea
        {
            get => m_dockArea;
            set
            {
                if (!ReferenceEquals(m_dockArea, value))
                {
                    m_dockArea = value;
                    firePropertyChangedEvent(m_dockAreaArgs);
                }
            }
        }

        public StatusBarViewModel StatusBar
        {
            get => m_statusBar;
            set 
            { 
                if (!ReferenceEquals(m_statusBar, value)) 
                { 
                    m_statusBar = value; 
                    firePropertyChangedEvent(m_statusBarArgs);
                } 
            }
        }
    }
}
