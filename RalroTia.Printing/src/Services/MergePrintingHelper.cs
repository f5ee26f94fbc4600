using SellaVia;
using System;
using System.Drawing.Printing;
using RalroTia.Printing;
using RalroTia.Printing.Common;
using RalroTia.Contracts;
using RalroTia.Printing.Interfaces;

namespace RalroTia.Services
{
    /// <summary>
    /// Internal Service for the printing of Ralrotia
    /// </summary>
    internal class MergePrintingHelper : IMergePrintingHelper, SellaVia.Common.IService, IDelayLoadService
    {
        /// <summary>
        /// Private servive provider
        /// </summary>
        private IServiceProvider m_serviceProvider;

        private IPosition m_position;

        /// <summary>
        /// Internal printing object refernece
        /// </summary>
        private SellaViaObjects m_objects = new SellaViaObjects();

        /// <summary>
        /// Specific printing implementation.
        /// Default is: SpecificPrintingEC2.
        /// </summary>
        private ISpecificPrinting m_specificPrinting;

        /// <summary>
        /// Construtor
        /// </summary>
        public MergePrintingHelper()
        {// assign specific printing
            // The EC2 implementation shares this helper's page frame, so rows and pages it
            // advances are the ones HasMorePagesForPosition reads.
            m_specificPrinting = new Printing.SpecificPrinting.SpecificPrintingEC2();
            m_specificPrinting.PageFrame = m_objects.PageFrame;
            // Tab stop in the page frame's units; 70 is passed as is.
            m_specificPrinting.TabStop = 70;
        }

        /// <summary>
        /// Gets the name of the view
        /// </summary>
        public string Name
        {
            get { return GetType().FullName; }
        }

        /// <summary>
        /// Gets or sets the position to be printed
        /// </summary>
        public IPosition Position
        {
            get
            {
                return m_position;
            }
            set
            {
                m_position = value;
                m_specificPrinting.Position = value;
                // Results are rebuilt on every assignment and take the service provider as it
                // stands now, so a position set before OnContainerLoadFinished gets results built
                // with a null provider.
                Results = new PagePrintingResults(Object.Printer, Object.PageFrame, m_serviceProvider, this.Position);
            }
        }

        /// <summary>
        /// Object definition <see cref="RalroTia.Printing.ISellaViaObjects"/>
        /// </summary>
        public ISellaViaObjects Object
        {
            get
            {
                return m_objects;
            }
        }

        /// <summary>
        /// True if printer has more pages for current position to print
        /// else false.
        /// </summary>
        public bool HasMorePagesForPosition
        {
            // More pages remain while the current page is before the page that holds the current
            // row; once the row's page is reached this turns false.
            get { return Object.PageFrame.Page < Object.PageFrame.get_PageOfRow(Object.PageFrame.Row); }
        }

        /// <summary>
        /// Reference of printing results
        /// </summary>
        internal PagePrintingResults Results { get; set; }

        /// <summary>
        /// Called when the service container has finished loading.
        /// </summary>
        /// <param name="container">service container</param>
        void IDelayLoadService.OnContainerLoadFinished(IServiceProvider container)
        {
            // Both this helper and the specific printing need the container; keep these two
            // assignments together.
            m_serviceProvider = container;
            m_specificPrinting.ServiceProvider = container;
        }
     
        /// <summary>
        /// Draws the results for a page.
        /// </summary>
        /// <param name="args">PrintPageEventArgs</param>
        /// <param name="page">page number</param>
        public void Draw(PrintPageEventArgs args, int page)
        {
            // Results is only created by the Position setter, so Position must be set before the
            // first Draw.
            Results.Draw(args.Graphics, page);
        }

        /// <summary>
        /// Draws the empty pages of a report.
        /// <para>This is calles when empty pages have been excluded from printing.</para>
        /// </summary>
        /// <param name="args">PrintPageEventArgs</param>
        /// <param name="page">page number</param>
        public void DrawLayout(PrintPageEventArgs args, int page)
        {
            // Draws only the page frame (header, logo, rule, page number) with no results, using
            // the shared page frame's header height and font.
            Outsource.DrawLayout(e: args, page: page, headerHeight: this.m_objects.PageFrame.Header_Height, font: this.m_objects.PageFrame.Font,
                marginBounds: this.Object.Printer.MarginBounds);
        }
    }
}
