/*
 * Builds the FluentValidation rule set for an IPosition. It includes a validator chosen by
 * DesignCode, then adds shared rules for stud distance, effective height, column size, edge
 * offsets, and where openings and the column lie relative to the slab. All rules are registered in
 * the constructor, and ConfigureColumn adds the column rules partway through that sequence. The
 * two geometry rules read the geometry service's current model only when validation runs. Each
 * runs a strategy on that model, then turns the results the model holds into failures. Every rule
 * is tagged through WithState with Hint, Warning or Error.
 */
using FluentValidation;
using System;
using System.Linq;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Services;
using FentaVan.Extensions;
using RalroTia.Validation.Openings;
using RalroTia.Validation.Slab;


namespace RalroTia.Validation.Validators
{
    internal class PositionValidator : AbstractPositionValidator
    {
        /// <summary>
        /// Gives the minimum column dimension in mm for a position: 155 for ERegion.Australia and
        /// 150 for any other region. For example, a 150 mm wide column passes elsewhere but gets a
        /// warning citing 155 mm in Australia.
        /// </summary>
        public Func<IPosition, int> MinimumColumnDimension { get; }
            = new Func<IPosition, int>(position => position.Region == ERegion.Australia ? 155 : 150);

        /// <summary>
        /// The geometry service is fetched once here and captured by the two geometry rules below.
        /// They read its GeometryModel on each validation, so they see whatever model is current at
        /// that time rather than at construction.
        /// </summary>
        public PositionValidator(IServiceProvider provider)
            : base(provider)
        {
            var geometrieService = provider.GetService<IGeometryService>(true);

            // The three conditions test different DesignCode values, so at most one included
            // validator applies to a given position. Any other code gets only the shared rules.
            When(p => p.DesignCode == EDesignCode.EC2UK, () =>
            {
                Include(new EC2UKValidator(provider));
            });
            When(p => p.DesignCode == EDesignCode.AS3600, () =>
            {
                Include(new AS3600Validator(provider));
            });
            When(p => p.DesignCode == EDesignCode.ACI318, () =>
            {
                Include(new ACI318Validator(provider));
            });

            // This is a hint, not an error, so a different stud distance still lets validation
            // pass.
            RuleFor(p => p.RalroTia.DistanceToFirstStud).Must(distance => distance == 0.5d)
                .WithMessage(GetFormatOperandMessage("The recommended distance to first stud {0} is 0.5d.",
                    p => p.RalroTia.DistanceToFirstStud)).WithState(EValidationStatus.Hint, 0);

            // Effective height is read through whichever input interface the reinforcement
            // implements. Each of the two rules casts only after its When guard has confirmed the
            // type, so the cast in Must cannot fail.
            RuleFor(p => p.Reinforcement.Input).Must(input => ((IReinforcementInputLayers)input).EffectiveHeight[Linear.mm] > 0)
                .When(p => typeof(IReinforcementInputLayers).IsAssignableFrom(p.Reinforcement.Input.GetType()))
                .WithMessage(GetFormatOperandMessage("The effective height {0} has to be greater than 0 mm.",
                    p => ((IReinforcementInputLayers)p.Reinforcement.Input).EffectiveHeight)).WithState(EValidationStatus.Error, 0);

            RuleFor(p => p.Reinforcement.Input).Must(input => ((IReinforcementInputRatioHeight)input).EffectiveHeight[Linear.mm] > 0)
                .When(p => typeof(IReinforcementInputRatioHeight).IsAssignableFrom(p.Reinforcement.Input.GetType()))
                .WithMessage(GetFormatOperandMessage("The effective height {0} has to be greater than 0 mm.",
                    p => ((IReinforcementInputRatioHeight)p.Reinforcement.Input).EffectiveHeight)).WithState(EValidationStatus.Error, 0);

            // Column rules are registered here, so their failures come after the effective-height
            // checks and before the geometry checks.
            ConfigureColumn();

            // A single opening can produce two failures: one for a tangent error and one for lying
            // wholly or partly outside the slab. The two location cases exclude each other.
            RuleFor(p => p.Openings).Custom((openings, context) =>
            {
                var strategy = new OpeningSlabEdge_ValidationStrategy();
                var geometryModel = geometrieService.GeometryModel;

                // With no model, a null opening list or an empty list, no strategy runs and the
                // rule adds nothing.
                if (geometryModel != null && geometryModel.Openings != null && geometryModel.Openings.Count > 0)
                {
                    // The strategy runs on the model before each opening's Validation is read
                    // below. If Validation is null, that opening is skipped.
                    strategy.Validate(geometryModel);

                    for (int i = 0; i < geometryModel.Openings.Count; i++)
                    {
                        var opening = geometryModel.Openings[i];
                        if (opening.Validation != null)
                        {
                            if (opening.Validation.HasTangentsError)
                            {
                                context.AddFailure($"The opening is located over the centre of the column. " +
                                    $"The program cannot calculate the perimeter reductions associated with this opening.", opening, EValidationStatus.Error, 0);
                            }
                            if (opening.Validation.LocationToSlab == EOpeningLocation.Outside)
                            {
                                context.AddFailure($"The opening is located outside the slab. The program cannot ignore the perimeter reductions associated with this opening.", opening, EValidationStatus.Error, 0);
                            }
                            else if (opening.Validation.LocationToSlab == EOpeningLocation.PartlyOutside)
                            {
                                context.AddFailure($"The opening is located partially outside of the slab. The program cannot ignore the perimeter reductions associated with this opening.", opening, EValidationStatus.Error, 0);
                            }
                        }
                    }

                }
            });


            // Attached to the whole position because the result depends on the geometry model
            // rather than on one property. It reports at most one of the two outside cases.
            RuleFor(p => p).Custom((position, context) =>
            {
                var strategy = new ColumnToSlab_ValidationStrategy();
                var geometryModel = geometrieService.GeometryModel;

                if (geometryModel != null)
                {
                    strategy.Validate(geometryModel);
                    // If the model exists but the slab's Validation is null after the strategy
                    // runs, no failure is added.
                    if (geometryModel.Slab.Validation != null)
                    {
                        if (geometryModel.Slab.Validation.LocationColumnToSlab == EColumnToSlabLocation.Outside)
                        {
                            context.AddFailure($"The column is located outside of the slab.", EValidationStatus.Error, 0);
                        }
                        else if (geometryModel.Slab.Validation.LocationColumnToSlab == EColumnToSlabLocation.PartlyOutside)
                        {
                            context.AddFailure($"The column is located partially outside of the slab.", EValidationStatus.Error, 0);
                        }

                    }
                   

                }
            });
            

        }

        /// <summary>
        /// Each dimension type has its own When block. The wall rules also depend on
        /// IsAutoEffectiveLength and the chosen LargeAndElongatedColumns mode. Edge-offset rules
        /// apply only to edge columns.
        /// </summary>
        private void ConfigureColumn()
        {
            // For rectangular columns, both Height and Width must each reach
            // MinimumColumnDimension. Each failing side gives its own warning.
            When(p => p.Column.Dimensions != null && typeof(IRectangularColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()), () =>
            {
                RuleFor(p => ((IRectangularColumnDimensions)p.Column.Dimensions).Height)
                    .Must((position, height) => height[Linear.mm] >= MinimumColumnDimension(position))
                    .WithMessage(position => $"The recommended minimum column dimension {GetFormatOperand(position, p => ((IRectangularColumnDimensions)p.Column.Dimensions).Height)} is {MinimumColumnDimension(position)} mm.").WithState(EValidationStatus.Warning, 0);

                RuleFor(p => ((IRectangularColumnDimensions)p.Column.Dimensions).Width)
                    .Must((position, width) => width[Linear.mm] >= MinimumColumnDimension(position))
                    .WithMessage(position => $"The recommended minimum column dimension {GetFormatOperand(position, p => ((IRectangularColumnDimensions)p.Column.Dimensions).Width)} is {MinimumColumnDimension(position)} mm.").WithState(EValidationStatus.Warning, 0);
            });
            // Oval dimensions are excluded so that, if they also implement the circular interface,
            // they are checked only by the oval block below and not twice.
            When(p => p.Column.Dimensions != null && typeof(ICircularColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()) && !typeof(IOvalColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()), () =>
            {
                RuleFor(p => ((ICircularColumnDimensions)p.Column.Dimensions).Diameter)
                    .Must((position, diameter) => diameter[Linear.mm] >= MinimumColumnDimension(position))
                    .WithMessage(position => $"The recommended minimum column dimension {GetFormatOperand(position, p => ((ICircularColumnDimensions)p.Column.Dimensions).Diameter)} is {MinimumColumnDimension(position)} mm.").WithState(EValidationStatus.Warning, 0);
            });
            // For ovals, both Length and Diameter are checked against the same minimum.
            When(p => p.Column.Dimensions != null && typeof(IOvalColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()), () =>
            {
                RuleFor(p => ((IOvalColumnDimensions)p.Column.Dimensions).Length)
                    .Must((position, length) => length[Linear.mm] >= MinimumColumnDimension(position))
                    .WithMessage(position => $"The recommended minimum column dimension {GetFormatOperand(position, p => ((IOvalColumnDimensions)p.Column.Dimensions).Length)} is {MinimumColumnDimension(position)} mm.").WithState(EValidationStatus.Warning, 0);

                RuleFor(p => ((IOvalColumnDimensions)p.Column.Dimensions).Diameter)
                    .Must((position, diameter) => diameter[Linear.mm] >= MinimumColumnDimension(position))
                    .WithMessage(position => $"The recommended minimum column dimension {GetFormatOperand(position, p => ((IOvalColumnDimensions)p.Column.Dimensions).Diameter)} is {MinimumColumnDimension(position)} mm.").WithState(EValidationStatus.Warning, 0);
            });

            // In BestPractice mode, a user-given wall effective length must not exceed the smaller
            // of 2 × thickness and 1.5 × effective height. When the length is automatic, nothing
            // is checked.
            When(p => p.Column.Dimensions != null && typeof(IWallColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()) && !((IWallColumnDimensions)p.Column.Dimensions).IsAutoEffectiveLength && p.RalroTia.LargeAndElongatedColumns == ERalroTiaColumnType.BestPractice, () =>
            {
                RuleFor(p => ((IWallColumnDimensions)p.Column.Dimensions).EffectiveLength).Must((position, effectiveLength) =>
                {
                    var side1 = 2 * ((IWallColumnDimensions)position.Column.Dimensions).Thickness[Linear.mm];
                    var reinforcement = position.Reinforcement.Input;
                    // Starts at 1.5 and is scaled by effective height. Example: with thickness 200
                    // mm and effective height 180 mm, side1 = 400 and coeff = 270, so the limit is
                    // 270 and a 300 mm length gives a warning.
                    var coeff = 1.5;
                    if (typeof(IReinforcementInputRatioHeight).IsAssignableFrom(reinforcement.GetType()))
                    {
                        coeff *= ((IReinforcementInputRatioHeight)reinforcement).EffectiveHeight[Linear.mm];
                    }
                    else if (typeof(IReinforcementInputLayers).IsAssignableFrom(reinforcement.GetType()))
                    {
                        coeff *= ((IReinforcementInputLayers)reinforcement).EffectiveHeight[Linear.mm];
                    }
                    else
                    {
                        // A reinforcement input of neither known type stops validation with an
                        // exception instead of producing a failure.
                        throw new InvalidOperationException(string.Format("Unknown type of position.Reinforcement.Input. {0}", reinforcement.GetType()));
                    }
                    return effectiveLength[Linear.mm] <= Math.Min(side1, coeff);
                }).WithMessage("Input length is greater than recommended maximum length(= minimum of 2 x t and 1.5 x d)." +
                    "The results may not be valid.").WithState(EValidationStatus.Warning, 0);

            });
            // In Ec2 mode only the 2 × thickness limit applies. For example, thickness 200 mm
            // allows up to 400 mm.
            When(p => p.Column.Dimensions != null && typeof(IWallColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()) && !((IWallColumnDimensions)p.Column.Dimensions).IsAutoEffectiveLength && p.RalroTia.LargeAndElongatedColumns == ERalroTiaColumnType.Ec2, () =>
            {
                RuleFor(p => ((IWallColumnDimensions)p.Column.Dimensions).EffectiveLength).Must((position, effectiveLength) =>
                {
                    var side1 = 2 * ((IWallColumnDimensions)position.Column.Dimensions).Thickness[Linear.mm];
                    return effectiveLength[Linear.mm] <= side1;
                }).WithMessage("Input length is greater than recommended maximum length(2 x t)." +
                    "The results may not be valid.").WithState(EValidationStatus.Warning, 0);
            });

            // Edge offsets are validated only for columns at an edge location. Rectangular and
            // circular shapes have separate limits.
            When(p => p.Column.Location == EColumnLocation.Edge, () =>
            {
                When(p => p.Column.Dimensions != null && typeof(IRectangularColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()), () =>
                {
                    // The four conditions pair up on the sign of the other offset. As a result, if
                    // both offsets are negative, both rules fail. With one offset non-negative,
                    // the other may go down to minus the matching side.
                    When(p => p.Column.Edge.Horizontal.Value < 0, () =>
                    {
                        RuleFor(p => p.Column.Edge.Vertical).Must(ey => ey.Value >= 0)
                            .WithMessage(GetFormatOperandMessage("The column edge offset {0} must be greater or equal 0 mm.",
                                p => p.Column.Edge.Vertical)).WithState(EValidationStatus.Error, 0);
                    });
                    
                    // Example: with Height 300 and Horizontal 50, Vertical may go down to -300.
                    // With Horizontal -20, the rule above applies instead, and Vertical -100
                    // fails.
                    When(p => p.Column.Edge.Horizontal.Value >= 0, () =>
                    {
                        RuleFor(p => p.Column.Edge.Vertical).Must((position, ey) => ey.Value >= -((IRectangularColumnDimensions)position.Column.Dimensions).Height.Value)
                            .WithMessage((position =>
                            {
                                // The message is built per position because the bound depends on
                                // the column's height. The doubled braces leave a literal {0}
                                // placeholder for GetFormatOperandMessage to fill.
                                Func<IPosition, string> fn = GetFormatOperandMessage($"The column edge offset {{0}} must be greater or equal {-((IRectangularColumnDimensions)position.Column.Dimensions).Height[Linear.mm]} mm.",
                                    p => p.Column.Edge.Vertical);
                                return fn(position);
                            })).WithState(EValidationStatus.Error, 0);
                    });

                    When(p => p.Column.Edge.Vertical.Value < 0, () =>
                    {
                        RuleFor(p => p.Column.Edge.Horizontal).Must(ex => ex.Value >= 0)
                            .WithMessage(GetFormatOperandMessage("The column edge offset {0} must be greater or equal 0 mm.",
                                p => p.Column.Edge.Horizontal)).WithState(EValidationStatus.Error, 0);
                    });
                    
                    // Mirrors the vertical case: with Vertical non-negative, Horizontal may reach
                    // minus the column Width.
                    When(p => p.Column.Edge.Vertical.Value >= 0, () =>
                    {
                        RuleFor(p => p.Column.Edge.Horizontal).Must((position, ex) => ex.Value >= -((IRectangularColumnDimensions)position.Column.Dimensions).Width.Value)
                            .WithMessage((position =>
                            {
                                Func<IPosition, string> fn = GetFormatOperandMessage($"The column edge offset {{0}} must be greater or equal {-((IRectangularColumnDimensions)position.Column.Dimensions).Width[Linear.mm]} mm.",
                                    p => p.Column.Edge.Horizontal);
                                return fn(position);
                            })).WithState(EValidationStatus.Error, 0);
                    });

                });
                // AS3600 positions skip the circular edge-offset limits here.
                When(p => p.DesignCode != EDesignCode.AS3600, () =>
                {
                    When(p => p.Column.Dimensions != null && typeof(ICircularColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()) && !typeof(IOvalColumnDimensions).IsAssignableFrom(p.Column.Dimensions.GetType()), () =>
                    {
                        // Each offset must be at least minus half the diameter. For example, a 400
                        // mm diameter allows offsets down to -200 mm.
                        RuleFor(p => p.Column.Edge.Horizontal).Must((position, eX) => eX.Value >= ((ICircularColumnDimensions)position.Column.Dimensions).Diameter.Value / -2).WithMessage(position => GetFormatOperandMessage($"The column edge offset {{0}} has to be at least {((ICircularColumnDimensions)position.Column.Dimensions).Diameter[Linear.mm] / -2} mm.", p => p.Column.Edge.Horizontal).Invoke(position)).WithState(EValidationStatus.Error, 0);
                        RuleFor(p => p.Column.Edge.Vertical).Must((position, eY) => eY.Value >= ((ICircularColumnDimensions)position.Column.Dimensions).Diameter.Value / -2).WithMessage(position => GetFormatOperandMessage($"The column edge offset {{0}} has to be at least {((ICircularColumnDimensions)position.Column.Dimensions).Diameter[Linear.mm] / -2} mm.", p => p.Column.Edge.Vertical).Invoke(position)).WithState(EValidationStatus.Error, 0);
                    });
                });
            });
        }
    }
}
