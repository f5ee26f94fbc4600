using System.ComponentModel.Design;
using System.Linq;
using FentaVan.Extensions;
using FluentValidation.Results;
using RalroTia.Contracts;
using RalroTia.Project;
using RalroTia.Services;
using RalroTia.Validation;
using SellaVia.Measurement;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The background validation through the container the program builds: each edit of the
    /// current position is validated at once, and errors keep the calculation from starting.
    /// </summary>
    public class ValidationTests
    {
        private static ValidationResult Result(ServiceContainer services)
        {
            return (ValidationResult)services.GetService<IValidationService>().Result;
        }

        private static string[] Messages(ServiceContainer services, EValidationStatus state)
        {
            return Result(services).Errors.Where(failure => ((IValidationState)failure.CustomState).State == state)
                                          .Select(failure => failure.ErrorMessage).ToArray();
        }

        internal static RectangularOpening AddOpening(Position position, double x, double y)
        {
            RectangularOpening opening = position.Openings.RectangularOpenings.AddNew();
            opening.Width[Linear.mm] = 100;
            opening.Height[Linear.mm] = 100;
            opening.Center.X[Linear.mm] = x;
            opening.Center.Y[Linear.mm] = y;
            return opening;
        }

        /// <summary>
        /// The model open when the service finishes loading is validated at once, and its result
        /// reaches HasError and the pane without waiting for an edit.
        /// </summary>
        [Fact]
        public void ModelOpenAtLoadIsValidatedAtOnce()
        {
            ServiceContainer services = ServiceComposition.Create();
            ValidationService validation = services.GetService<ValidationService>();

            Assert.NotNull(validation.Result);
            Assert.Same(validation.Result, validation.ValidationViewModel.Result);
            Assert.Equal(validation.ValidationViewModel.Messages.Count, validation.Result.Errors.Count);
            Assert.Equal(Messages(services, EValidationStatus.Error).Any(), validation.HasError);
        }

        [Fact]
        public void OpeningOverTheColumnCentreIsAnErrorAndTheCalculationDoesNotStart()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            Position position = CalculationTests.NewPosition(services, EColumnLocation.Internal, "C30/37", 800);
            ICalculationService calculation = services.GetService<ICalculationService>();
            IValidationService validation = services.GetService<IValidationService>();
            int calculated = 0;
            calculation.Calculated += (sender, e) => calculated++;

            RectangularOpening opening = AddOpening(position, 0, 0);

            Assert.True(validation.HasError);
            Assert.Equal(new[] { "Failure for the 1. Rectangular opening: The opening is located over the centre of the column. " +
                                 "The program cannot calculate the perimeter reductions associated with this opening." },
                         Messages(services, EValidationStatus.Error));
            calculation.Start(position);
            Assert.Equal(0, calculated);
            Assert.Null(calculation.Results);

            // Moved 600 mm away the opening is no fault; a column below the 150 mm minimum is only
            // a warning, which does not stop the calculation.
            opening.Center.X[Linear.mm] = 600;
            ((IRectangularColumnDimensions)((IPosition)position).Column.Dimensions).Width[Linear.mm] = 140;

            Assert.False(validation.HasError);
            Assert.Empty(Messages(services, EValidationStatus.Error));
            Assert.Equal(new[] { "The recommended minimum column dimension (y) is 150 mm." }, Messages(services, EValidationStatus.Warning));
            calculation.Start(position);
            Assert.Equal(1, calculated);
            Assert.True(((IResults)calculation.Results).IsSuccessful);
        }

        /// <summary>
        /// An edge column 100 mm from the free edge on the given side: a 100 × 100 opening 600 mm
        /// from the column centre lies beyond the edge on that side, one 300 mm from it straddles
        /// the edge (which runs 300 mm from the centre), and one on the other side is in the slab.
        /// </summary>
        [Theory]
        [InlineData(EColumnEdge.Right, 1, 0)]
        [InlineData(EColumnEdge.Left, -1, 0)]
        [InlineData(EColumnEdge.Up, 0, 1)]
        [InlineData(EColumnEdge.Down, 0, -1)]
        public void OpeningsAreCheckedAgainstTheFreeEdgeOnItsSide(EColumnEdge edge, int x, int y)
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            Position position = CalculationTests.NewPosition(services, EColumnLocation.Edge, "C30/37", 400);
            IPosition p = position;
            p.Column.Edge.EdgePosition = edge;
            p.Column.Edge.Horizontal[Linear.mm] = 100;
            p.Column.Edge.Vertical[Linear.mm] = 100;
            const string Beyond = "Failure for the 1. Rectangular opening: The opening is located outside the slab. " +
                                  "The program cannot ignore the perimeter reductions associated with this opening.";
            const string Across = "Failure for the 1. Rectangular opening: The opening is located partially outside of the slab. " +
                                  "The program cannot ignore the perimeter reductions associated with this opening.";

            RectangularOpening opening = AddOpening(position, 600 * x, 600 * y);
            Assert.Equal(new[] { Beyond }, Messages(services, EValidationStatus.Error));

            opening.Center.X[Linear.mm] = 300 * x;
            opening.Center.Y[Linear.mm] = 300 * y;
            Assert.Equal(new[] { Across }, Messages(services, EValidationStatus.Error));

            opening.Center.X[Linear.mm] = -600 * x;
            opening.Center.Y[Linear.mm] = -600 * y;
            Assert.Empty(Messages(services, EValidationStatus.Error));
        }
    }
}
