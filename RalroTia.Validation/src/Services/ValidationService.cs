/*
 * Sets up validation once the service container has finished loading. It wraps the given provider
 * in its own container and creates the view model, plus a docking pane that shows it when a
 * docking service exists. It registers a position validator and starts a background validator that
 * follows the view controller's model. One-way bindings carry the background's result into Result,
 * pass Result on to the view model, and turn its errors into HasError. GetValidator and
 * CreateBackground rely on m_container, which only OnContainerLoadFinished sets.
 */
#region Using Directive

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using FentaVan.Bindings.Storage;
using FentaVan.Extensions;
using FluentValidation;
using FluentValidation.Results;
using SellaVia.Common;
using Hardcodet.Util.Dependencies;
using RalroTia.Contracts;
using RalroTia.Validation;
using RalroTia.Validation.Validators;
using RalroTia.Windows.Controls;
using RalroTia.Windows.ViewModels;
using RalroTia.Windows.ViewModels.DockPanels;

#endregion

namespace RalroTia.Services
{
    internal class ValidationService : AbstractNotifyPropertyChanged, IService, IDelayLoadService, IValidationService
    {
        /// <summary>
        /// Change event args are built once per property and reused by every setter below.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_dockingPaneViewModelArgs = EventExtensions.CreatePropertyChangedArgs<ValidationService>(o => o.DockingPaneViewModel);

        private static readonly PropertyChangedEventArgs m_validationViewModelArgs = EventExtensions.CreatePropertyChangedArgs<ValidationService>(o => o.ValidationViewModel);

        private static readonly PropertyChangedEventArgs m_resultArgs = EventExtensions.CreatePropertyChangedArgs<ValidationService>(o => o.Result);

        private static readonly PropertyChangedEventArgs m_hasErrorArgs = EventExtensions.CreatePropertyChangedArgs<ValidationService>(o => o.HasError);

        /// <summary>
        /// Holds the one-way bindings made in OnContainerLoadFinished and CreateBackground for the
        /// service's lifetime.
        /// </summary>
        private readonly BindingCollection m_bindings;

        /// <summary>
        /// Layered over the provider given to OnContainerLoadFinished, so lookups not registered
        /// here fall through to that provider; it is null before that call.
        /// </summary>
        private IServiceContainer m_container;

        private ValidationResult m_result;
        private IDockingPaneViewModel m_dockingPaneViewModel;
        private ValidationViewModel m_validationViewModel;
        private bool m_hasError;

        public ValidationService()
        {
            m_bindings = new BindingCollection();
        }

        public string Name => GetType().FullName;

        public bool HasError
        {
            get => m_hasError;
            set
            {
                if (!Equals(m_hasError, value))
                {
                    m_hasError = value;
                    firePropertyChangedEvent(m_hasErrorArgs);
                }
            }
        }

        /// <summary>
        /// The explicit implementation hands the FluentValidation result to IValidationService
        /// callers typed as object.
        /// </summary>
        object IValidationService.Result => Result;

        public IDockingPaneViewModel DockingPaneViewModel
        {
            get => m_dockingPaneViewModel;
            set
            {
                if (m_dockingPaneViewModel != value)
                {
                    m_dockingPaneViewModel = value;
                    firePropertyChangedEvent(m_dockingPaneViewModelArgs);
                }
            }
        }

        public ValidationViewModel ValidationViewModel
        {
            get => m_validationViewModel;
            set
            {
                if (m_validationViewModel != value)
                {
                    m_validationViewModel = value;
                    firePropertyChangedEvent(m_validationViewModelArgs);
                }
            }
        }

        public ValidationResult Result
        {
            get => m_result;
            set
            {
                if (!Equals(m_result, value))
                {
                    m_result = value;
                    firePropertyChangedEvent(m_resultArgs);
                }
            }
        }

        public void OnContainerLoadFinished(IServiceProvider container)
        {
            m_container = new ServiceContainer(container.ThrowIfNull(nameof(container)));
            IDockingService dockingService = m_container.GetService<IDockingService>();

            ValidationViewModel = new ValidationViewModel();

            // Without a docking service the pane is never shown, so neither it nor its view is
            // created; the view model is still bound.
            if (dockingService != null)
            {
                AddPane(dockingService);
            }

            // Registers a callback that builds a PositionValidator from the container;
            // GetValidator<IPosition> resolves it.
            m_container.AddService<IValidator<IPosition>>((fContainer, type) => new PositionValidator(fContainer));

            CreateBackground();

            // Create the binding for has error. A new binding transfers nothing, so the result of
            // the model open now is handed on at once.
            m_bindings.AddOneWay(() => Result.Errors,
                                 () => HasError,
                                 errors => errors.Where(failure => failure.CustomState != null && typeof(IValidationState).IsAssignableFrom(failure.CustomState.GetType()))
                                                 .Any(failure => ((IValidationState)failure.CustomState).State == EValidationStatus.Error)).ForceTargetUpdate();

            // Forwards Result to the view model, pushed at once so the view starts with the
            // current result.
            m_bindings.AddOneWay(() => Result, () => ValidationViewModel.Result).ForceTargetUpdate();
        }

        /// <summary>
        /// Adds the validation pane, whose view shows the ValidationViewModel. Kept apart, so that
        /// without a docking service (the tests under Mono) no WPF type is loaded.
        /// </summary>
        private void AddPane(IDockingService dockingService)
        {
            ValidationView view = new ValidationView();
            view.DataContext = ValidationViewModel;
            DockingPaneViewModel = new DockingPaneViewModel
            {
                Content = view,
                SerializationTag = "InfoValidation",
                Tag = DockContainerTags.Info,
                Header = "Validation",
            };
            dockingService.Manager.Panes.Add(DockingPaneViewModel);
        }

        /// <summary>
        /// Looks the validator up in the service's own container, falling back to the parent
        /// provider.
        /// </summary>
        public IValidator<T> GetValidator<T>()
        {
            return m_container.GetService<IValidator<T>>();
        }

        public void CreateBackground()
        {
            IViewController viewController = m_container.GetService<IViewController>();
            ValidationBackground background = new ValidationBackground(m_container);
            // Keeps background.Model following viewController.Model from here on.
            background.ModelBinding = LambdaBinding.BindOneWay(() => viewController.Model, () => background.Model);

            // Made before Model is set below, so a result produced when the model is assigned
            // already reaches Result.
            m_bindings.AddOneWay(() => background.Result, () => Result);
            m_container.AddService<IValidationBackground>(background);
            // The binding above transfers nothing on creation, so the current model is set
            // directly. The cast requires it to be an IPosition, or an InvalidCastException is
            // thrown.
            background.Model = (IPosition)viewController.Model;
        }
    }
}
