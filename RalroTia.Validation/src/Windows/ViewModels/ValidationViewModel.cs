/*
 * Turns a FluentValidation result into a list of message view models for the view. Assigning a new
 * Result reference fires its change event. The handler registered in the constructor answers by
 * building a fresh Messages collection, so the view sees one Messages change per result and never
 * edits in place. Each failure's CustomState is cast to IValidationState to choose the message's
 * icon.
 */
namespace RalroTia.Windows.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using FentaVan.Bindings.Storage;
    using FentaVan.Extensions;
    using FentaVan.Windows.ViewModels;
    using FluentValidation.Results;
    using RalroTia.Validation;

    /// <summary>
    /// Provides methods and properties to interact with the view.
    /// </summary>
    internal class ValidationViewModel : AbstractControlViewModel
    {
        /// <summary>
        /// The result propertychanged event arguments.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_resultArgs = EventExtensions.CreatePropertyChangedArgs<ValidationViewModel>(o => o.Result);

        /// <summary>
        /// The messages propertychanged event arguments.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_messagesArgs = EventExtensions.CreatePropertyChangedArgs<ValidationViewModel>(o => o.Messages);

        private readonly BindingCollection m_bindings;
        private ValidationResult m_result;
        private ObservableCollection<ValidationMessageViewModel> m_messages;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationViewModel"/> class.
        /// </summary>
        public ValidationViewModel()
        {
            // This handler is filtered to the Result property name and runs inside the Result
            // setter when it fires its event.
            this.AddHandler(
                (s, e) =>
                {
                    // A cleared (null) Result gives an empty list.
                    this.Messages = this.Result == null ? new ObservableCollection<ValidationMessageViewModel>() : this.Convert(this.Result);
                },
                m_resultArgs.PropertyName);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the validation result.
        /// </summary>
        public ValidationResult Result
        {
            get
            {
                return this.m_result;
            }

            set
            {
                // The comparison is by reference: assigning the same result object again does not
                // rebuild Messages, even if its Errors changed.
                if (!ReferenceEquals(this.m_result, value))
                {
                    this.m_result = value;
                    this.firePropertyChangedEvent(m_resultArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets the validation messages.
        /// </summary>
        public ObservableCollection<ValidationMessageViewModel> Messages
        {
            get
            {
                return this.m_messages;
            }

            set
            {
                if (!ReferenceEquals(this.m_messages, value))
                {
                    this.m_messages = value;
                    this.firePropertyChangedEvent(m_messagesArgs);
                }
            }
        }
        #endregion

        /// <summary>
        /// One message is built for each failure, in the order of result.Errors; no errors gives an
        /// empty collection.
        /// </summary>
        private ObservableCollection<ValidationMessageViewModel> Convert(ValidationResult result)
        {
            ObservableCollection<ValidationMessageViewModel> messages = new ObservableCollection<ValidationMessageViewModel>();
            foreach (ValidationFailure failure in result.Errors)
            {
                messages.Add(this.createMessageViewModel(failure));
            }

            return messages;
        }

        private ValidationMessageViewModel createMessageViewModel(ValidationFailure failure)
        {
            // A null CustomState gives a message with a null image source. A CustomState of
            // another type throws InvalidCastException, and a status other than Error, Warning or
            // Hint throws ArgumentException in the message view model.
            return new ValidationMessageViewModel((IValidationState)failure.CustomState, failure.ErrorMessage);
        }
    }
}
