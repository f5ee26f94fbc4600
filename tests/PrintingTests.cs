using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Printing;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Printing;
using RalroTia.Printing.Common;
using RalroTia.Printing.Interfaces;
using RalroTia.Project;
using RalroTia.Services;
using SellaVia;
using FentaVan.ViewGraphic;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The results report: a calculated position's report pages drawn onto bitmaps the way
    /// PrintingItem.OnPrintPage draws them onto the printer's pages.
    /// </summary>
    public class PrintingTests
    {
        /// <summary>
        /// The program's 2D graphics (RalroTia.Graphic2D), each sketch wrapped so that the test counts how often
        /// it is drawn.
        /// </summary>
        private class CountingGraphic2D : IGraphic2DService
        {
            private readonly IGraphic2DService m_Graphic2D;

            public int Drawn;

            public CountingGraphic2D(IGraphic2DService graphic2D)
            {
                m_Graphic2D = graphic2D;
            }

            public string Name => GetType().FullName;

            public IGraphicForGraphics CreateInputGraphic(IPosition position) => new Counted(this, m_Graphic2D.CreateInputGraphic(position));

            public IGraphicForGraphics CreatePlanResultGraphic(IPosition position) => new Counted(this, m_Graphic2D.CreatePlanResultGraphic(position));

            public IGraphicForGraphics CreateSectionResultGraphic(IPosition position) => new Counted(this, m_Graphic2D.CreateSectionResultGraphic(position));

            public vp_PartPicture CreateResultGraphicForDXF(IPosition position, vp_Viewport viewport) => m_Graphic2D.CreateResultGraphicForDXF(position, viewport);

            public vp_PartPicture Create2DGraphicForDXF(IPosition position, vp_Viewport viewport) => m_Graphic2D.Create2DGraphicForDXF(position, viewport);

            private class Counted : IGraphicForGraphics
            {
                private readonly CountingGraphic2D m_Owner;
                private readonly IGraphicForGraphics m_Graphic;

                public Counted(CountingGraphic2D owner, IGraphicForGraphics graphic)
                {
                    m_Owner = owner;
                    m_Graphic = graphic;
                }

                public RectangleF Bounds => m_Graphic.Bounds;

                public void Draw(Graphics g, Rectangle rect)
                {
                    m_Owner.Drawn++;
                    m_Graphic.Draw(g, rect);
                }
            }
        }

        [Theory]
        [InlineData(800, true, 3)]
        [InlineData(1600, false, 1)]
        public void ResultReportDrawsEachGraphicOnceOverItsPages(double shearKN, bool successful, int graphics)
        {
            // The printing service itself holds WPF types (the preview's icon), which Mono cannot
            // load, so the report is drawn from its page without the service.
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            var sketches = new CountingGraphic2D(Graphic2DTests.CreateService(services));
            services.AddService(typeof(IGraphic2DService), sketches);

            Position position = CalculationTests.NewPosition(services, EColumnLocation.Internal, "C30/37", shearKN);
            services.GetService<ICalculationService>().Start(position);
            Assert.Equal(successful, services.GetService<ICalculationService>().Results.IsSuccessful);

            // The printer and page frame as PrintingItem sets them up.
            var printer = new Print_PHYSICAL();
            var document = new PrintDocument();
            printer.SetMarginBounds(ref document);
            var frame = new PageFrame { Header_Height = 15f, Footer_Height = 0f, Offset_LeftRight = 0f, Offset_TopBottom = 4f };
            frame.Init(printer, new Font("Arial", 9f));
            IPrintingSubject report = new PagePrintingResults(printer, frame, services, position);

            int pages = 0;
            for (int page = 1; page == 1 || page <= report.PageCount; page++)
            {
                using (var sheet = new Bitmap(827, 1169))
                using (Graphics g = Graphics.FromImage(sheet))
                {
                    g.Clear(Color.White);
                    frame.Page = page;
                    // The letterhead of the merged print run, with its logo from the resources.
                    var args = new PrintPageEventArgs(g, printer.MarginBounds, new Rectangle(0, 0, 210, 297), new PageSettings());
                    Outsource.DrawLayout(args, page, frame.Header_Height, frame.Font, printer.MarginBounds);
                    report.Draw(g, page);
                    Assert.True(Inked(sheet), $"page {page} is blank");
                }
                // Every pass lays out the whole report, so each gives the same page count.
                Assert.True(pages == 0 || pages == report.PageCount);
                pages = report.PageCount;
            }

            Assert.InRange(pages, 1, 4);
            // The input sketch, and for a successful design the plan and the section, each
            // appear on exactly one page.
            Assert.Equal(graphics, sketches.Drawn);
        }

        private static bool Inked(Bitmap sheet)
        {
            for (int y = 0; y < sheet.Height; y += 2)
            {
                for (int x = 0; x < sheet.Width; x += 2)
                {
                    if (sheet.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
                        return true;
                }
            }
            return false;
        }
    }
}
