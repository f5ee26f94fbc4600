using FentaVan.Extensions;
using RalroTia.Services;
using RalroTia.Windows.Controls.ProjectExplorer;
using RalroTia.Windows.ViewModels.DockPanels;
using System.Windows;
using System.Windows.Controls;

namespace RalroTia.Views
{
    /// <summary>
    /// The Project Explorer pane: RalroTia.Windows.Controls.ProjectExplorer's ProjectExplorer over the project data of the data element
    /// service, and the "new calculation" button of the view model. Its first Loaded runs the
    /// first load (ProjektExplorerViewModel.LoadedCommand, which then sets itself to null).
    /// </summary>
    public partial class ProjectExplorerPane : UserControl
    {
        public ProjectExplorerPane()
        {
            InitializeComponent();
            var dataElementService = ((App)Application.Current).Services.GetService<IDataElementService>();
            ExplorerHost.Content = new ProjectExplorer(dataElementService.Root) { FilterForFileDialog = App.ProjectFileFilter };
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            (DataContext as ProjektExplorerViewModel)?.LoadedCommand?.Execute(null);
        }
    }
}
