/*
 * Builds FluentValidation rules for a position's slab thickness, concrete covers and reinforcement
 * input, and tags each failure with a severity state of Error, Warning or Hint. The constructor
 * adds the reinforcement-ratio cap, then ConfigureSlab registers the slab and reinforcement rules.
 * The geometry service is resolved once while the rules are set up, but its GeometryModel is read
 * each time validation runs.
 */
using FentaVan.Extensions;
using FluentValidation;
using SellaVia.Measurement;
using FentaVan.Windows.ViewModels;
using RalroTia.Contracts;
using RalroTia.Services;
using System;
using System.Linq;

namespace RalroTia.Validation.Validators
{
    /// <summary>
    /// Validator for calculation according to EN 1992-1-1:2004, including UK NA
    /// </summary>
    internal class EC2UKValidator : AbstractPositionValidator
    {
        public EC2UKValidator(IServiceProvider provider) : base(provider)
        {
            // The upper bound is inclusive and only warns. A ratio of 2 passes, while 2.5 yields a
            // warning and does not block. This rule applies to every kind of reinforcement input.
            RuleFor(p => p.Reinforcement.Input.ReinforcementRatio).Must(factor => factor <= 2).
                WithMessage("The maximum reinforcement ratio used in the calculation is 2 % (EN 1992-1-1:2004, 6.4.4 (1)).").
                WithState(EValidationStatus.Warning);

            ConfigureSlab();
        }

        private void ConfigureSlab()
        {
            var geometrieService = m_serviceProvider.GetService<IGeometryService>(true);

            // This block and the next have opposite conditions, so exactly one thickness branch is
            // active for any slab.
            When(p => p.Slab.Thickness.IsConstant, () =>
            {
                // The bound is 200 mm, inclusive. A 180 mm slab fails with Error state.
                RuleFor(p => p.Slab.Thickness.Constant).Must(thickness => thickness[Linear.mm] >= 200).WithMessage(ConstantValidationMessages.MinSlabThicknessWarning).WithState(EValidationStatus.Error);
            });

            When(p => !p.Slab.Thickness.IsConstant, () =>
            {
                // A non-constant slab has two thicknesses, and each must meet the same 200 mm
                // bound.
                RuleFor(p => p.Slab.Thickness.Thickness1).Must(thickness => thickness[Linear.mm] >= 200).WithMessage(ConstantValidationMessages.MinSlabThicknessWarning).WithState(EValidationStatus.Error);
                RuleFor(p => p.Slab.Thickness.Thickness2).Must(thickness => thickness[Linear.mm] >= 200).WithMessage(ConstantValidationMessages.MinSlabThicknessWarning).WithState(EValidationStatus.Error);

                // Checking for a null GeometryModel in the condition keeps the Must below from
                // dereferencing a missing model. Without a model, the step position goes
                // unchecked.
                When(p => p.Slab.Thickness.Direction == ESlabThicknessSplitDirection.Horizontal && geometrieService.GeometryModel != null, () =>
                {
                    // For a horizontal split, the step distance must lie between 0 and the
                    // column-bounds height, both ends inclusive.
                    RuleFor(p => p.Slab.Thickness.DistanceCeiling).Must((position, distance) => distance[Linear.mm] <= geometrieService.GeometryModel.ColumnBounds.Height && distance[Linear.mm] >= 0).WithMessage(ConstantValidationMessages.StepInSlabIsOutside).WithState(EValidationStatus.Error);
                });

                When(p => p.Slab.Thickness.Direction == ESlabThicknessSplitDirection.Vertical && geometrieService.GeometryModel != null, () =>
                {
                    // For a vertical split, the same range check uses the column-bounds width
                    // instead of the height.
                    RuleFor(p => p.Slab.Thickness.DistanceCeiling).Must((position, distance) => distance[Linear.mm] <= geometrieService.GeometryModel.ColumnBounds.Width && distance[Linear.mm] >= 0).WithMessage(ConstantValidationMessages.StepInSlabIsOutside).WithState(EValidationStatus.Error);
                });
            });

            // Covers below 20 mm produce only a hint. A cover of 20 mm passes.
            RuleFor(p => p.Slab.TopConcreteCover).Must(cover => cover[Linear.mm] >= 20).
                WithMessage(GetFormatOperandMessage("The recommended minimum top concrete cover {0} is 20 mm.", p=>p.Slab.TopConcreteCover)).
                WithState(EValidationStatus.Hint);

            RuleFor(p => p.Slab.BottomConcreteCover).Must(cover => cover[Linear.mm] >= 20).
                WithMessage(GetFormatOperandMessage("The recommended minimum bottom concrete cover {0} is 20 mm.", p => p.Slab.BottomConcreteCover)).
                WithState(EValidationStatus.Hint);
            
            // This rule applies only to layer-based input. It fails if Layers is empty or lacks
            // either a horizontal or a vertical layer.
            RuleFor(p => p.Reinforcement.Input).Must(input => ((IReinforcementInputLayers)input).Layers.Any(n => n.Direction == EReinforcementLayerDirection.Horizontal) &&
             ((IReinforcementInputLayers)input).Layers.Any(n => n.Direction == EReinforcementLayerDirection.Vertical)).
             WithMessage("There must be at least one layer per reinforcement direction.").
             WithState(EValidationStatus.Error).
             When(p => typeof(IReinforcementInputLayers).IsAssignableFrom(p.Reinforcement.Input.GetType()));

            // A ratio of 0 fails for layer-based input. The next rule applies the same check to
            // ratio-height input.
            RuleFor(p => p.Reinforcement.Input).Must(input => input.ReinforcementRatio > 0).
            WithMessage("The reinforcement ratio has to be greater than 0.").
            WithState(EValidationStatus.Error).
            When(p => typeof(IReinforcementInputLayers).IsAssignableFrom(p.Reinforcement.Input.GetType()));

            RuleFor(p => p.Reinforcement.Input).Must(input => input.ReinforcementRatio > 0).
            WithMessage("The reinforcement ratio has to be greater than 0.").
            WithState(EValidationStatus.Error).
            When(p => typeof(IReinforcementInputRatioHeight).IsAssignableFrom(p.Reinforcement.Input.GetType()));
        }
    }
}
