/*
 * Registers FluentValidation rules that check a position's column dimensions, stud height, slab
 * depth, concrete grade, covers, pre-compression and openings, and tags each failure with an error
 * or warning status. The constructor adds the stud-height rule and then calls the Configure
 * methods in turn, so every rule is registered once at construction and runs each time the
 * validator is invoked. Most rules read measurements through the millimetre indexer. The
 * stud-height rule instead uses raw Value and compares it with 100 mm taken through ValueSI. The
 * openings rule ignores the validated collection and reads the geometry model from the service
 * provider at validation time.
 */
using FentaVan.Bindings;
using FentaVan.Extensions;
using FentaVan.Formula.Core;
using FentaVan.Windows.ViewModels.ElementViewModels;
using FluentValidation;
using FluentValidation.Results;
using SellaVia.Common;
using SellaVia.Math;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Services;
using RalroTia.Windows.ViewModels;
using System;

namespace RalroTia.Validation.Validators
{
	/// <summary>
	/// Positions are read through members such as Slab, Column and Openings, and the provider is
	/// handed to the base class, which exposes it as m_serviceProvider.
	/// </summary>
	internal class AS3600Validator : AbstractPositionValidator
	{
		public AS3600Validator(IServiceProvider provider) : base(provider)
		{
			// Check if the stud height is greater than the minimum stud height.
			RuleFor(p => p.Slab.Thickness.Constant.Value - p.Slab.TopConcreteCover.Value - p.Slab.BottomConcreteCover.Value).Must((position, railHeight) => railHeight >= MinRailHeight(position)).WithMessage("Required stud height based on slab depth and cover requirements is smaller than the minimum that can be manufactured. Please contact Meldator for support support@vendor.example").WithState(EValidationStatus.Warning);

			// The calls run in this order, so failures from the column rules are listed before
			// slab, pre-compression and opening failures; the last two methods are virtual and a
			// subclass may replace them.
			this.ConfigureColumn();
			this.ConfigureSlab();
			this.ConfigurePreCompression();
			this.ConfigureOpenings();
		}

		private void ConfigureColumn()
		{
			#region Column Dimension
			// These two rules run only when the dimensions object is non-null and implements the
			// rectangular interface, so their casts to that interface cannot fail. A zero or
			// negative height or width gives an error.
			When(
				p => p.Column.Dimensions != null && typeof(IRectangularColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()),
				() =>
				{
					// An empty value is entered for column height. (Error).
					RuleFor(p => ((IRectangularColumnDimensions)p.Column.Dimensions).Height)
						.Must((position, height) => height[Linear.mm] > 0d)
						.WithMessage(position => string.Format("No value entered for column dimension {0}.", GetFormatOperand(position, p => ((IRectangularColumnDimensions)p.Column.Dimensions).Height)))
						.WithState(EValidationStatus.Error);


					// An empty value is entered for column width. (Error).
					RuleFor(p => ((IRectangularColumnDimensions)p.Column.Dimensions).Width)
						.Must((position, width) => width[Linear.mm] > 0d)
						.WithMessage(position => string.Format("No value entered for column dimension {0}.", GetFormatOperand(position, p => ((IRectangularColumnDimensions)p.Column.Dimensions).Width)))
						.WithState(EValidationStatus.Error);
				}
				);

			// Types that implement both the circular and the oval interface are excluded, so ovals
			// never get the diameter check.
			When(
				p => p.Column.Dimensions != null && typeof(ICircularColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()) && !typeof(IOvalColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()),
				() =>
				{
					// An empty value is entered for column diameter. (Error).
					RuleFor(p => ((ICircularColumnDimensions)p.Column.Dimensions).Diameter)
						.Must((position, diameter) => diameter[Linear.mm] > 0d)
						.WithMessage(position => string.Format("No value entered for column dimension {0}.", GetFormatOperand(position, p => ((ICircularColumnDimensions)p.Column.Dimensions).Diameter)))
						.WithState(EValidationStatus.Error);
				}
				);

			// The condition repeats the previous block. The lower bound is the diameter divided by
			// -1, that is its negative: for a 400 mm diameter, any edge offset of -400 mm or more
			// passes.
			When(
				p => p.Column.Dimensions != null && typeof(ICircularColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()) && !typeof(IOvalColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()),
				() =>
				{
					// The horizontal column edge offset is too small. (Error). 
					RuleFor(p => p.Column.Edge.Horizontal)
						.Must((position, eX) => eX.Value >= ((ICircularColumnDimensions)position.Column.Dimensions).Diameter.Value / -1d)
						.WithMessage((position) => GetFormatOperandMessage(string.Format("The column edge offset {{0}} has to be at least {0} mm.", (((ICircularColumnDimensions)position.Column.Dimensions).Diameter[Linear.mm] / -1d)), p => p.Column.Edge.Horizontal)(position))
						.WithState(EValidationStatus.Error);

					// The vertical column edge offset is too small. (Error).
					RuleFor(p => p.Column.Edge.Vertical)
						.Must((position, eY) => eY.Value >= ((ICircularColumnDimensions)position.Column.Dimensions).Diameter.Value / -1d)
						.WithMessage((position) => GetFormatOperandMessage(string.Format("The column edge offset {{0}} has to be at least {0} mm.", (((ICircularColumnDimensions)position.Column.Dimensions).Diameter[Linear.mm] / -1d)), p => p.Column.Edge.Vertical)(position))
						.WithState(EValidationStatus.Error);
				}
				);
			#endregion
		}

		/// <summary>
		/// The slab rules check depth, concrete grade and both covers. Each cover has two range
		/// rules plus a non-zero rule, so one bad value can raise several messages.
		/// </summary>
		private void ConfigureSlab()
		{
			m_serviceProvider.GetService<IGeometryService>();

			// Check the minimu slab depth is 140.
			RuleFor(p => p.Slab.Thickness.Constant).Must((thickness) => thickness[Linear.mm] >= 140d).WithMessage("A minimum depth of 140 mm is required.").WithState(EValidationStatus.Error);

			// The branch is chosen per validation. For "40", all three integer rules run and pass.
			// For "0", the error and the low-strength warning both fire. For "C40" or an empty
			// string, only the Otherwise rule runs, and it fails only for blank text.
			this.When(p => int.TryParse(p.Slab.ConcreteGrade, out int _), () =>
			{
				// Check if there is any value input for concrete strength.
				this.RuleFor(p => int.Parse(p.Slab.ConcreteGrade)).Must(grade => grade != 0).WithMessage("No value entered for concrete strength.").WithState(EValidationStatus.Error);

				// Check if the concrete strength is within an acceptable range.
				this.RuleFor(p => int.Parse(p.Slab.ConcreteGrade)).Must(grade => grade >= 15).WithMessage("Concrete strength is low. Results may not be valid.").WithState(EValidationStatus.Warning);
				// The upper bound is exclusive, so a grade of 65 already gives the high-strength
				// warning.
				this.RuleFor(p => int.Parse(p.Slab.ConcreteGrade)).Must(grade => grade < 65).WithMessage("Concrete strength is high. Results may not be valid.").WithState(EValidationStatus.Warning);
			}).Otherwise(() =>
			{
				// Check if there is any value input for concrete strength.
				this.RuleFor(p => p.Slab.ConcreteGrade).Must(grade => !string.IsNullOrWhiteSpace(grade)).WithMessage("No value entered for concrete strength.").WithState(EValidationStatus.Error);
			});

			// Check if there is any value input for top cover.
			RuleFor(p => p.Slab.TopConcreteCover).Must(topCover => topCover[Linear.mm] != 0d).WithMessage("No value entered for top cover.").WithState(EValidationStatus.Error);

			// Check if the top cover is within an acceptable range.
			RuleFor(p => p.Slab.TopConcreteCover).Must(topCover => topCover[Linear.mm] >= 20d).WithMessage("Top cover is small and may not be sufficient for durability.").WithState(EValidationStatus.Error);
			// With a 0 mm top cover, both the no-value rule and the below-20 rule fail. A negative
			// cover fails only the below-20 rule. The range is 20 to 60 mm inclusive.
			RuleFor(p => p.Slab.TopConcreteCover).Must(topCover => topCover[Linear.mm] <= 60d).WithMessage("Top cover is large. Results may not be valid.").WithState(EValidationStatus.Error);

			// Check if there is any value input for bottom cover.
			RuleFor(p => p.Slab.BottomConcreteCover).Must(bottomCover => bottomCover[Linear.mm] != 0d).WithMessage("No value entered for bottom cover.").WithState(EValidationStatus.Error);

			// Check if the bottom cover is within an acceptable range.
			RuleFor(p => p.Slab.BottomConcreteCover).Must(bottomCover => bottomCover[Linear.mm] >= 20d).WithMessage("Bottom cover is small and may not be sufficient for durability.").WithState(EValidationStatus.Error);
			// The same 20 to 60 mm inclusive range applies to the bottom cover, and a breach is
			// reported as an error rather than a warning.
			RuleFor(p => p.Slab.BottomConcreteCover).Must(bottomCover => bottomCover[Linear.mm] <= 60d).WithMessage("Bottom cover is large. Results may not be valid.").WithState(EValidationStatus.Error);
		}

		/// <summary>
		/// Configures validation rules for precompression.
		/// </summary>
		protected virtual void ConfigurePreCompression()
		{
			// Check if the precompression is within an acceptable range.
			this.RuleFor(p => p.Slab.PreCompression.PreCompression, preCompression => preCompression[Distributedload.MPa] <= 3.45d, "The average value of pre-compression is larger than 3.45 MPa. It is recommended to limit the pre-compression to 3.45 MPa (refer to ACI-318).", EValidationStatus.Warning);
		}

		/// <summary>
		/// Configures validation rules for openings.
		/// </summary>
		protected virtual void ConfigureOpenings()
		{
			this.RuleFor(p => p.Openings).Custom((openings, context) =>
			{
				// The model is fetched fresh on each run, so a null service result or an empty
				// opening list produces no failures rather than an exception from the checks
				// below.
				IGeometryModel model = this.m_serviceProvider.GetService<IGeometryService>().GeometryModel;
				if (model != null && model.Openings != null && model.Openings.Count > 0)
				{
					for (int i = 0; i < model.Openings.Count; i++)
					{
						RalroTia.Contracts.IOpeningModel opening = model.Openings[i];
						// A warning is added only for openings that carry a non-null Validation
						// and are classed as noncritical. One warning is added per matching
						// opening, and the opening object goes along with the message.
						if (opening.Validation != null && opening.OpeningType == EOpeningType.Noncritical)
						{
							context.AddFailure("This opening is further away than 2.5b0 form the control perimeter at the column face. It might not be required in the verification.", opening, EValidationStatus.Warning);
						}
					}
				}
			});
		}

		/// <summary>
		/// The result is the slab thickness minus both covers: for 250 mm, 30 mm and 30 mm, that
		/// gives 190, in whatever unit Value holds.
		/// </summary>
		private double RailHeight(IPosition position)
		{
			return position.Slab.Thickness.Constant.Value - position.Slab.TopConcreteCover.Value - position.Slab.BottomConcreteCover.Value;
		}

		/// <summary>
		/// The position is not used; the limit is always 100 mm, returned through ValueSI.
		/// </summary>
		private double MinRailHeight(IPosition position)
		{
			return MeasurementBase<Linear, MeasurementUnit<Linear>>.Create(100d, Linear.mm).ValueSI;
		}

		/// <summary>
		/// The comparison is inclusive, so a height exactly equal to MinRailHeight counts as
		/// sufficient.
		/// </summary>
		private bool IsRailHeightSufficient(IPosition position, double railHeight)
		{
			return (railHeight >= MinRailHeight(position));
		}
	}
}
