using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using devDept.Eyeshot.Entities;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Graphic3D.Graphic;
using RalroTia.Project;
using RalroTia.Services;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The meshes of the 3D view (J29) built from the 3D geometry that the geometry service keeps for
    /// the calculated EC2 internal column of the calculation tests (400 × 400 column, slab h = 250,
    /// 16 rails of four Ø10 studs at sr0 = 100, sr = 120). The meshes come from the Eyeshot stand-in,
    /// which holds their vertices and faces but draws nothing and cuts nothing.
    /// </summary>
    public class Graphic3DTests
    {
        private static IGeometry3D CalculatedGeometry()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            Position position = CalculationTests.NewPosition(services, EColumnLocation.Internal, "C30/37", 800);
            services.GetService<ICalculationService>().Start(position);
            return services.GetService<IGeometryService>().Geometry3D;
        }

        private static double[] Heights(Mesh mesh)
        {
            return mesh.Vertices.Select(v => Math.Round(v.Z, 6)).Distinct().OrderBy(z => z).ToArray();
        }

        /// <summary>
        /// The slab is its outline extruded from z = 0 by its thickness, textured "beton"; the column
        /// is its 400 × 400 outline from −(500 + 0) up by 500 − 1 + 2·0, so its top stays 1 mm under the
        /// slab; both prisms have a bottom, a top and one side per edge.
        /// </summary>
        [Fact]
        public void SlabAndColumnAreTheirOutlinesExtruded()
        {
            IGeometry3D geometry = CalculatedGeometry();
            Slab3D slab = new Slab3D(geometry);
            Column3D column = new Column3D(geometry);

            slab.Update(geometry);
            column.Update(geometry);

            int slabCorners = geometry.SlabContour.Points.Count() - 1;
            Assert.Equal(2 * slabCorners, slab.Mesh.Vertices.Length);
            Assert.Equal(slabCorners + 2, slab.Mesh.Faces.Count);
            Assert.Equal(new[] { 0.0, 250 }, Heights(slab.Mesh));
            Assert.Equal("beton", slab.Mesh.MaterialName);
            Assert.Equal(devDept.Eyeshot.textureMappingType.Cubic, slab.Mesh.TextureMapping);

            Assert.Equal(8, column.Mesh.Vertices.Length);
            Assert.Equal(6, column.Mesh.Faces.Count);
            Assert.Equal(new[] { -500.0, -1 }, Heights(column.Mesh));
            Assert.Equal(new[] { -200.0, 200 }, column.Mesh.Vertices.Select(v => v.X).Distinct().OrderBy(x => x).ToArray());
            Assert.Equal("column", column.Mesh.MaterialName);
        }

        /// <summary>
        /// Each of the 16 rails is one sheet (no second), 5 mm thick on top of z = 220, and four studs
        /// at 300, 420, 540 and 660 from the column centre along the rail. A stud (header Ø30, shaft Ø10,
        /// height 200) hangs from z = 225 as head 5, cone (15 − 5)·tan 24° = 4.452, shaft
        /// 200 − 10 − 8.905 = 181.095, cone and foot, each part starting where the one above ends.
        /// </summary>
        [Fact]
        public void RailsAreSheetsWithStudsOfFiveStackedParts()
        {
            IGeometry3D geometry = CalculatedGeometry();
            Arrangement3D arrangement = new Arrangement3D(geometry);

            arrangement.Update(geometry);

            Assert.Equal(16, arrangement.Rails.Count);
            Rail3D rail = arrangement.Rails[0];
            Assert.Null(rail.Sheet2Mesh);
            Assert.Equal(new[] { 220.0, 225 }, Heights(rail.Sheet1Mesh));
            Assert.Equal("sheet", rail.Sheet1Mesh.MaterialName);
            Assert.All(arrangement.Rails, r => Assert.Equal(4, r.Anchors.Count));

            double cone = 10 * Math.Tan(24 * Math.PI / 180);
            double top = 225;
            List<Mesh> parts = rail.Anchors[0].AnchorParts;
            Assert.Equal(5, parts.Count);
            double[] lengths = { 5, cone, 200 - 10 - 2 * cone, cone, 5 };
            for (int i = 0; i < parts.Count; i++)
            {
                Assert.Equal(new[] { Math.Round(top - lengths[i], 6), Math.Round(top, 6) }, Heights(parts[i]));
                Assert.Equal("anchor", parts[i].MaterialName);
                top -= lengths[i];
            }
            Assert.Equal(25, top, 6);

            // The head lies round the stud's place, 300 from the column centre; its radius is 15.
            double[] headX = parts[0].Vertices.Select(v => v.X).ToArray();
            Assert.Equal(285, headX.Min(), 6);
            Assert.Equal(315, headX.Max(), 6);
        }

        /// <summary>
        /// The view model reads the slab texture from pack://application:,,,/RalroTia.Graphic3D;component/Images/beton.jpg,
        /// that is the entry images/beton.jpg of the assembly's WPF resources; the placeholder is an
        /// 8 × 8 picture that System.Drawing reads.
        /// </summary>
        [Fact]
        public void SlabTextureIsAResourceOfTheAssemblyThePackUriNames()
        {
            var assembly = typeof(Slab3D).Assembly;
            Assert.Equal("RalroTia.Graphic3D", assembly.GetName().Name);
            using (var resources = new System.Resources.ResourceReader(assembly.GetManifestResourceStream("RalroTia.Graphic3D.g.resources")))
            {
                resources.GetResourceData("images/beton.jpg", out string type, out byte[] data);
                // A stream entry: a 4-byte length, then the file.
                using (var image = new System.Drawing.Bitmap(new System.IO.MemoryStream(data, 4, data.Length - 4)))
                {
                    Assert.Equal(8, image.Width);
                    Assert.Equal(8, image.Height);
                }
            }
        }
    }
}
