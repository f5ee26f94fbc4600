/*
 * Connects the validation service to the position view models. A one-way binding copies the
 * service's current result into ValidationResult, and a changed value triggers deploy. Deploy
 * disables the Design view model while any failure carries an IValidationState whose State is
 * Error. It then hands the result to a deployer that maps failures onto individual inputs.
 */
using System;
using FluentValidation.Results;
using FentaVan.Extensions;
using RalroTia.Services;
using FentaVan.Bindings.Storage;
using RalroTia.Windows.ViewModels.Host;
using RalroTia.Validation;
using System.Linq;
using RalroTia.Windows.ViewModels.Input;
using FentaVan.WPF.Controls;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels.Validation {
    public class ValidationController {

        // COMPOSITION

        private readonly IServiceProvider m_serviceProvider;
        private readonly BindingCollection m_bindings;

        private readonly IValidationResultDeployer m_simpleDeployer;

        // DATA

        private ValidationResult m_validationResult;

        // CTOR/DTOR

        public ValidationController(IServiceProvider serviceProvider) {
            m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));

            m_bindings = new BindingCollection();
            // The source object is cast with as, so a value that is not a ValidationResult arrives
            // as null; once deployed, that null only clears errors.
            m_bindings.AddOneWay<object, ValidationResult>(
                () => ValidationService.Result,
                () => ValidationResult,
                o => o as ValidationResult,
                null
            );

            // Position is read once here, so the main window's input tree must already exist, and
            // the deployer keeps that root for its lifetime.
            m_simpleDeployer = new SimpleValidationResultDeployer(Position);
        }

        internal IValidationService ValidationService => m_serviceProvider.GetService<IValidationService>();
        internal MainWindowViewModel MainWindow => m_serviceProvider.GetService<MainWindowViewModel>();
        internal PositionViewModel Position => MainWindow.Content.DockArea.Input.PositionView;

        internal ValidationResult ValidationResult {
            get { return m_validationResult; }
            set {
                // Setting an equal value does nothing, so no redeploy happens.
                if (!object.Equals(m_validationResult, value)) {
                    m_validationResult = value;
                    deploy();
                }
            }
        }

        private void deploy() {
            ((AbstractControlViewModel) Position.Design).IsEnabled = !HasCustomState(ValidationResult, EValidationStatus.Error);
            m_simpleDeployer.Deploy(ValidationResult);
        }

        /// <summary>
        /// Counts only failures whose CustomState is an IValidationState; a null result, or
        /// failures with no custom state or a different kind, yield false.
        /// </summary>
        private bool HasCustomState(ValidationResult result, EValidationStatus status) {
            if (null == result) {
                return false;
            }
            return result.Errors
                .Where(error => (null != error.CustomState))
                .Where(error => typeof(IValidationState).IsAssignableFrom(error.CustomState.GetType()))
                .Select(error => (IValidationState) error.CustomState)
                .Any(state => state.State == status);
        }
    }
}
