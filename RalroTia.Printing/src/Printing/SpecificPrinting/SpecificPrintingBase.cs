/*
 * Base for printing classes that move to a new page on the shared page frame when too few rows
 * remain for a block, then optionally write blank rows.
 */
namespace RalroTia.Printing.SpecificPrinting
{
    class SpecificPrintingBase
    {
        protected SellaVia.PageFrame _pageFrame;
        public SpecificPrintingBase() { }
        public SellaVia.PageFrame PageFrame 
        {
            get { return _pageFrame; }
            set { _pageFrame = value; } 
        }
        /// <summary>
        /// PageFrame must be set first. The page breaks only when the remaining distance is below
        /// lines, so an exact fit stays on the current page.
        /// </summary>
        protected void CheckPagination(int lines)
        {
            if (PageFrame.RowDistanceToPageEnd() < lines)
            {
                PageFrame.NewPage();
            }
        }

        protected void CheckPaginationAndAddBlanklines(int lines, int blankLineCount = 0)
        {
            if (PageFrame.RowDistanceToPageEnd() < lines)
            {
                PageFrame.NewPage();
            }
            // Blank rows are written after any page break, so they start the new page when one was
            // opened.
            if (blankLineCount > 0)
            {
                PageFrame.OutTextRow(blankLineCount, true);
            }
        }

    }
}
