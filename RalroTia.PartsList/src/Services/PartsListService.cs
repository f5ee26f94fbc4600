using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.PartsList.Pages;
using RalroTia.PartsList.ViewModel;
using RalroTia.Services;
using SellaVia.Common;
using System;
using System.Collections.Generic;

namespace RalroTia.PartsList.Services
{
    /// <summary>
    /// The parts list of the project. The wizard picks the positions (the tree page ticks them into
    /// Positions) and builds the lists (the summary page sets PartsListy), which stay here for the
    /// printout.
    /// </summary>
    class PartsListService : IPartsListManager, IDelayLoadService
    {
        private IServiceProvider m_container;
        private readonly List<IPosition> m_positions = new List<IPosition>();

        public string Name { get { return GetType().FullName; } }

        /// <summary>
        /// The lists built when the wizard last showed its summary; null before that.
        /// </summary>
        public IPartsLists PartsListy { get; set; }

        /// <summary>
        /// The positions ticked in the wizard's tree, in the order in which they were ticked.
        /// </summary>
        public List<IPosition> Positions
        {
            get { return m_positions; }
        }

        public void OnContainerLoadFinished(IServiceProvider container)
        {
            m_container = container.ThrowIfNull(nameof(container));
        }

        /// <summary>
        /// Shows the wizard as a dialog; finishing it prints the parts list, the spreadsheet export
        /// and cancelling do not.
        /// </summary>
        public void Show(object parameter)
        {
            // The tree adds every position it starts ticked while it is built, so each showing
            // starts from an empty list.
            m_positions.Clear();

            PartsListWizard wizard = new PartsListWizard(parameter);
            PartsListWizardViewModel viewModel = new PartsListWizardViewModel(parameter, m_container);
            wizard.DataContext = viewModel;
            wizard.Init();
            wizard.Owner = System.Windows.Application.Current?.MainWindow;

            if (wizard.ShowDialog() == true && viewModel.Result == EWizardResult.Print)
            {
                Print();
            }
        }

        /// <summary>
        /// Prints PartsListy through the printing service; nothing happens without one.
        /// </summary>
        public void Print()
        {
            m_container.GetService<IPrintingService>()?.Print(EPrintSubject.PrintingPartsList);
        }
    }

    public class PartsListServiceFactory : IServiceFactory
    {
        public IService CreateService()
        {
            return new PartsListService();
        }
    }
}
