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
            Services = ServiceComposition.Create();
        }
    }
}
