using RalroTia.Validation;

namespace RalroTia.Calculation.EC2
{using System;
    /// <summary>
    /// Describes the validation state of a condition
    /// </summary>
    internal sealed class ValidationState : IValidationState
    {
        /// <summary>
        /// The <see cref="EValidationStatus"/>
        /// </summary>
        public EValidationStatus State { get; internal set; }

        /// <summary>
        /// Error identifier attached to this state; null means no error id is given.
        /// </summary>
        public int? ErrorId { get; internal set; }
    }
}
