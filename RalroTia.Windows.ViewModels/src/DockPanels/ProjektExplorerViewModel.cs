using FentaVan.Extensions;
using FentaVan.IO;
using FentaVan.Windows.ViewModels;
using FentaVan.WPF.Controls;
using RalroTia.Services;
using RalroTia.Windows.Commands;
using RalroTia.Windows.Controls.ProjectExplorer;
using System;
using System.ComponentModel;

namespace RalroTia.Windows.ViewModels.DockPanels
{
  /// <summary>
  /// The view model of the <see cref="ProjectExplorer"/>.
  /// </summary>
  /// <threadsafety static="true" instance="false"/>
  public class ProjektExplorerViewModel
    : AbstractViewModel
  {
    private readonly IServiceProvider m_serviceProvider;

    private System.Windows.Input.ICommand m_loadedCommand;
    private ButtonViewModel m_newPosition;

    private static readonly PropertyChangedEventArgs m_loadedCommandArgs =
      EventExtensions.CreatePropertyChangedArgs<ProjektExplorerViewModel>(o => o.LoadedCommand);

    private static readonly PropertyChangedEventArgs m_newPositionArgs =
      EventExtensions.CreatePropertyChangedArgs<ProjektExplorerViewModel>(o => o.NewPosition);

    /// <summary>
    /// Initializes a new instance of the <see cref="ProjektExplorerViewModel"/> class.
    /// </summary>
    public ProjektExplorerViewModel()
    {
      // The parameterless constructor only builds the button; without a service provider the
      // command has no parameter to run with.
      NewPosition = new ButtonViewModel
      {
        Content = "new calculation",
        Command = new UiWrapperCommand(new NewPositionCommand())
      };
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProjektExplorerViewModel"/>
    /// class.
    /// </summary>
    /// <param name="serviceProvider">The service provider.</param>
    public ProjektExplorerViewModel(IServiceProvider serviceProvider)
      : this()
    {
      m_serviceProvider = serviceProvider.ThrowIfNull("serviceProvider");
      LoadedCommand = new DelegateCommand(OnFirstLoaded);
      // The new-position command receives the service provider as its parameter, so it must be set
      // before the toolbar command is wired.
      NewPosition.CommandParameter = m_serviceProvider;
      // Toolbar command forwards to the same button command and parameter, so both entry points
      // behave the same.
      ToolBarCommands.NewPosition =
        new DelegateCommand(p => NewPosition.Command.Execute(NewPosition.CommandParameter));
    }

    /// <summary>
    /// Gets or sets the first loaded command.
    /// </summary>
    public System.Windows.Input.ICommand LoadedCommand
    {
      get { return m_loadedCommand; }
      set
      {
        if (m_loadedCommand != value)
        {
          m_loadedCommand = value;
          firePropertyChangedEvent(m_loadedCommandArgs);
        }
      }
    }

    /// <summary>
    /// Gets or sets the new position button
    /// </summary>
    public ButtonViewModel NewPosition
    {
      get { return m_newPosition; }
      set
      {
        if (m_newPosition != value)
        {
          m_newPosition = value;
          firePropertyChangedEvent(m_newPositionArgs);
        }
      }
    }

    /// <summary>
    /// Called when the application has been loaded once.
    /// </summary>
    private void OnFirstLoaded(object parameter)
    {
      // Runs once on first load: adds the controller model to the data service and clears the
      // changed flag so start-up does not count as an edit.
      var controller = m_serviceProvider.GetService<IViewController>();
      var dataService = m_serviceProvider.GetService<IDataElementService>();
      if (controller != null && dataService != null)
      {
        dataService.Add(controller.Model, true);
        dataService.Root.Changed = false;
      }

      // A first command-line argument naming an existing file loads that file; otherwise, or
      // without arguments, a new position is created from the template.
      if (System.Environment.GetCommandLineArgs().GetUpperBound(0) > 0)
      {
        string[] sysargs = System.Environment.GetCommandLineArgs();
        if (System.IO.File.Exists(sysargs[1]))
        {
          // Events must be allowed before loading so the loaded data notifies the views.
          dataService.Root.AllowingSendEvents = true;
          // Datenmodel laden
          var loadService = m_serviceProvider.GetService<ILoadSaveService>();
          loadService.Load(sysargs[1]);
        }
        else
        {
          LoadPositionTemplate();
        }
      }
      else
      {
        LoadPositionTemplate();
      }

      // Enabling and refreshing the controller marks data as changed, so the flag is cleared again
      // afterwards.
      if (!controller.Enabled)
      {
        controller.Enabled = true;
        controller.Refresh();
        dataService.Root.Changed = false;
      }

      // Rewired after loading so the toolbar command uses the current button command and
      // parameter.
      ToolBarCommands.NewPosition =
        new DelegateCommand(p => NewPosition.Command.Execute(NewPosition.CommandParameter));

      // Setting the command to null keeps later Loaded events from running this start-up again.
      LoadedCommand = null;
    }
    /// <summary>
    /// Creates a new position with calculation switched off and turns it back on only after the
    /// main window has rendered its content.
    /// </summary>
    private void LoadPositionTemplate()
    {
      IViewController viewcontroller = m_serviceProvider.GetService<IViewController>();
      ICalculationService calculationService = m_serviceProvider.GetService<ICalculationService>();
      
      // Prevent heavy load while creating the new position
      calculationService.Enabled = false;

      viewcontroller.NewModelCommand.Execute(null);

      // The handler is never detached, but ContentRendered fires only once per window, so
      // calculation is re-enabled once.
      System.Windows.Application.Current.MainWindow.ContentRendered += delegate
      {
        // After creating the new position enable the calculation service again
        calculationService.Enabled = true;
      };
    }
  }
}
