/*
 * Copies the display fields out of one validation failure: its state, property name and message.
 */
using RalroTia.Validation;
using FentaVan.Extensions;
using FluentValidation.Results;

namespace RalroTia.Windows.ViewModels.Validation {
    public class ValidationSummaryFailure : AbstractBindableViewModel {

        // DATA

        private readonly IValidationState m_state;
        private readonly string m_propertyName;
        private readonly string m_message;

        // CTOR/DTOR

        public ValidationSummaryFailure(ValidationFailure failure) {
            failure.ThrowIfNull(nameof(failure));

            // State stays null when CustomState is missing or is not an IValidationState, so
            // consumers of State have to handle null.
            if (null != failure.CustomState && typeof(IValidationState).IsAssignableFrom(failure.CustomState.GetType())) {
                m_state = (IValidationState) failure.CustomState;
            }
            m_propertyName = failure.PropertyName;
            m_message = failure.ErrorMessage;
        }

        // PROPERTIES

        public IValidationState State => m_state;
        public string PropertyName => m_propertyName;
        public string Message => m_message;
    }
}
