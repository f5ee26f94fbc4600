/*
 * Hosts the import wizard, using a view model built from the given component and target data as
 * the DataContext for its bindings.
 */
using SellaVia.Data;
using System.Windows;

namespace RalroTia.Windows.Controls.ProjectExplorer.ImportWizard
{
    /// <summary>
    /// Interaktionslogik für ImportWizardWindow.xaml
    /// </summary>
    public partial class ImportWizardWindow : Window
    {
        public ImportWizardWindow(StructureComponent structureComponent, StructureData structureData)
        {
            DataContext = new ImportWizardViewModel(structureComponent, structureData);
            InitializeComponent();
        }
    }
}
