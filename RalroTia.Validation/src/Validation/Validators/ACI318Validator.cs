/*
 * Extends the AS3600 position validator by replacing two rule groups: openings and
 * pre-compression. The openings rule walks the geometry service's model and adds a warning for
 * each validated noncritical opening. The pre-compression group applies only while pre-compression
 * is above zero and checks two pre-compression limits and a concrete-grade limit. Its messages
 * fill {0} with the operand name through the RuleFor overload that takes a predicate and a
 * message.
 */
namespace RalroTia.Validation.Validators
{
    using System;
    using FentaVan.Extensions;
    using FluentValidation;
    using SellaVia.Measurement;
    using System.Linq.Expressions;
    using SellaVia.Math;
    using RalroTia.Services;
    using RalroTia.Contracts;

    /// <summary>
    /// The validator for <see cref="IPosition"/>.
    /// </summary>
    /// <seealso cref="RalroTia.Validation.Validators.AS3600Validator" />
    internal class ACI318Validator : AS3600Validator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ACI318Validator" /> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <exception cref="System.ArgumentNullException">provider</exception>
        public ACI318Validator(IServiceProvider provider)
            : base(provider)
        {
        }

        /// <summary>
        /// Builds the rules for the openings.
        /// </summary>
        protected override void ConfigureOpenings()
        {
            base.RuleFor(p => p.Openings).Custom((openings, context) =>
            {
                // Openings are read from the current geometry model; if there is no model, no list
                // or an empty list, the rule adds no failure.
                IGeometryModel geometryModel = this.m_serviceProvider.GetService<IGeometryService>(true).GeometryModel;
                if (geometryModel == null || geometryModel.Openings == null || geometryModel.Openings.Count <= 0)
                {
                    return;
                }

                for (int i = 0; i < geometryModel.Openings.Count; i++)
                {
                    var opening = geometryModel.Openings[i];
                    // Openings without a Validation object are skipped and never produce a
                    // message.
                    if (opening.Validation == null)
                    {
                        continue;
                    }

                    if (opening.OpeningType == EOpeningType.Noncritical)
                    {
                        // The message gets the opening's index and shape through AddFailure; the
                        // error id stays 0.
                        context.AddFailure("This opening is further away than 4h form the column face. It might not be required in the verification.", opening, EValidationStatus.Warning);
                    }
                }
            });
        }

        protected override void ConfigurePreCompression()
        {
            // A value of zero or below skips all three rules below, so no limit warnings appear
            // without pre-compression.
            this.When(p => ((IMeasurementProperty)p.Slab.PreCompression.PreCompression).Value > 0, () =>
            {
                // Both limits are inclusive: 0.5 MPa fails this check and warns, while 0.9 MPa
                // passes.
                this.RuleFor(p => p.Slab.PreCompression.PreCompression, (preCompression) => preCompression[Distributedload.MPa] >= 0.9,
                    "{0} is below the limit of 0.9 MPa. Prestressing not considered in the design.", EValidationStatus.Warning);
                this.RuleFor(p => p.Slab.PreCompression.PreCompression, (preCompression) => preCompression[Distributedload.MPa] <= 3.5,
                    "{0} is above the limit of 3.5 MPa. {0} is considered in the design as 3.5 MPa.", EValidationStatus.Warning);
                // The grade is a string. "40" gives √40 ≈ 6.32 > 5.8 and warns, while grades up to
                // 33.64 pass. A string that does not parse also fails and warns.
                this.RuleFor(p => p.Slab.ConcreteGrade, (concreteGrade) => double.TryParse(concreteGrade, out double value) && Math.Sqrt(value) <= 5.8,
                    "√fc' is abovethe limit of 5.8MPa. √fc' is considered in the design as 5.8 MPa.", EValidationStatus.Warning);
            });
        }
    }
}
