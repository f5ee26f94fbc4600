using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Windows;
using SellaVia.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace RalroTia.Services
{
    /// <summary>
    /// The merged print run (ribbon "Print run"): the wizard picks the positions, and their results
    /// reports are printed in one print job, position after position, through the merge printing
    /// helper (RalroTia.Printing).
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
        /// The print job of the positions. Each position is made current and calculated (the
        /// report reads the calculation's results) and set on the helper, whose pages follow,
        /// numbered from 1, while it has more for the position; then the next position. At the end
        /// the position that was current is current again (RunSelection).
        /// </summary>
        internal PrintDocument CreateDocument(IList<IPosition> positions)
        {
            IMergePrintingHelper helper = m_container.GetService<IMergePrintingHelper>();
            PrintDocument document = new PrintDocument();
            document.DocumentName = "RalroTia";
            // The page frame on the document's paper, with the font the printing item uses.
            helper.Object.Printer.SetMarginBounds(ref document);
            helper.Object.PageFrame.Init(helper.Object.Printer, new Font("Arial", 9f));

            int index = 0;
            int page = 1;
            RunSelection run = null;
            Action<IPosition> select = position =>
            {
                run.Select(position);
                helper.Position = position;
            };
            document.BeginPrint += (s, e) =>
            {
                run = new RunSelection(m_container);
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
            document.EndPrint += (s, e) => run.End();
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
