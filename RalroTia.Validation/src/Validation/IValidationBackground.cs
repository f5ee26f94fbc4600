/*
 * Exposes a background validator's latest result, with change notification so that bindings can
 * follow it.
 */
#region Using Directive

using System.ComponentModel;
using FluentValidation.Results;

#endregion

namespace RalroTia.Validation
{
    internal interface IValidationBackground : INotifyPropertyChanged
    {
        ValidationResult Result { get; }
    }
}
