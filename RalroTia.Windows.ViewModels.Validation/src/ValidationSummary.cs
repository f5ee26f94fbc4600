/*
 * Builds a list view model of validation failures sorted by property name, plus fixed column
 * labels for displaying them.
 */
using System;
using FentaVan.Extensions;
using System.Collections.ObjectModel;
using System.Linq;
using FluentValidation.Results;

namespace RalroTia.Windows.ViewModels.Validation {
    public class ValidationSummary : AbstractBindableViewModel  {

        // DATA

        private readonly ObservableCollection<ValidationSummaryFailure> m_failures;

        // CTOR/DTOR

        public ValidationSummary(ValidationResult result) {
            result.ThrowIfNull(nameof(result));

            // OrderBy keeps failures that share a property name in their original order.
            var values = result.Errors.OrderBy(failure => failure.PropertyName).Select(failure => new ValidationSummaryFailure(failure));
            m_failures = new ObservableCollection<ValidationSummaryFailure>(values);
        }

        // PROPERTIES

        public string Cancel => "Cancel";
        /// <summary>
        /// Apart from Cancel, the header labels are fixed German text.
        /// </summary>
        public string Type => "Typ";
        public string PropertyName => "Eigenschaft";
        public string Message => "Nachricht";
        public ObservableCollection<ValidationSummaryFailure> Failures => m_failures;

    }
}
