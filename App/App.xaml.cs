using RalroTia.Contracts;
using RalroTia.PartsList.Services;
using RalroTia.Services;
using RalroTia.Windows.ViewModels.Host;
using RalroTia.Windows.ViewModels.Validation;
using SellaVia;
using System;
using System.ComponentModel.Design;
using System.Windows;

namespace RalroTia
{
    /// <summary>
    /// The program's start: asks for the region, builds the service container that every part of
    /// the program uses and shows the main window.
    /// </summary>
    public partial class App : Application
    {
        public ServiceContainer Services { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The splash window closes before the main window opens, which must not end the program.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            // The region is read by every new position, so it is written before the container
            // makes the first one.
            ERegion? region = ShowSplashScreen();
            if (region == null)
            {
                Shutdown();
                return;
            }
            Setting.SetValue("SplashScreen", "Region", region.ToString());

            // The 2D view (RalroTia.Graphic2D), the printing (RalroTia.Printing), the print and DXF runs (RalroTia.MergedPrinting) and the parts list open WPF and WinForms windows,
            // and the 3D view (RalroTia.Graphic3D) builds a WPF pane, so the program, not the composition, brings
            // their factories; the 2D graphics come before the printing, which draws its sketches
            // through them. The validation, 2D and 3D services add their panes to the docking
            // service (a view factory too, as it would show WPF views in the tests) as they finish loading.
            Services = ServiceComposition.Create(new DockingServiceFactory(), new Graphic2DServiceFactory(), new PrintingServiceFactory(), new MergePrintingHelperFactory(), new MergedPrintingServiceFactory(), new MergedDXFServiceFactory(), new PartsListServiceFactory(), new Graphic3DServiceFactory());
            Services.AddService(typeof(Application), this);
            RegisterWindowServices(Services);

            var mainWindowViewModel = new MainWindowViewModel(Services);
            Services.AddService(typeof(MainWindowViewModel), mainWindowViewModel);
            new Windows.Commands.ApplicationCommands(Services);
            // Reads the position of the Input pane, so it comes after the main window's view model.
            new ValidationController(Services);

            // The first load runs when the Project Explorer pane is loaded (its LoadedCommand).
            MainWindow = new MainWindow { DataContext = mainWindowViewModel };
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow.Show();
        }

        /// <summary>
        /// Creates and registers the services of the window: the dialog helper, the load/save
        /// service and the application services.
        /// </summary>
        partial void RegisterWindowServices(ServiceContainer services);

        /// <summary>
        /// Shows the splash screen in a small window until Start is pressed; returns the region
        /// chosen, or null when the window was closed without one. The region of the last start
        /// is chosen beforehand.
        /// </summary>
        private static ERegion? ShowSplashScreen()
        {
            var splashScreen = new SplashScreenViewModel();
            if (Enum.TryParse(Setting.GetValue("SplashScreen", "Region", string.Empty), out ERegion lastRegion))
            {
                splashScreen.Region = lastRegion;
                splashScreen.IsAustraliaChecked = lastRegion == ERegion.Australia;
                splashScreen.IsUnitedKingdomChecked = lastRegion == ERegion.UnitedKingdom;
            }
            var window = new Window
            {
                Content = splashScreen,
                Title = "RalroTia",
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            splashScreen.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(SplashScreenViewModel.DialogResult))
                {
                    window.DialogResult = splashScreen.DialogResult;
                }
            };
            return window.ShowDialog() == true ? splashScreen.Region : null;
        }
    }
}
