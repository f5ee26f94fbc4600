using FentaVan.IO;
using RalroTia.Windows.ViewModels;
using SellaVia.Design;
using System.ComponentModel.Design;

namespace RalroTia
{
    /// <summary>
    /// The services of the program's windows, which the start registers once the container is
    /// built. The docking service is not among them: the services add their panes to it while
    /// they finish loading, so the start hands its factory to the composition.
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// The file filter of the open and save dialogs: the project files (.asfx, as the
        /// templates of new projects); also that of the Project Explorer's import.
        /// </summary>
        internal const string ProjectFileFilter = "RalroTia project (*.asfx)|*.asfx";

        partial void RegisterWindowServices(ServiceContainer services)
        {
            services.AddService(typeof(IDialogHelper), new DialogHelper());
            services.AddService(typeof(ILoadSaveService), new LoadSaveService(new LoadSaveDocument(services), ProjectFileFilter));
            // The plug-ins see the program's services.
            services.AddService(typeof(IApplicationServices), new ApplicationServices(services));
        }
    }
}
