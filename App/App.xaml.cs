using RalroTia.PartsList.Services;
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
            // The parts list opens WPF windows, so the program passes its service in rather than the
            // composition creating it.
            Services = ServiceComposition.Create(new PartsListServiceFactory());
        }
    }
}
