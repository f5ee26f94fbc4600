using System;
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
    /// The meshes of the 3D view built from the 3D geometry that the geometry service keeps for
    /// the calculated EC2 internal column of the calculation tests (400 × 400 column, slab h = 250,
    /// 16 rails of four Ø10 studs at sr0 = 100, sr = 120). The Eyeshot stand-in keeps what RalroTia.Graphic3D
    /// hands a mesh, its material and how far it is moved, and draws nothing.
    /// </summary>
    public class Graphic3DTests
    {
        /// <summary>
        /// The slab, the column, one sheet per rail and five parts per stud, each with its material.
        /// A stud (header Ø30, shaft Ø10, height 200) hangs from z = 225: head 5, cone
        /// (15 − 5)·tan 24° = 4.452, shaft 200 − 10 − 8.905, cone and foot, each moved down to where
        /// the one above ends; those of the first rail stand 300, 420, 540 and 660 from the column centre.
        /// </summary>
        [Fact]
        public void MeshesAreSlabColumnSheetsAndStudsOfFiveStackedParts()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            Position position = CalculationTests.NewPosition(services, EColumnLocation.Internal, "C30/37", 800);
            services.GetService<ICalculationService>().Start(position);
            IGeometry3D geometry = services.GetService<IGeometryService>().Geometry3D;
            var slab = new Slab3D(geometry);
            var column = new Column3D(geometry);
            var arrangement = new Arrangement3D(geometry);

            slab.Update(geometry);
            column.Update(geometry);
            arrangement.Update(geometry);

            Assert.Equal("beton", slab.Mesh.MaterialName);
            Assert.Equal("column", column.Mesh.MaterialName);
            Assert.Equal(16, arrangement.Rails.Count);
            double cone = 10 * Math.Tan(24 * Math.PI / 180);
            double[] bottoms = { 220, 220 - cone, 30 + cone, 30, 25 };
            Assert.All(arrangement.Rails, rail =>
            {
                Assert.Null(rail.Sheet2Mesh);
                Assert.Equal("sheet", rail.Sheet1Mesh.MaterialName);
                Assert.Equal(4, rail.Anchors.Count);
                Assert.All(rail.Anchors, anchor =>
                {
                    Mesh head = anchor.AnchorParts[0];
                    Assert.Equal(bottoms.Select(z => Math.Round(z, 6)), anchor.AnchorParts.Select(part => Math.Round(part.Moved.Z, 6)));
                    Assert.All(anchor.AnchorParts, part => Assert.Equal(("anchor", head.Moved.X, head.Moved.Y), (part.MaterialName, part.Moved.X, part.Moved.Y)));
                });
            });
            Assert.Equal(new[] { 300.0, 420, 540, 660 }, arrangement.Rails[0].Anchors.Select(anchor => Math.Round(Math.Sqrt(Math.Pow(anchor.AnchorParts[0].Moved.X, 2) + Math.Pow(anchor.AnchorParts[0].Moved.Y, 2)), 6)));
        }
    }
}
