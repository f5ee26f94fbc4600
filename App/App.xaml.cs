using RalroTia.PartsList.Services;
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
            // The 2D view (012), the printing (020) and the parts list open WPF and WinForms windows,
            // and the 3D view (013) builds a WPF pane, so the program, not the composition, brings
            // their factories; the 2D graphics come before the printing, which draws its sketches
            // through them.
            Services = ServiceComposition.Create(new Graphic2DServiceFactory(), new PrintingServiceFactory(), new MergePrintingHelperFactory(), new MergedPrintingServiceFactory(), new MergedDXFServiceFactory(), new PartsListServiceFactory(), new Graphic3DServiceFactory());
        }
    }
}
