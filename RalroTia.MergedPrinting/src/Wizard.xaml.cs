using RalroTia.Contracts;
using RalroTia.MergedPrinting.Model;
using RalroTia.Windows.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;

namespace RalroTia.Windows
{

    /// <summary>
    /// The merged-print wizard window. Its DataContext is a WizardViewModel; the one who shows it
    /// registers it with the service provider, so that Finish can set the dialog result and close
    /// it, and shows it as a dialog. Cancel closes it through the button's IsCancel.
    /// </summary>
    public partial class Wizard : Window
    {

        public Wizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the wizard as a dialog with a provider over the container that holds the
        /// DialogModel of its tree and the window itself; gives the ticked positions once it is
        /// finished, null when it is cancelled.
        /// </summary>
        internal static List<IPosition> SelectPositions(IServiceProvider container)
        {
            var provider = new ServiceContainer(container);
            var dialogModel = new DialogModel();
            // The tree nodes take the model while the view model builds them.
            provider.AddService(typeof(DialogModel), dialogModel);
            var wizard = new Wizard();
            provider.AddService(typeof(Wizard), wizard);
            wizard.DataContext = new WizardViewModel(provider);
            wizard.Owner = Application.Current?.MainWindow;
            return wizard.ShowDialog() == true ? dialogModel.Positions.ToList() : null;
        }

    }

}
