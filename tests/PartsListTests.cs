using System.ComponentModel.Design;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.PartsList.Services;
using RalroTia.PartsList.ViewModel;
using RalroTia.Project;
using RalroTia.Services;
using SellaVia;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The parts list through the program's own code: the container as the program's start
    /// builds it with the parts-list service, the wizard's tree page ticking the positions, and the
    /// lists that the summary page builds from them.
    /// </summary>
    public class PartsListTests
    {
        [Fact]
        public void RailsAreCountedPerSystemReferenceTimesColumnCountAndSummedOverPositions()
        {
            Setting.SetValue("SplashScreen", "Region", ERegion.UnitedKingdom.ToString());
            ServiceContainer services = ServiceComposition.Create(new PartsListServiceFactory());
            services.GetService<IViewController>().NewModelCommand.Execute(null);
            ICalculationService calculation = services.GetService<ICalculationService>();
            // Both positions as CalculationTests' EC2 internal column: 16 rails, each 4 studs Ø10,
            // sr0 = 100, sr = 120, stud height h - covers = 250 - 25 - 25 = 200.
            Position c1 = CalculationTests.NewPosition(services, EColumnLocation.Internal, "C30/37", 800);
            c1.Text = "C1";
            calculation.Start(c1);
            services.GetService<IDataElementService>().CopyDataElement();
            Position c2 = ProjectTests.Current(services);
            c2.Text = "C2";
            ((IPosition)c2).Column.ColumnCount = 3;
            calculation.Start(c2);

            // The tree page starts with every position ticked, and the summary page builds the
            // lists from the ticked positions (SummaryPageViewModel.OnLoaded).
            new TreeViewViewModel(services, services);
            var service = (PartsListService)services.GetService<IPartsListManager>();
            Assert.Equal(new IPosition[] { c1, c2 }, service.Positions);
            var partsList = new PartsList.PartsList.PartsList(service.Positions);

            string rail = SystemReference.GetSystemReference(10, 4, 200, 100, 120).Reference;
            Assert.Collection(partsList.PartsListSinglePositionsList,
                row =>
                {
                    Assert.Equal((1, "C1", rail, 16, 1, 16), (row.No, row.Position, row.Description, row.CombinationsPerPosition, row.PositionCount, row.CombinationsPerPositionTotal));
                    Assert.Empty(row.Footnotes);
                },
                // 16 rails at each of 3 columns.
                row => Assert.Equal((2, "C2", rail, 16, 3, 48), (row.No, row.Position, row.Description, row.CombinationsPerPosition, row.PositionCount, row.CombinationsPerPositionTotal)));
            IPartsListSumOfPositions sum = Assert.Single(partsList.PartsListSumOfPositionsList);
            Assert.Equal((1, rail, 16 + 48), (sum.No, sum.Description, sum.CombinationsSumTotal));
        }

        /// <summary>
        /// Without a printing service (none in this container) the separator starts empty, and
        /// ticking it must give the default "." rather than fail.
        /// </summary>
        [Fact]
        public void TickingTheSeparatorWithoutAPrintingServiceGivesADot()
        {
            var summary = new SummaryPageViewModel(ServiceComposition.Create(new PartsListServiceFactory()));

            summary.Separator_IsChecked = true;

            Assert.Equal(".", summary.Separator);
        }
    }
}
