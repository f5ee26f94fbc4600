using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using FentaVan.Extensions;
using FentaVan.ViewGraphic;
using RalroTia.Contracts;
using RalroTia.Graphic2D;
using RalroTia.Project;
using RalroTia.Services;
using SellaVia;
using SellaVia.Common;
using SellaVia.Measurement;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The 2D graphics of RalroTia.Graphic2D (the report's sketches, the DXF drawing of a position) built from a
    /// calculated EC2 position by the program's own Graphic2DService.
    /// </summary>
    public class Graphic2DTests
    {
        /// <summary>
        /// The 2D service as the program's container makes it: through its factory, with
        /// OnContainerLoadFinished. That also builds the "View2D" pane, a WPF control, which Mono
        /// cannot load (and which on .NET wants an STA thread); the service has taken its container
        /// by then, and its graphics need no pane.
        /// </summary>
        internal static IGraphic2DService CreateService(ServiceContainer services)
        {
            IService service = new Graphic2DServiceFactory().CreateService();
            try
            {
                ((IDelayLoadService)service).OnContainerLoadFinished(services);
            }
            catch (Exception e) when (e is TypeLoadException || e is FileNotFoundException || e is InvalidOperationException)
            {
            }
            return (IGraphic2DService)service;
        }

        [Fact]
        public void DxfDrawingOfACalculatedPositionNamesColumnAndRails()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            IGraphic2DService graphic2D = CreateService(services);
            Position position = CalculationTests.NewPosition(services, EColumnLocation.Internal, "C30/37", 800);
            IPosition p = position;
            p.Name = "C7";
            services.GetService<ICalculationService>().Start(position);
            var results = (IEC2Results)services.GetService<ICalculationService>().Results;
            Assert.True(results.IsSuccessful);

            var viewport = new vp_Viewport { DXFLayer = "RalroTia" };
            var picture = new vp_Picture(viewport);
            vp_PartPicture drawing = graphic2D.Create2DGraphicForDXF(position, viewport);
            picture.Add(drawing);
            picture.Reset();

            // One drawn rail for each rail of the arrangement.
            int rails = p.Results.Arrangement.Rails.Count;
            Assert.True(rails > 0);
            Assert.Equal(rails, Parts(drawing).OfType<PlanStudRail>().Count());

            string file = Path.Combine(Path.GetTempPath(), "RalroTia-" + Guid.NewGuid() + ".dxf");
            try
            {
                picture.DXF(file);
                string[] texts = DxfTexts(file);

                Assert.Contains("Column C7", texts);
                IRailResults main = Assert.Single(results.MainRails);
                Assert.Equal(rails, main.RailCount);
                Assert.Contains($"{main.Marking} Main rails: {main.RailCount} No. {main.SystemReference}", texts);
                Assert.Equal("EOF", File.ReadAllLines(file).Last());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PlanResultGraphicDrawsIntoTheReportRectangle()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            IGraphic2DService graphic2D = CreateService(services);
            Position position = CalculationTests.NewPosition(services, EColumnLocation.Internal, "C30/37", 800);
            services.GetService<ICalculationService>().Start(position);

            IGraphicForGraphics plan = graphic2D.CreatePlanResultGraphic(position);
            Assert.True(plan.Bounds.Width > 0 && plan.Bounds.Height > 0);

            // The report draws in millimetres: the plan fills its rectangle and nothing spills
            // out of it.
            using (var sheet = new Bitmap(400, 400))
            using (Graphics g = Graphics.FromImage(sheet))
            {
                g.Clear(Color.White);
                g.PageUnit = GraphicsUnit.Millimeter;
                var rect = new Rectangle(10, 10, 60, 60);
                plan.Draw(g, rect);

                float perMm = g.DpiX / 25.4f;
                Rectangle inked = InkedBox(sheet);
                Assert.False(inked.IsEmpty);
                Assert.InRange(inked.Left, rect.Left * perMm - 2, rect.Right * perMm);
                Assert.InRange(inked.Right, rect.Left * perMm, rect.Right * perMm + 2);
                Assert.InRange(inked.Top, rect.Top * perMm - 2, rect.Bottom * perMm);
                Assert.InRange(inked.Bottom, rect.Top * perMm, rect.Bottom * perMm + 2);
                // Fitted, so it spans most of the rectangle one way at least.
                Assert.True(Math.Max(inked.Width, inked.Height) > 0.8 * rect.Width * perMm);
            }
        }

        /// <summary>
        /// A click on the column-width dimension of the plan in the 2D pane picks the column
        /// width (caption from its operand, value in mm); a text that is no number is refused, a
        /// number in mm becomes the width, the old results go and the position is calculated again
        /// with it (u1 = 2·(c1 + c2) + 2π·2d grows by 2·50).
        /// </summary>
        [Fact]
        public void ColumnWidthTypedIntoItsDimensionLineIsCalculatedAgain()
        {
            // As in the program, the pane's edit controller is there before a project is opened.
            Setting.SetValue("SplashScreen", "Region", ERegion.UnitedKingdom.ToString());
            ServiceContainer services = ServiceComposition.Create();
            var edit = new EditController { ServiceProvider = services };
            services.GetService<RalroTia.Services.IViewController>().NewModelCommand.Execute(null);
            Position position = CalculationTests.NewPosition(services, EColumnLocation.Internal, "C30/37", 800);
            IPosition p = position;
            ICalculationService calculation = services.GetService<ICalculationService>();
            calculation.Start(position);
            double u1 = ((IEC2Results)calculation.Results).u1[Linear.mm];

            var plan = new Plan(new vp_Viewport());
            plan.Refresh(services.GetService<IGeometryService>().Plan);
            Dimensional_Line line = Parts(plan).OfType<Dimensional_Line>().Single(n => n.ID == nameof(EIdentifier.ColumnWidth));
            edit.SetDimensionLine((EIdentifier)Enum.Parse(typeof(EIdentifier), line.ID), line.Tag);
            Assert.Equal("y =", edit.GetCaption());
            Assert.Equal("400", edit.GetValue());
            Assert.Equal("mm", edit.GetUnitSymbol());

            Assert.False(edit.SetValue("4oo"));
            Assert.True(edit.HasError);
            Assert.Equal("Wrong number format", edit.Message);
            Assert.NotNull(p.Results.Arrangement);

            Assert.True(edit.SetValue("450"));
            Assert.False(edit.HasError);
            Assert.Equal(450, ((IRectangularColumnDimensions)p.Column.Dimensions).Width[Linear.mm], 6);
            Assert.Null(p.Results.Arrangement);
            calculation.Start();
            Assert.Equal(u1 + 100, ((IEC2Results)calculation.Results).u1[Linear.mm], 6);
        }

        /// <summary>
        /// Openings are numbered per shape, so the lines of an opening find it by the shape their ID
        /// names and by their Tag: here the first rectangle shares its number with the circle.
        /// </summary>
        [Fact]
        public void OpeningDimensionLineEditsItsOwnOpening()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            var edit = new EditController { ServiceProvider = services };
            services.GetService<IDataElementService>().CopyDataElement();
            Position position = CalculationTests.NewPosition(services, EColumnLocation.Internal, "C30/37", 800);
            CircularOpening circle = position.Openings.CircularOpenings.AddNew();
            circle.Diameter[Linear.mm] = 300;
            circle.Center.X[Linear.mm] = 900;
            RectangularOpening[] rectangles = { position.Openings.RectangularOpenings.AddNew(), position.Openings.RectangularOpenings.AddNew() };
            for (int i = 0; i < 2; i++)
            {
                rectangles[i].Width[Linear.mm] = rectangles[i].Height[Linear.mm] = 100 * (i + 1);
                rectangles[i].Center.X[Linear.mm] = -900;
                rectangles[i].Center.Y[Linear.mm] = 900 * (2 * i - 1);
            }

            var plan = new Plan(new vp_Viewport());
            plan.Refresh(services.GetService<IGeometryService>().Plan);
            foreach (var click in new[] { (EIdentifier.RectangularOpeningDistanceHorizontal, 1, "-900"), (EIdentifier.OpeningWidth, 2, "200") })
            {
                Dimensional_Line line = Parts(plan).OfType<Dimensional_Line>().Single(n => n.ID == click.Item1.ToString() && Equals(n.Tag, click.Item2));
                edit.SetDimensionLine(click.Item1, line.Tag);
                Assert.Equal(click.Item3, edit.GetValue());
            }
            Assert.True(edit.SetValue("250"));
            Assert.Equal(new[] { 100, 250.0 }, rectangles.Select(n => Math.Round(n.Width[Linear.mm], 6)));

            // The circle (centre (900, 500)) grabbed and let go without a move stays where it is;
            // the viewport, not yet drawn, takes pixel (x, y) to (x − 50, 50 − y).
            IDragable grabbed = Parts(plan).OfType<PlanOpening>().Single(n => n.IsMouseOver(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 950, -450, 0)));
            grabbed.release();
            Assert.Equal(new[] { 900, 500.0 }, new[] { circle.Center.X[Linear.mm], circle.Center.Y[Linear.mm] });
        }

        private static System.Collections.Generic.IEnumerable<vp_Object> Parts(vp_PartPicture group)
        {
            foreach (vp_Object part in group.Collection)
            {
                yield return part;
                if (part is vp_PartPicture inner)
                {
                    foreach (vp_Object innerPart in Parts(inner))
                        yield return innerPart;
                }
            }
        }

        /// <summary>
        /// The strings of the TEXT entities of a DXF file.
        /// </summary>
        internal static string[] DxfTexts(string file)
        {
            string[] lines = File.ReadAllLines(file);
            return lines.Select((line, i) => new { line, i }).Where(x => x.line.Trim() == "TEXT" && lines[x.i - 1].Trim() == "0")
                .Select(x => TextOf(lines, x.i)).ToArray();
        }

        /// <summary>
        /// The value of group code 1 of the entity that starts at line start.
        /// </summary>
        private static string TextOf(string[] lines, int start)
        {
            for (int i = start + 1; i + 1 < lines.Length && lines[i].Trim() != "0"; i += 2)
            {
                if (lines[i].Trim() == "1")
                    return lines[i + 1];
            }
            return null;
        }

        private static Rectangle InkedBox(Bitmap sheet)
        {
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            for (int y = 0; y < sheet.Height; y++)
            {
                for (int x = 0; x < sheet.Width; x++)
                {
                    if (sheet.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
                    {
                        left = Math.Min(left, x);
                        top = Math.Min(top, y);
                        right = Math.Max(right, x);
                        bottom = Math.Max(bottom, y);
                    }
                }
            }
            return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right, bottom);
        }
    }
}
