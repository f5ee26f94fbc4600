using System;
using System.ComponentModel.Design;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Contracts.Results;
using RalroTia.Project;
using RalroTia.Services;
using RalroTia.Windows.ViewModels.Input;
using SellaVia.Measurement;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The pages of the Input pane bound to the view controller's position: the column page,
    /// the one of them that needs no WPF controls.
    /// </summary>
    public class InputPageTests
    {
        [Fact]
        public void WidthTypedOnTheColumnPageReachesThePositionAndTheCalculation()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            Position position = CalculationTests.NewPosition(services, EColumnLocation.Internal, "C30/37", 800);
            var page = new ColumnViewModel { Position = ProjectTests.Current(services) };

            var dimensions = Assert.IsType<ColumnDimensionsRectangularViewModel>(page.Dimensions);
            Assert.Equal("400", dimensions.ContentWidth.Text);
            dimensions.ContentWidth.Text = "500";

            Assert.Equal(0.5, ((IRectangularColumnDimensions)position.Column.Dimensions).Width.Value, 9);
            ICalculationService calculation = services.GetService<ICalculationService>();
            calculation.Start(position);
            // u1 = 2·(500 + 400) + 2π·2d, d = 200
            Assert.Equal(1800 + 800 * Math.PI, ((IEC2Results)calculation.Results).u1[Linear.mm], 6);
        }

        [Fact]
        public void ShapeAndLocationOfThePositionGiveTheirViewModels()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            Position position = ProjectTests.Current(services);
            var page = new ColumnViewModel { Position = position };

            position.Column.Shape = EColumnShape.Circular;
            var circular = Assert.IsType<ColumnDimensionsCircularViewModel>(page.Dimensions);
            Assert.Same(position.Column.Dimensions, circular.Dimensions);

            position.Column.Shape = EColumnShape.Rectangular;
            position.Column.Location = EColumnLocation.WallEnd;
            Assert.IsType<ColumnDimensionsWallViewModel>(page.Dimensions);
            Assert.IsType<ColumnEdgePositionWallEndViewModel>(page.EdgePosition);
        }
    }
}
