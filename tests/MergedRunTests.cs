using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Printing;
using RalroTia.Printing.Common;
using RalroTia.Printing.Interfaces;
using RalroTia.Project;
using RalroTia.Services;
using SellaVia;
using SellaVia.Measurement;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The merged print run and the DXF run after the wizard's selection, through the
    /// services the program's start registers. The wizard itself is WPF, which Mono cannot load.
    /// </summary>
    public class MergedRunTests
    {
        /// <summary>
        /// The merge printing helper (RalroTia.Printing), each page it draws recorded as "position page".
        /// </summary>
        private class RecordingHelper : IMergePrintingHelper
        {
            private readonly IMergePrintingHelper m_Helper;

            public readonly List<string> Pages = new List<string>();

            public RecordingHelper(IMergePrintingHelper helper)
            {
                m_Helper = helper;
            }

            public ISellaViaObjects Object => m_Helper.Object;

            public IPosition Position
            {
                get => m_Helper.Position;
                set => m_Helper.Position = value;
            }

            public bool HasMorePagesForPosition => m_Helper.HasMorePagesForPosition;

            public void Draw(PrintPageEventArgs args, int page)
            {
                Pages.Add($"{Position.Name} {page}");
                m_Helper.Draw(args, page);
            }

            public void DrawLayout(PrintPageEventArgs args, int page) => m_Helper.DrawLayout(args, page);
        }

        /// <summary>
        /// A UK project with the positions C1 (CalculationTests' EC2 internal column, 800 kN) and
        /// C2, its copy under another shear load, in a container with the services of both runs.
        /// </summary>
        private static ServiceContainer TwoPositions(double shearKN2, out IPosition c1, out IPosition c2)
        {
            Setting.SetValue("SplashScreen", "Region", ERegion.UnitedKingdom.ToString());
            ServiceContainer services = ServiceComposition.Create(new MergePrintingHelperFactory(), new MergedPrintingServiceFactory(), new MergedDXFServiceFactory());
            services.GetService<IViewController>().NewModelCommand.Execute(null);
            // The 2D graphics as the 2D tests make them (their pane is WPF).
            services.AddService(typeof(IGraphic2DService), Graphic2DTests.CreateService(services));
            c1 = CalculationTests.NewPosition(services, EColumnLocation.Internal, "C30/37", 800);
            c1.Name = "C1";
            services.GetService<IDataElementService>().CopyDataElement();
            Position copy = ProjectTests.Current(services);
            copy.Loading.ShearLoad[Pointload.kN] = shearKN2;
            c2 = copy;
            c2.Name = "C2";
            return services;
        }

        [Fact]
        public void PrintRunPrintsThePagesOfEachPositionInTurnInOneJob()
        {
            // C2 fails to design, so its report has no plan and section and fewer pages.
            ServiceContainer services = TwoPositions(1600, out IPosition c1, out IPosition c2);
            var helper = new RecordingHelper(services.GetService<IMergePrintingHelper>());
            services.RemoveService(typeof(IMergePrintingHelper));
            services.AddService(typeof(IMergePrintingHelper), helper);

            var run = (MergedPrintingService)services.GetService<IMergedPrintingService>();
            PrintDocument document = run.CreateDocument(new[] { c1, c2 });
            int sheets = PrintOnSheets(document);

            int pages1 = ReportPages(services, c1), pages2 = ReportPages(services, c2);
            Assert.NotEqual(pages1, pages2);
            var expected = Enumerable.Range(1, pages1).Select(page => $"C1 {page}").Concat(Enumerable.Range(1, pages2).Select(page => $"C2 {page}"));
            Assert.Equal(expected, helper.Pages);
            Assert.Equal(pages1 + pages2, sheets);
        }

        /// <summary>
        /// Raises the document's print events as PrintDocument.Print does, each page drawn onto an
        /// A4 bitmap (Mono prints nothing, not even a preview, without an installed printer);
        /// gives the number of pages.
        /// </summary>
        private static int PrintOnSheets(PrintDocument document)
        {
            Action<string, EventArgs> raise = (name, args) => typeof(PrintDocument).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(document, new object[] { args });
            raise("OnBeginPrint", new PrintEventArgs());
            int pages = 0;
            PrintPageEventArgs page;
            do
            {
                using (var sheet = new Bitmap(827, 1169))
                using (Graphics g = Graphics.FromImage(sheet))
                {
                    page = new PrintPageEventArgs(g, new Rectangle(25, 10, 792, 1139), new Rectangle(0, 0, 827, 1169), new PageSettings());
                    raise("OnPrintPage", page);
                    pages++;
                }
            }
            while (page.HasMorePages);
            raise("OnEndPrint", new PrintEventArgs());
            return pages;
        }

        /// <summary>
        /// The page count of a position's results report on its own, as the printing item lays it
        /// out.
        /// </summary>
        private static int ReportPages(ServiceContainer services, IPosition position)
        {
            services.GetService<ICalculationService>().Start(position);
            var objects = new SellaViaObjects();
            var document = new PrintDocument();
            objects.Printer.SetMarginBounds(ref document);
            objects.PageFrame.Init(objects.Printer, new Font("Arial", 9f));
            IPrintingSubject report = new PagePrintingResults(objects.Printer, objects.PageFrame, services, position);
            using (var sheet = new Bitmap(827, 1169))
            using (Graphics g = Graphics.FromImage(sheet))
            {
                report.Draw(g, 1);
            }
            return report.PageCount;
        }

        [Fact]
        public void DxfRunWritesOneFilePerPositionNamingItsColumn()
        {
            ServiceContainer services = TwoPositions(1000, out IPosition c1, out IPosition c2);
            var run = (MergedDXFService)services.GetService<IMergedDXFService>();
            string folder = Path.Combine(Path.GetTempPath(), "RalroTia-" + System.Guid.NewGuid());
            Directory.CreateDirectory(folder);
            try
            {
                run.Write(new[] { c1, c2 }, folder);

                Assert.Equal(2, Directory.GetFiles(folder).Length);
                foreach (IPosition position in new[] { c1, c2 })
                {
                    string[] texts = Graphic2DTests.DxfTexts(Path.Combine(folder, $"Position {position.Name}.dxf"));
                    Assert.Equal($"Column {position.Name}", texts.Single(text => text.StartsWith("Column")));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// C3, current, has an opening over the column centre (an Error): each run position is
        /// calculated under its own validation, and C3 is current again after each run.
        /// </summary>
        [Fact]
        public void RunsCalculateEachPositionUnderItsOwnValidation()
        {
            ServiceContainer services = TwoPositions(1000, out IPosition c1, out IPosition c2);
            services.GetService<IDataElementService>().CopyDataElement();
            Position c3 = ProjectTests.Current(services);
            ValidationTests.AddOpening(c3, 0, 0);
            var positions = new IPosition[] { c1, c3, c2 };

            PrintOnSheets(((MergedPrintingService)services.GetService<IMergedPrintingService>()).CreateDocument(positions));
            Assert.Equal(new[] { true, false, true }, positions.Select(position => position.Results.Arrangement != null));
            Assert.Same(c3, ProjectTests.Current(services));

            string folder = Path.Combine(Path.GetTempPath(), "RalroTia-" + System.Guid.NewGuid());
            Directory.CreateDirectory(folder);
            try
            {
                ((MergedDXFService)services.GetService<IMergedDXFService>()).Write(positions, folder);
                Assert.Equal(new[] { true, false, true }, positions.Select(position => Graphic2DTests.DxfTexts(Path.Combine(folder, $"Position {position.Name}.dxf")).Any(text => text.Contains("Main rails"))));
                Assert.Same(c3, ProjectTests.Current(services));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
