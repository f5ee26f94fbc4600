using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Windows;
using SellaVia.Common;
using SellaVia.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace RalroTia.Services
{
    /// <summary>
    /// The merged print run (ribbon "Print run"): the wizard picks the positions, and their results
    /// reports are printed in one print job, position after position, through the merge printing
    /// helper (020).
    /// </summary>
    internal class MergedPrintingService : IMergedPrintingService, IService, IDelayLoadService
    {
        private IServiceProvider m_container;

        public string Name { get { return GetType().FullName; } }

        public void OnContainerLoadFinished(IServiceProvider container)
        {
            m_container = container.ThrowIfNull(nameof(container));
        }

        /// <summary>
        /// Shows the wizard; once it is finished with positions ticked, the print dialog prints
        /// the job, as the printing item prints a report.
        /// </summary>
        public void Show()
        {
            List<IPosition> positions = Wizard.SelectPositions(m_container);
            if (positions == null || positions.Count == 0)
                return;

            PrintDocument document = CreateDocument(positions);
            System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog();
            dialog.Document = document;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    document.Print();
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// The print job of the positions. Each position is selected as the project tree selects
        /// it, so that the validation (which the calculation and the report read) is its own,
        /// calculated (the report reads the calculation's results) and set on the helper, whose
        /// pages follow, numbered from 1, while it has more for the position; then the next
        /// position. At the end the current position is current again and calculated again if it
        /// was calculated before, so that the results on show are its own.
        /// </summary>
        internal PrintDocument CreateDocument(IList<IPosition> positions)
        {
            IMergePrintingHelper helper = m_container.GetService<IMergePrintingHelper>();
            ICalculationService calculation = m_container.GetService<ICalculationService>();
            IViewController viewController = m_container.GetService<IViewController>();
            StructureData root = m_container.GetService<IDataElementService>().Root;
            PrintDocument document = new PrintDocument();
            document.DocumentName = "RalroTia";
            // The page frame on the document's paper, with the font the printing item uses.
            helper.Object.Printer.SetMarginBounds(ref document);
            helper.Object.PageFrame.Init(helper.Object.Printer, new Font("Arial", 9f));

            int index = 0;
            int page = 1;
            bool calculated = false, enabled = false;
            IModel current = null;
            DataElement selected = null;
            Action<IPosition> select = position =>
            {
                root.SelectedElement = (DataElement)position;
                calculation.Start(position);
                helper.Position = position;
            };
            document.BeginPrint += (s, e) =>
            {
                calculated = calculation.Results != null;
                current = viewController.Model;
                selected = root.SelectedElement;
                // The selection calculates nothing, as the run calculates each position itself.
                enabled = calculation.Enabled;
                calculation.Enabled = false;
                index = 0;
                page = 1;
                select(positions[0]);
            };
            document.PrintPage += (s, e) =>
            {
                helper.Object.PageFrame.Page = page;
                helper.DrawLayout(e, page);
                helper.Draw(e, page);
                if (helper.HasMorePagesForPosition)
                {
                    page++;
                }
                else if (++index < positions.Count)
                {
                    page = 1;
                    select(positions[index]);
                }
                e.HasMorePages = index < positions.Count;
            };
            document.EndPrint += (s, e) =>
            {
                root.SelectedElement = selected;
                viewController.Model = current;
                calculation.Enabled = enabled;
                if (calculated)
                    calculation.Start();
                else
                    calculation.Clear();
            };
            return document;
        }
    }

    public class MergedPrintingServiceFactory : IServiceFactory
    {
        public IService CreateService()
        {
            return new MergedPrintingService();
        }
    }
}
