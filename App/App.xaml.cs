using RalroTia.Services;
using System.ComponentModel.Design;
using System.Windows;

namespace RalroTia
{
    /// <summary>
    /// The program's start: builds the service container that every part of the program uses.
    /// </summary>
    public partial class App : Application
    {
        public ServiceContainer Services { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The printing (020) opens WPF and WinForms dialogs, so the program, not the
            // composition, brings its factories.
            Services = ServiceComposition.Create(new PrintingServiceFactory(), new MergePrintingHelperFactory());
        }
    }
}
