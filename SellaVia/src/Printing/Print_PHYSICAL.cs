using System;
using System.Drawing;
using System.Drawing.Printing;

namespace SellaVia
{
    /// <summary>
    /// The physical printer a report goes to: its margins and the printable area of its paper.
    /// <para>Margins are in hundredths of an inch, as PrintDocument takes them; MarginBounds is in
    /// millimetres, the unit the pages are drawn in.</para>
    /// </summary>
    public class Print_PHYSICAL
    {
        private const double HundredthInchToMm = 0.254;

        /// <summary>
        /// Paper used when the document has no printer to ask (A4, hundredths of an inch).
        /// </summary>
        private static readonly Size DefaultPaper = new Size(827, 1169);

        private readonly Margins m_margins = new Margins(25, 10, 10, 20);
        private Size m_paper = DefaultPaper;
        private PrintDocument m_printDocument;

        public Print_PHYSICAL()
        {
        }

        /// <summary>
        /// Margins of the page, in hundredths of an inch.
        /// </summary>
        public Margins Margins
        {
            get { return m_margins; }
        }

        /// <summary>
        /// The area inside the margins, in millimetres from the top left corner of the paper: the
        /// paper of the document set by SetMarginBounds (A4 before), the margins as they are now.
        /// </summary>
        public Rectangle MarginBounds
        {
            get { return Bounds(m_paper); }
        }

        /// <summary>
        /// The document set by SetMarginBounds.
        /// </summary>
        public PrintDocument PrintDocument
        {
            get { return m_printDocument; }
        }

        /// <summary>
        /// Gives the document the margins and takes its paper for MarginBounds.
        /// </summary>
        public void SetMarginBounds(ref PrintDocument printDocument)
        {
            m_printDocument = printDocument;
            Size paper = DefaultPaper;
            try
            {
                PageSettings settings = printDocument.DefaultPageSettings;
                settings.Margins = new Margins(m_margins.Left, m_margins.Right, m_margins.Top, m_margins.Bottom);
                if (settings.PaperSize != null && settings.PaperSize.Width > 0 && settings.PaperSize.Height > 0)
                {
                    paper = new Size(settings.PaperSize.Width, settings.PaperSize.Height);
                }
            }
            catch (InvalidPrinterException)
            {
                // No printer installed: the report is laid out on A4.
            }
            m_paper = paper;
        }

        /// <summary>
        /// Turns the drawing by 270° so that a page laid out upright fills a landscape sheet.
        /// </summary>
        public void Drive270(ref Graphics g)
        {
            // The landscape sheet is as high as the upright page is wide.
            float sheetHeight = MmOf(System.Math.Min(m_paper.Width, m_paper.Height));
            g.TranslateTransform(0, sheetHeight);
            g.RotateTransform(270);
        }

        /// <summary>
        /// The upright page's area inside the margins, in millimetres.
        /// </summary>
        private Rectangle Bounds(Size paper)
        {
            // Landscape pages are drawn upright and turned by Drive270, so the layout is always
            // portrait.
            int width = System.Math.Min(paper.Width, paper.Height);
            int height = System.Math.Max(paper.Width, paper.Height);
            int left = Mm(m_margins.Left);
            int top = Mm(m_margins.Top);
            int right = Mm(width - m_margins.Right);
            int bottom = Mm(height - m_margins.Bottom);
            return Rectangle.FromLTRB(left, top, right, bottom);
        }

        private static int Mm(int hundredthsOfAnInch)
        {
            return (int)System.Math.Round(hundredthsOfAnInch * HundredthInchToMm);
        }

        private static float MmOf(int hundredthsOfAnInch)
        {
            return (float)(hundredthsOfAnInch * HundredthInchToMm);
        }
    }
}
