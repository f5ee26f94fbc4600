/*
 * Finds a validation view model inside a control view model; callers check CanProvide before
 * calling Provide.
 */
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels.Validation {
    internal interface IValidationTargetProvider<in ParameterType> where ParameterType : IControlViewModel {

        bool CanProvide(ParameterType parameter);

        IValidationViewModel Provide(ParameterType parameter);

    }
}
