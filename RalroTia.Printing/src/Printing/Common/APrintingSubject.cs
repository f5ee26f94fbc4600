/*
 * Sets up a Graphics surface and hands it to a subclass to draw one printed page. The interface's
 * Draw switches the units to millimetres, calls the printer's Drive270 when the document's default
 * page settings are landscape, and clips to the page frame's client area. Only then does it call
 * the abstract Draw. Afterwards it reads the page count back from the page frame's current row, so
 * the count reflects whatever rows the subclass laid out.
 */
using FentaVan.Extensions;
using SellaVia;
using RalroTia.Printing.Interfaces;
using RalroTia.Services;
using System;
using System.Drawing;

namespace RalroTia.Printing.Common
{
    abstract class APrintingSubject : IPrintingSubject
    {
        private bool m_colorBlackWhite;
        private bool m_optimizedForFax;
        private int m_pageCount;
        private Print_PHYSICAL m_printer;
        private PageFrame m_pageFrame;
        private IServiceProvider m_serviceProvider;
        protected IValidationService m_ValidationService;
        /// <summary>
        /// Subclasses put the page content here. It is reached only through IPrintingSubject.Draw,
        /// so the unit, any rotation and the clip are already in place.
        /// </summary>
        internal abstract void Draw(Graphics g, int page);

        protected APrintingSubject(Print_PHYSICAL printer, PageFrame pageFrame, IServiceProvider serviceProvider)
        {
            Printer = printer;
            PageFrame = pageFrame;
            ServiceProvider = serviceProvider;

            // The validation service is looked up once, here, and kept for subclasses.
            m_ValidationService = ServiceProvider.GetService<IValidationService>();
        }

        public bool ColorBlackWhite
        {
            get { return m_colorBlackWhite; }
            set { m_colorBlackWhite = value; }
        }

        public bool OptimizedForFax
        {
            get { return m_optimizedForFax; }
            set { m_optimizedForFax = value; }
        }

        /// <summary>
        /// The setter is private, so this value changes only as the final step of each
        /// IPrintingSubject.Draw call.
        /// </summary>
        public int PageCount
        {
            get { return m_pageCount; }
            private set { m_pageCount = value; }
        }

        protected Print_PHYSICAL Printer
        {
            get { return m_printer; }
            private set { m_printer = value; }
        }

        protected PageFrame PageFrame
        {
            get { return m_pageFrame; }
            private set { m_pageFrame = value; }
        }

        protected IServiceProvider ServiceProvider
        {
            get { return m_serviceProvider; }
            private set { m_serviceProvider = value; }
        }

        #region IPrintingSubject members

        void IPrintingSubject.Draw(Graphics g, int page)
        {
            IPrintingSubjectDraw(g, page);
        }

        #endregion

        #region IPrintingSubject methods

        private void IPrintingSubjectDraw(Graphics g, int page)
        {
            // With millimetres and scale 1, the clip rectangle and all later coordinates are in
            // millimetres.
            g.PageUnit = GraphicsUnit.Millimeter;
            g.PageScale = 1;

            if (IsLandscape(Printer.PrintDocument))
            { 
                Printer.Drive270(ref g); 
            }

            // The clip is set after the possible Drive270 call, so it applies in the coordinates
            // that result from it.
            g.SetClip(PageFrame.ClientBound);
            Draw(g, page);
            // This must run after Draw, because Draw moves the frame's row forward.
            PageCount = PageFrame.get_PageOfRow(PageFrame.Row);
        }

        /// <summary>
        /// Without an installed printer the page settings cannot be read; the page is then upright.
        /// </summary>
        private static bool IsLandscape(System.Drawing.Printing.PrintDocument document)
        {
            try
            {
                return document.DefaultPageSettings.Landscape;
            }
            catch (System.Drawing.Printing.InvalidPrinterException)
            {
                return false;
            }
        }

        #endregion

    }
}
