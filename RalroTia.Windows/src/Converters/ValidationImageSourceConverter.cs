/*
 * Turns WPF validation errors into the path of an error, warning or hint icon, for one error or a
 * whole error list. String messages map to the error icon. FluentValidation failures are wrapped
 * in ValidationSummaryFailure, and their state picks the icon, with the most severe state in a
 * list winning. Anything it cannot classify yields DependencyProperty.UnsetValue.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using FluentValidation.Results;

using RalroTia.Validation;
using RalroTia.Windows.ViewModels.Validation;

namespace RalroTia.Windows.Converters
{
    [ValueConversion(typeof(ReadOnlyCollection<ValidationError>), typeof(System.Windows.Media.ImageSource))]
    public class ValidationImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// The defaults point at images built into the RalroTia.Validation assembly. The setters
        /// let XAML supply other paths.
        /// </summary>
        public ValidationImageSourceConverter()
        {
            this.ErrorImage = "/RalroTia.Validation;component/Windows/Images/error.png";
            this.WarningImage = "/RalroTia.Validation;component/Windows/Images/warning.png";
            this.HintImage = "/RalroTia.Validation;component/Windows/Images/hint.png";
        }

        public string ErrorImage { get; set; }
        public string WarningImage { get; set; }
        public string HintImage { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ReadOnlyCollection<ValidationError>)
            {
                var errors = (ReadOnlyCollection<ValidationError>)value;

                var errorContent = errors.Select(error => error.ErrorContent);
                // An empty list passes this test, since zero strings equals zero errors, and so
                // gets the error icon; a list mixing strings and failures passes neither test.
                if (errorContent.OfType<string>().Count() == errors.Count)
                {
                    return this.ErrorImage;
                }

                if (errorContent.OfType<ValidationFailure>().Count() == errors.Count)
                {
                    // The query is lazy, so each Any below re-runs it and builds new wrappers;
                    // checking Error, then Warning, then Hint means one Warning plus one Hint
                    // gives the warning icon.
                    var failures = errorContent.OfType<ValidationFailure>()
                        .Select<ValidationFailure, ValidationSummaryFailure>(failure => new ValidationSummaryFailure(failure));

                    if (failures.Any(cf => cf.State != null && cf.State.State == EValidationStatus.Error))
                    {
                        return this.ErrorImage;
                    }

                    if (failures.Any(cf => cf.State != null && cf.State.State == EValidationStatus.Warning))
                    {
                        return this.WarningImage;
                    }

                    if (failures.Any(cf => cf.State != null && cf.State.State == EValidationStatus.Hint))
                    {
                        return this.HintImage;
                    }
                }
            }
            else if (value is ValidationError)
            {
                var content = ((ValidationError)value).ErrorContent;
                if (content is string)
                {
                    return this.ErrorImage;
                }

                // ErrorContent must be a string or a ValidationFailure here; any other type makes
                // this cast throw.
                var failure = new ValidationSummaryFailure((ValidationFailure)content);

                if (failure.State != null && failure.State.State == EValidationStatus.Error)
                {
                    return this.ErrorImage;
                }
                else if (failure.State != null && failure.State.State == EValidationStatus.Warning)
                {
                    return this.WarningImage;
                }
                else if (failure.State != null && failure.State.State == EValidationStatus.Hint)
                {
                    return this.HintImage;
                }
            }
            // Failures with a null or unhandled state, mixed lists and values of other types end
            // here, leaving the binding to its fallback.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way only; a binding that writes back gets this exception.
            throw new NotSupportedException();
        }
    }
}
