/*
 * Tests drive the project model through the service container that ServiceComposition.Create
 * builds, as the start-up does, using the view controller's new, save and load commands and the
 * data element service. StartNewProject writes the region into the user's settings before the
 * container is built and then makes a new model. Current reads the view controller's model, and
 * Positions reads the positions in the root component's list. Each test starts its own container,
 * but all of them share the settings file, so a later start with another region overwrites the
 * earlier one.
 */
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Project;
using RalroTia.Services;
using SellaVia;
using SellaVia.Data;
using SellaVia.Measurement;
using Xunit;

// The tests share the user's settings file and the framework's static state, so they run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalroTia.Tests
{
    /// <summary>
    /// The project model through the container that the program's start builds.
    /// </summary>
    public class ProjectTests
    {
        /// <summary>
        /// Starts the program for a region and creates a new project, as the start-up does.
        /// </summary>
        internal static ServiceContainer StartNewProject(ERegion region)
        {
            // The region has to be in the settings before the container is built and the new model
            // is made, because the new position takes its design code and region from that
            // region's template.
            Setting.SetValue("SplashScreen", "Region", region.ToString());
            ServiceContainer services = ServiceComposition.Create();
            services.GetService<IViewController>().NewModelCommand.Execute(null);
            return services;
        }

        internal static Position Current(ServiceContainer services)
        {
            // The cast throws if the current model is not a Position.
            return (Position)services.GetService<IViewController>().Model;
        }

        private static Position[] Positions(ServiceContainer services)
        {
            // OfType drops root entries that are not positions and keeps the list order, which the
            // name and value checks rely on.
            return services.GetService<IDataElementService>().Root.RootComponent.List.OfType<Position>().ToArray();
        }

        /// <summary>
        /// Each row pairs a region with the design code its template must give.
        /// </summary>
        [Theory]
        [InlineData(ERegion.UnitedKingdom, EDesignCode.EC2UK)]
        [InlineData(ERegion.Australia, EDesignCode.AS3600)]
        public void NewProjectComesFromTheRegionsTemplate(ERegion region, EDesignCode designCode)
        {
            ServiceContainer services = StartNewProject(region);

            // Assert.Single fails unless the new project holds exactly one position, and that
            // position must also be the current model.
            Position position = Assert.Single(Positions(services));
            Assert.Same(position, Current(services));
            Assert.Equal(designCode, position.DesignCode);
            Assert.Equal(region, position.Region);
        }

        [Fact]
        public void SavedProjectLoadsBackWithItsPositionsAndAnnexParameters()
        {
            ServiceContainer services = StartNewProject(ERegion.UnitedKingdom);
            Position first = Current(services);
            first.Text = "C1";
            first.Loading.ShearLoad[Pointload.kN] = 850;
            // Copying adds a position and makes it current, so the next Current call returns the
            // copy, not first.
            services.GetService<IDataElementService>().CopyDataElement();
            Position second = Current(services);
            second.Text = "C2";
            ((IRectangularColumnDimensions)((IPosition)second).Column.Dimensions).Width[Linear.mm] = 450;
            second.Loading.ShearLoad[Pointload.kN] = 620;
            // The annex parameter belongs to the value provider service rather than to a position,
            // so the round trip checks project-wide data as well.
            services.GetService<IValueProviderService>().NationalAnnexParametersEc2.BetaEdgeColumn = 1.5;
            // GetTempFileName creates an empty file, and the save overwrites it.
            string file = Path.GetTempFileName();

            services.GetService<IViewController>().SaveModelCommand.Execute(file);
            // Reloading into an Australian project means the UK design code and the values can
            // only have come from the file, not from the template.
            ServiceContainer reloaded = StartNewProject(ERegion.Australia);
            reloaded.GetService<IViewController>().LoadModelCommand.Execute(file);

            Position[] positions = Positions(reloaded);
            Assert.Equal(new[] { "C1", "C2" }, positions.Select(p => p.Text));
            // The 6 compares to six decimal places, since the loads are doubles read back through
            // unit indexers.
            Assert.Equal(850, positions[0].Loading.ShearLoad[Pointload.kN], 6);
            Assert.Equal(620, positions[1].Loading.ShearLoad[Pointload.kN], 6);
            Assert.Equal(450, ((IRectangularColumnDimensions)((IPosition)positions[1]).Column.Dimensions).Width[Linear.mm], 6);
            Assert.Equal(EDesignCode.EC2UK, positions[1].DesignCode);
            Assert.Equal(1.5, reloaded.GetService<IValueProviderService>().NationalAnnexParametersEc2.BetaEdgeColumn);
            Assert.Equal(file, reloaded.GetService<IValueProviderService>().FileName);
        }

        [Fact]
        public void FileThatIsNoProjectIsRefusedAndTheProjectDataStays()
        {
            ServiceContainer services = StartNewProject(ERegion.UnitedKingdom);
            Position position = Current(services);
            string file = Path.GetTempFileName();
            // The HTML content is readable text but no project, so the load must reject it.
            File.WriteAllText(file, "<html><body>no project</body></html>");

            // The open learns of the refusal, so the refused file does not become the project's.
            Assert.ThrowsAny<System.Exception>(() => services.GetService<IViewController>().LoadModelCommand.Execute(file));

            // After the refusal the project still holds only its original position.
            Assert.Same(position, Assert.Single(Positions(services)));
            // A new, unsaved project has an empty file name, and the refused file must not replace
            // it.
            Assert.Equal(string.Empty, services.GetService<IValueProviderService>().FileName);
            // The position stays current and an edit is calculated.
            Assert.Same(position, Current(services));
            Assert.True(services.GetService<IViewController>().Enabled);
            ICalculationService calculation = services.GetService<ICalculationService>();
            Assert.True(calculation.Enabled);
            // The added position's calculation must succeed, which shows that the services still
            // work after the refusal.
            CalculationTests.NewPosition(services, EColumnLocation.Internal, "C30/37", 800);
            calculation.Start();
            Assert.True(calculation.Results.IsSuccessful);
        }

        [Fact]
        public void NewCalculationCopiesTheCurrentPositionUnderANumberedName()
        {
            ServiceContainer services = StartNewProject(ERegion.UnitedKingdom);
            Position original = Current(services);
            original.Loading.ShearLoad[Pointload.kN] = 700;
            original.RalroTia.DistanceToFirstStud = 0.35;
            original.RalroTia.StudYieldCapacity = 420;
            original.RalroTia.RailPlacing = ERailPlacing.Bottom;
            original.Column.FloorLevel = "L2";

            // The second copy is made from the first copy, because each copy becomes current.
            services.GetService<IDataElementService>().CopyDataElement();
            services.GetService<IDataElementService>().CopyDataElement();

            Position copy = Current(services);
            Assert.NotSame(original, copy);
            // The numbering runs from the base name, so the copy of "1 (1)" becomes "1 (2)" and
            // not "1 (1) (1)".
            Assert.Equal(new[] { "1", "1 (1)", "1 (2)" }, Positions(services).Select(p => p.Text));
            Assert.Equal(700, copy.Loading.ShearLoad[Pointload.kN], 6);
            Assert.Equal(0.35, copy.RalroTia.DistanceToFirstStud);
            Assert.Equal(420, copy.RalroTia.StudYieldCapacity);
            Assert.Equal(ERailPlacing.Bottom, copy.RalroTia.RailPlacing);
            Assert.Equal("L2", copy.Column.FloorLevel);
            // Changing the copy's load must leave the original at 700, so the copy holds its own
            // loading.
            copy.Loading.ShearLoad[Pointload.kN] = 100;
            Assert.Equal(700, original.Loading.ShearLoad[Pointload.kN], 6);
        }

        [Fact]
        public void UnsavedChangesShowAfterAnEditAndGoAfterASave()
        {
            ServiceContainer services = StartNewProject(ERegion.UnitedKingdom);
            var root = (IXmlProvider)services.GetService<IDataElementService>().Root;
            IXmlCompareService compare = services.GetService<IXmlCompareService>();
            // Check returns true while the XML of the root matches the state the compare service
            // holds, here the new project.
            Assert.True(compare.Check(root));

            Current(services).Loading.ShearLoad[Pointload.kN] = 910;
            Assert.False(compare.Check(root));

            // After the save, the saved state becomes the state to compare against, so Check is
            // true again.
            services.GetService<IViewController>().SaveModelCommand.Execute(Path.GetTempFileName());
            Assert.True(compare.Check(root));
        }
    }
}
