/*
 * Adapts a pair of delegates to the validation target provider interface. One delegate decides
 * whether a target exists for a given control view model, and the other returns that target. Both
 * run afresh on each request, so the answer follows the parameter's current state.
 */
using System;
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels.Validation {
    internal class DelegateValidationTargetProvider<ParameterType> : IValidationTargetProvider<ParameterType> where ParameterType : IControlViewModel {

        // DATA

        private readonly Predicate<ParameterType> m_canProvideDelegate;
        private readonly Func<ParameterType, IValidationViewModel> m_provideDelegate;

        // CTOR/DTOR

        public DelegateValidationTargetProvider(Predicate<ParameterType> canProvideDelegate, Func<ParameterType, IValidationViewModel> provideDelegate) {
            m_canProvideDelegate = canProvideDelegate.ThrowIfNull(nameof(canProvideDelegate));
            m_provideDelegate = provideDelegate.ThrowIfNull(nameof(provideDelegate));
        }

        // METHODS/FUNCTIONS

        public bool CanProvide(ParameterType parameter) {
            // Nothing is cached: the predicate runs on every call.
            return m_canProvideDelegate.Invoke(parameter);
        }

        public IValidationViewModel Provide(ParameterType parameter) {
            return m_provideDelegate.Invoke(parameter);
        }

    }
}
