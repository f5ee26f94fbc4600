/*
 * Stores a validation status and an optional error id, read through IValidationState and set from
 * within the assembly.
 */
using RalroTia.Validation;

namespace RalroTia.Calculation.AUS
{
    internal sealed class ValidationState : IValidationState
    {
        public EValidationStatus State { get; internal set; }

        public int? ErrorId { get; internal set; }
    }
}
