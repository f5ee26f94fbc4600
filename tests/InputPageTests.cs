/*
 * Checks that the Input pane's view models write typed text through to the position they are
 * given, and that changing the position's column shape or location replaces their sub-view-models.
 * Each test starts a new project through ProjectTests and sets the page's Position to the
 * project's current position.
 */
using System;
using System.Collections.ObjectModel;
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
    /// The pages of the Input pane bound to the view controller's position: the column, the AS 3600
    /// slab and the openings pages, those of them that need no WPF controls.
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
            // The width is shown in millimetres, while the dimensions hold metres.
            Assert.Equal("400", dimensions.ContentWidth.Text);
            dimensions.ContentWidth.Text = "500";

            // "500" typed in millimetres is stored as 0.5 m, checked to nine places.
            Assert.Equal(0.5, ((IRectangularColumnDimensions)position.Column.Dimensions).Width.Value, 9);
            ICalculationService calculation = services.GetService<ICalculationService>();
            // The calculation reads the position as the page left it, so u1 takes the 500 mm
            // width.
            calculation.Start(position);
            // u1 = 2·(500 + 400) + 2π·2d, d = 200
            Assert.Equal(1800 + 800 * Math.PI, ((IEC2Results)calculation.Results).u1[Linear.mm], 6);
        }

        [Fact]
        public void DiameterAndDepthTypedOnTheAustralianSlabPageReachThePosition()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.Australia);
            IPosition position = ProjectTests.Current(services);
            var page = new AustraliaSlabViewModel { Position = position };
            // A layer added after the page shows the position, as the reinforcement page's Add does.
            IReinforcementLayer layer = ((IReinforcementInputLayers)position.Reinforcement.Input).Layers.AddNew();

            // The layer was added after Position was set, and the typed diameter still reaches it.
            page.TopReinforcement1.Content.Text = "20";
            Assert.Equal(20, layer.BarDiameter[Linear.mm], 9);

            // The manual option is ticked before the depth is typed. The check then reads the
            // effective height from the position's ratio-height input.
            page.EffectiveDepthManual.IsChecked = true;
            page.EffectiveDepth.Content.Text = "180";
            Assert.Equal(180, ((IReinforcementInputRatioHeight)position.Reinforcement.Input).EffectiveHeight[Linear.mm], 9);

            // A strength that is no whole number gives way to the first one offered.
            page.ConcreteStrength.Content.Text = "40";
            Assert.Equal("40", position.Slab.ConcreteGrade);
            // Text that is not a number does not keep the previous grade "40".
            page.ConcreteStrength.Content.Text = "forty";
            Assert.Equal("15", position.Slab.ConcreteGrade);
        }

        [Fact]
        public void OpeningRowsAreNumberedFromOneAfterARemoval()
        {
            var page = new OpeningsViewModel { Position = ProjectTests.Current(ProjectTests.StartNewProject(ERegion.UnitedKingdom)) };
            page.AddRectangular.Command.Execute(null);
            page.AddRectangular.Command.Execute(null);

            // The remove command takes the selected rows as a collection of objects. Here it gets
            // the first of the two openings.
            page.RemoveRectangular.Command.Execute(new ObservableCollection<object> { page.RectangularOpenings[0] });

            // The one row left is renumbered 1, not kept at 2.
            Assert.Equal(1, Assert.Single(page.RectangularOpenings).VisualIndex);
        }

        [Fact]
        public void ShapeAndLocationOfThePositionGiveTheirViewModels()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            Position position = ProjectTests.Current(services);
            var page = new ColumnViewModel { Position = position };

            // The shape is changed on the position after the page is bound, and the page's
            // Dimensions follows it.
            position.Column.Shape = EColumnShape.Circular;
            var circular = Assert.IsType<ColumnDimensionsCircularViewModel>(page.Dimensions);
            // The circular view model wraps the position's own dimensions object.
            Assert.Same(position.Column.Dimensions, circular.Dimensions);

            position.Column.Shape = EColumnShape.Rectangular;
            // A rectangular column at a wall end gives wall dimensions and the wall-end edge
            // position.
            position.Column.Location = EColumnLocation.WallEnd;
            Assert.IsType<ColumnDimensionsWallViewModel>(page.Dimensions);
            Assert.IsType<ColumnEdgePositionWallEndViewModel>(page.EdgePosition);
        }
    }
}
