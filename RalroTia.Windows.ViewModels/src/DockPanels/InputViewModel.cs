using FentaVan.Extensions;
using FentaVan.WPF.Controls;
using RalroTia.Services;
using RalroTia.Windows.ViewModels.Input;
using System;
using System.ComponentModel;

namespace RalroTia.Windows.ViewModels.DockPanels
{
  /// <summary>
  /// View model for a input view.
  /// </summary>
  /// <threadsafety static="true" instance="false"/>
  public class InputViewModel
    : AbstractBindableViewModel
  {
    private static readonly PropertyChangedEventArgs m_currentViewArgs =
      EventExtensions.CreatePropertyChangedArgs<InputViewModel>(o => o.CurrentView);

    private static readonly PropertyChangedEventArgs m_positionViewArgs =
      EventExtensions.CreatePropertyChangedArgs<InputViewModel>(o => o.PositionView);

    private static readonly PropertyChangedEventArgs m_componentViewArgs =
      EventExtensions.CreatePropertyChangedArgs<InputViewModel>(o => o.ComponentView);

    private static readonly PropertyChangedEventArgs m_projectViewArgs =
      EventExtensions.CreatePropertyChangedArgs<InputViewModel>(o => o.ProjectView);

    private readonly IServiceProvider m_serviceProvider;

    private readonly IDataElementService m_dataElementService;

    private AbstractViewModel m_currentView;
    private PositionViewModel m_positionView;
    private ComponentViewModel m_componentView;
    private ProjectViewModel m_projectView;

    /// <summary>
    /// Initializes a new instance of the <see cref="InputViewModel"/> class.
    /// </summary>
    public InputViewModel()
    {
      PositionView = new PositionViewModel();
      ComponentView = new ComponentViewModel();
      ProjectView = new ProjectViewModel();
      CurrentView = PositionView;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InputViewModel"/> class.
    /// </summary>
    /// <param name="serviceProvider">The service provider.</param>
    public InputViewModel(IServiceProvider serviceProvider)
    {
      m_serviceProvider = serviceProvider.ThrowIfNull("serviceProvider");

      PositionView = new PositionViewModel(serviceProvider);
      ComponentView = new ComponentViewModel();
      ProjectView = new ProjectViewModel();
      CurrentView = PositionView;

#if !USE_FILE_LOADER_SERVICE
      m_dataElementService = m_serviceProvider.GetService<IDataElementService>(true);
      if (m_dataElementService != null)
      {
        m_dataElementService.Root.SelectedElementChanged += OnSelectedElementChanged;
      }
#endif
    }

    /// <summary>
    /// Gets or sets the current view.
    /// </summary>
    public AbstractViewModel CurrentView
    {
      get { return m_currentView; }
      set
      {
        if (m_currentView != value)
        {
          m_currentView = value;
          firePropertyChangedEvent(m_currentViewArgs);
        }
      }
    }

    public PositionViewModel PositionView
    {
      get { return m_positionView; }
      set
      {
        if (m_positionView != value)
        {
          m_positionView = value;
          firePropertyChangedEvent(m_positionViewArgs);
        }
      }
    }

    public ComponentViewModel ComponentView
    {
      get { return m_componentView; }
      set
      {
        if (m_componentView != value)
        {
          m_componentView = value;
          firePropertyChangedEvent(m_componentViewArgs);
        }
      }
    }

    public ProjectViewModel ProjectView
    {
      get { return m_projectView; }
      set
      {
        if (m_projectView != value)
        {
          m_projectView = value;
          firePropertyChangedEvent(m_projectViewArgs);
        }
      }
    }

    /// <summary>
    /// Called when a data node has been selected.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">Event arguments</param>
    private void OnSelectedElementChanged(object sender, EventArgs e)
    {
      var dataElement = m_dataElementService.Root.SelectedElement;

      if (dataElement != null)
      {
        if (typeof(SellaVia.Data.StructurePosition).IsAssignableFrom(dataElement.GetType()))
        {
          CurrentView = PositionView;
        }
        else if (typeof(SellaVia.Data.StructureComponent).IsAssignableFrom(dataElement.GetType()))
        {
        }
        else if (typeof(SellaVia.Data.StructureProject).IsAssignableFrom(dataElement.GetType()))
        { 
          ProjectView.Project = (SellaVia.Data.StructureProject)dataElement;
          CurrentView = ProjectView;
        }
      }
    }

  }
}
