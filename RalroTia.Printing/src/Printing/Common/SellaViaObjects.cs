/*
 * Creates one printer and one page frame and exposes them read-only. The same two instances are
 * returned on every access, so callers share them.
 */
using SellaVia;

namespace RalroTia.Printing.Common
{
    public class SellaViaObjects : ISellaViaObjects
    {
        private readonly Print_PHYSICAL m_printer;
        private readonly PageFrame m_pageFrame;

        public SellaViaObjects()
        {
            m_printer = new Print_PHYSICAL();
            // Margins come from stored settings under "Margins". When a setting is missing, the
            // defaults are 25 left, 10 right, 10 top and 20 bottom.
            m_printer.Margins.Left = (int)Setting.GetValue("Margins", "Left", 25);
            m_printer.Margins.Right = (int)Setting.GetValue("Margins", "Right", 10);
            m_printer.Margins.Top = (int)Setting.GetValue("Margins", "Top", 10);
            m_printer.Margins.Bottom = (int)Setting.GetValue("Margins", "Bottom", 20);

            m_pageFrame = new PageFrame();
            // The page frame always gets a 15 header, no footer, no side offset and 4 top and
            // bottom offset.
            m_pageFrame.Header_Height = 15;
            m_pageFrame.Footer_Height = 0;
            m_pageFrame.Offset_LeftRight = 0;
            m_pageFrame.Offset_TopBottom = 4;
        }

        public Print_PHYSICAL Printer
        {
            get { return m_printer; }
        }

        public PageFrame PageFrame
        {
            get { return m_pageFrame; }
        }
    }
}
