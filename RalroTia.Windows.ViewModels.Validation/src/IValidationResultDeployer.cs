/*
 * Contract for pushing a FluentValidation result out to view models.
 */
using FluentValidation.Results;

namespace RalroTia.Windows.ViewModels.Validation {
    internal interface IValidationResultDeployer {

        void Deploy(ValidationResult result);

    }
}
