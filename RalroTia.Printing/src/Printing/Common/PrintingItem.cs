/*
 * Runs printing and print preview for one subject and draws a fixed letterhead around that
 * subject's content on each page. The constructor reads margins, paper size and preview zoom from
 * settings and attaches the PrintDocument handlers once. Print and Preview store the position and
 * service provider, record the subject kind, and pass the shared PrintDocument to a dialog. The
 * document then raises OnBeginPrint, which builds the IPrintingSubject and sets the watermark,
 * then OnPrintPage once per page, then OnEndPrint. The page counter in the shared PageFrame
 * carries state between these calls.
 */
using FentaVan.Extensions;
using SellaVia;
using RalroTia.Contracts;
using RalroTia.Printing.Interfaces;
using RalroTia.Printing.Ressources;
using RalroTia.Services;
using System;
using System.Drawing;
using System.Drawing.Printing;
using SellaVia.WPF.Controlls.PrintPreviewDialog;

namespace RalroTia.Printing.Common
{
    internal class PrintingItem
	{
		private IServiceProvider m_ServiceProvider;

		private IPosition m_position;

		private IPrintingSubject m_printingSubject;

		private PageFrame m_pageFrame = new PageFrame();

		private PrintDocument m_printDocument = new PrintDocument();


        private double m_PreviewZoom = 1.0;
        private EPrintSubject m_printAction;
        /// <summary>
        /// Field initializers run before this body, so m_printer is ready even though it is
        /// declared further down.
        /// </summary>
        public PrintingItem()
		{
			m_printer.Margins.Left = (int)Setting.GetValue("Margins", "Left", 25);
			m_printer.Margins.Right = (int)Setting.GetValue("Margins", "Right", 10);
			m_printer.Margins.Top = (int)Setting.GetValue("Margins", "Top", 10);
			m_printer.Margins.Bottom = (int)Setting.GetValue("Margins", "Bottom", 20);
			// The setting is a percentage, so 100 gives a zoom of 1.0 and 150 gives 1.5.
			m_PreviewZoom = (int)Setting.GetValue("PrintPreView", "Zoom", 100) / 100.0;
			string text = Setting.GetValue<string>("Margins", "PaperSize", string.Empty);
			// An empty name keeps the printer's default paper, as does a name that matches no
			// size; the first exact match wins.
			if (text.Length > 0)
			{
				foreach (PaperSize paperSize in m_printDocument.PrinterSettings.PaperSizes)
				{
					if (paperSize.PaperName.Equals(text))
					{
						m_printDocument.DefaultPageSettings.PaperSize = paperSize;
						break;
					}
				}
			}
			// The handlers are attached once, so every Print or Preview call on this instance
			// reuses the same document and handlers.
			m_printDocument.BeginPrint += OnBeginPrint;
			m_printDocument.PrintPage += OnPrintPage;
			m_printDocument.EndPrint += OnEndPrint;
			m_printer.SetMarginBounds(ref m_printDocument);
			// This 15 also caps the logo height and sets where DrawLayout draws the separator
			// line.
			m_pageFrame.Header_Height = 15f;
			m_pageFrame.Footer_Height = 0f;
			m_pageFrame.Offset_LeftRight = 0f;
			m_pageFrame.Offset_TopBottom = 4f;
			m_pageFrame.Init(m_printer, new Font("Arial", 9f));
		}

		private Print_PHYSICAL m_printer = new Print_PHYSICAL();

        private System.Windows.Media.ImageSource m_IconImageSource;

        /// <summary>
        /// The preview window's icon, loaded when the first preview opens; the window keeps its
        /// default icon when the assembly that holds it is not there.
        /// </summary>
        private System.Windows.Media.ImageSource IconImageSource
        {
            get
            {
                if (m_IconImageSource == null)
                {
                    // A failed conversion is swallowed and leaves the field null, so each later
                    // access tries again.
                    try
                    {
                        m_IconImageSource = new System.Windows.Media.ImageSourceConverter().ConvertFromString("pack://application:,,,/RalroTia.Windows.Controls;component/Images/RalroTia.ico") as System.Windows.Media.ImageSource;
                    }
                    catch (Exception)
                    {
                    }
                }
                return m_IconImageSource;
            }
        }


        private EPrintSubject PrintAction{
			get
			{ return m_printAction;}
			
			set
			{ m_printAction = value; }
		}

		internal void Print(EPrintSubject subject, IPosition position, IServiceProvider serviceProvider)
		{
			m_ServiceProvider = serviceProvider;
			m_position = position;
			m_pageFrame.Page = 1;
			PrintAction = subject;
			System.Windows.Forms.PrintDialog prgDlg = new System.Windows.Forms.PrintDialog();
			// Assigning Document makes the dialog share the document's PrinterSettings, so the
			// MaximumPage written during the last run shows up here.
			prgDlg.Document = m_printDocument;
			prgDlg.PrinterSettings.MinimumPage = 1;
			prgDlg.PrinterSettings.FromPage = prgDlg.PrinterSettings.MinimumPage;
			prgDlg.PrinterSettings.ToPage = prgDlg.PrinterSettings.MaximumPage;
			// A page range is offered only when MaximumPage is above 1. After a run, MaximumPage
			// holds that run's PageCount.
			if (prgDlg.PrinterSettings.MaximumPage > prgDlg.PrinterSettings.MinimumPage)
			{
				prgDlg.AllowSomePages = true;
			}
			if (prgDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				if (prgDlg.AllowSomePages)
				{
					m_pageFrame.Page = prgDlg.PrinterSettings.FromPage;
				}
				try
				{
					m_printDocument.Print();
				}
				catch (Exception ex)
				{
					// Any exception from printing is shown in a message box and not rethrown.
					System.Windows.Forms.MessageBox.Show(ex.Message, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				}
				// Restoring the full range stops the next dialog from opening with this run's
				// range.
				prgDlg.PrinterSettings.FromPage = prgDlg.PrinterSettings.MinimumPage;
				prgDlg.PrinterSettings.ToPage = prgDlg.PrinterSettings.MaximumPage;
			}
		}

		internal void Preview(EPrintSubject subject, IPosition position, IServiceProvider serviceProvider)
		{
			m_ServiceProvider = serviceProvider;
			m_position = position;
			m_pageFrame.Page = 1;
			PrintAction = subject;
			var dialog = new WPFPrintPreviewDialog();
			dialog.Document = m_printDocument;
			dialog.Zoom = m_PreviewZoom;
			dialog.Icon = IconImageSource;
			dialog.ShowInTaskbar = false;
			// The main window owns the modal preview, so the preview stays above that window.
			dialog.Owner = System.Windows.Application.Current.MainWindow;
			dialog.ShowDialog();
		}

		private void OnBeginPrint(object sender, PrintEventArgs e)
		{
			// The watermark is cleared on every run, so a warning from an earlier results print
			// does not carry over.
			m_pageFrame.WaterMarkVisible = false;
			switch (PrintAction)
			{
				case EPrintSubject.PrintingResults:
					{
						m_printingSubject = new PagePrintingResults(m_printer, m_pageFrame, m_ServiceProvider, m_position);
						// The not-successful watermark is set when the service is missing, its
						// results are missing, or the results are unsuccessful.
						if (m_ServiceProvider.GetService<ICalculationService>()?.Results == null || !m_ServiceProvider.GetService<ICalculationService>().Results.IsSuccessful)
						{
							m_pageFrame.WaterMarkText = PrintingRessource.NotSuccessful;
							m_pageFrame.WaterMarkVisible = true;
						}
						break;
					}
				case EPrintSubject.PrintingPartsList:
					{
						m_printingSubject = new PagePrintingPartList(m_printer, m_pageFrame, m_ServiceProvider);
						break;
					}
			}
			m_pageFrame.AddInfo = "";
			m_pageFrame.ColorBlackWhite = m_printingSubject.ColorBlackWhite;
			m_pageFrame.Formulas.PenWidth = 0.01;
			m_pageFrame.Formulas.Scale = 3.2;
			m_printDocument.DocumentName = "RalroTia";
			// The maximum starts at 1 and is raised to the subject's PageCount after OnPrintPage
			// draws the first page.
			m_printDocument.PrinterSettings.MaximumPage = 1;
			if (m_printDocument.PrinterSettings.PrintRange == PrintRange.SomePages)
			{
				// Clamping to 1 means a FromPage of 0 still starts at page 1.
				m_pageFrame.Page = Math.Max(1, m_printDocument.PrinterSettings.FromPage);
			}
			m_pageFrame.Copyright = "     © Weltetor Ltd - 1 Sample Road, Sampletown, UK - T: +44 (0) 000 000 0000 - www.uk.vendor.example";
		}

		private void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			// For the Selection or CurrentPage ranges, page stays 0 and HasMorePages stays false,
			// so one page prints.
			int page = 0;
			switch (e.PageSettings.PrinterSettings.PrintRange)
			{
				case PrintRange.AllPages:
				case PrintRange.SomePages:
					page = m_pageFrame.Page;
					break;
			}
			DrawLayout(e, page);
			m_printingSubject.Draw(e.Graphics, page);
			m_pageFrame.OutTextWatermark(e.Graphics);
			// The page count is known only after drawing. It is read by the AllPages test below
			// and by the next Print dialog.
			m_printDocument.PrinterSettings.MaximumPage = m_printingSubject.PageCount;
			// Example: with AllPages and PageCount 3, pages 1, 2 and 3 are drawn, and 3 < 3 stops
			// the run. With SomePages 2 to 2, Page starts at 2, and 2 < 2 stops after one page.
			switch (e.PageSettings.PrinterSettings.PrintRange)
			{
				case PrintRange.SomePages:
					e.HasMorePages = (page < e.PageSettings.PrinterSettings.ToPage);
					break;
				case PrintRange.AllPages:
					e.HasMorePages = (m_pageFrame.Page < e.PageSettings.PrinterSettings.MaximumPage);
					break;
			}
			// The counter is advanced after the tests, so they compare the page that was just
			// drawn.
			m_pageFrame.Page++;
		}

		private void OnEndPrint(object sender, PrintEventArgs e)
		{
			// A later run therefore starts at page 1 and gets a fresh subject from OnBeginPrint.
			m_pageFrame.Page = 1;
			m_printingSubject = null;
		}

		private void DrawLayout(PrintPageEventArgs e, int page)
		{
			// With millimetre units at scale 1, every coordinate below, including the MarginBounds
			// values, is in millimetres.
			e.Graphics.PageUnit = GraphicsUnit.Millimeter;
			e.Graphics.PageScale = 1f;
			Pen pen = new Pen(Color.Black, 0.25f);
			float height = m_pageFrame.Header_Height;
			float width = 40f;
			float lineHeight = e.Graphics.MeasureString(PrintingRessource.WeltetorBuildingProducts, m_pageFrame.Font).Height;
			// An Australian position selects the alternate text lines; a null position uses the
			// default ones.
			string regionName = m_position != null && m_position.Region == ERegion.Australia ? "Meldator Ltd" : "Meldator Ltd in the UK";
			e.Graphics.DrawString(regionName, m_pageFrame.Font, Brushes.Black, new PointF(m_printer.MarginBounds.Left, m_printer.MarginBounds.Top));

            string destination = m_position != null && m_position.Region == ERegion.Australia ? "www.au.vendor.example" : "www.uk.vendor.example";
			// Lines step by 0.65 to 0.675 of a line height instead of a full line, which packs
			// four lines into the header.
			e.Graphics.DrawString(destination, m_pageFrame.Font, Brushes.Black, new PointF(m_printer.MarginBounds.Left, m_printer.MarginBounds.Top + 0.65f * lineHeight));
			e.Graphics.DrawString("www.group.vendor.example", m_pageFrame.Font, Brushes.Black, new PointF(m_printer.MarginBounds.Left, m_printer.MarginBounds.Top + 1.325f * lineHeight));
            
			string email = m_position != null && m_position.Region == ERegion.Australia ? "technical.au@vendor.example" : "info.uk@vendor.example";
			e.Graphics.DrawString(email, m_pageFrame.Font, Brushes.Black, new PointF(m_printer.MarginBounds.Left, m_printer.MarginBounds.Top + 2f * lineHeight));

			Bitmap meldatorLogo = PrintingRessource.MeldatorLogo;
			// Pixels divided by dpi gives inches, and times 25.4 gives millimetres: 300 px at 96
			// dpi is 79.375 mm.
			float logoWidth = Convert.ToSingle((double)meldatorLogo.Width / (double)meldatorLogo.HorizontalResolution * 25.4);
			float logoHeight = Convert.ToSingle((double)meldatorLogo.Height / (double)meldatorLogo.VerticalResolution * 25.4);
			// The logo is fitted into 39 by 14 mm and then scaled by 0.9. For example, 79.375 by
			// 26.46 mm gives min(0.491, 0.529) times 0.9, about 0.442, for a logo of about 35.1 by
			// 11.7 mm.
			float logoScale = Math.Min((width - 1f) / logoWidth, (height - 1f) / logoHeight) * 0.9f;
			logoWidth *= logoScale;
			logoHeight *= logoScale;
			// The logo is aligned to the right and top margins, and the integer Rectangle rounds
			// its size to whole millimetres.
			Rectangle rectangle = new Rectangle(Convert.ToInt32(m_printer.MarginBounds.Right - logoWidth), Convert.ToInt32(m_printer.MarginBounds.Top), Convert.ToInt32(logoWidth), Convert.ToInt32(logoHeight));
			e.Graphics.DrawImage(meldatorLogo, rectangle, 0, 0, Convert.ToInt32(meldatorLogo.Width), Convert.ToInt32(meldatorLogo.Height), GraphicsUnit.Pixel);
			PointF lineStart = new PointF(m_printer.MarginBounds.Left, m_printer.MarginBounds.Top + height);
			PointF lineEnd = new PointF(lineStart.X + (float)m_printer.MarginBounds.Width, lineStart.Y);
			e.Graphics.DrawLine(pen, lineStart, lineEnd);
			string s = $"Page {page}";
			// The page label is centred between the margins, 1 mm below the bottom margin.
			e.Graphics.DrawString(s, m_pageFrame.Font, Brushes.Black, new PointF((float)m_printer.MarginBounds.Left + ((float)m_printer.MarginBounds.Right - (float)m_printer.MarginBounds.Left - e.Graphics.MeasureString(s, m_pageFrame.Font).Width) / 2f, m_printer.MarginBounds.Bottom + 1));
			pen.Dispose();
		}
	}
}
