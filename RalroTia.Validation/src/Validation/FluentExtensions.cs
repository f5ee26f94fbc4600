namespace RalroTia.Validation
{
    using System;
    using System.Linq.Expressions;
    using RalroTia.Contracts;
    using FentaVan.Extensions;
    using FluentValidation;
    using FluentValidation.Results;
    using FluentValidation.Validators;

    /// <summary>
    /// Provides additional methods for fluent validation.
    /// </summary>
    internal static class FluentExtensions
    {
        /// <summary>
        /// Sets the validation state.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="option">The option.</param>
        /// <param name="status">The status.</param>
        /// <param name="errorId">The error identifier.</param>
        /// <returns></returns>
        public static IRuleBuilderOptions<T, TProperty> WithState<T, TProperty>(this IRuleBuilderOptions<T, TProperty> option, EValidationStatus status, int errorId = 0)
        {
            // The state is created per failure so each failure carries its own status and error
            // identifier.
            return option.WithState(p => (object)new ValidationState(status, errorId));
        }

        /// <summary>
        /// Adds the failure.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="msg">The MSG.</param>
        /// <param name="opening">The opening.</param>
        /// <param name="status">The status.</param>
        /// <param name="errorId">The error identifier.</param>
        /// <returns></returns>
        public static ValidationFailure AddFailure<T>(this ValidationContext<T> context, string msg, IOpeningModel opening, EValidationStatus status = EValidationStatus.Error, int errorId = 0)
        {
            string message = string.Empty;
            switch (status)
            {
                case EValidationStatus.Error:
                    // The format arguments are the opening's index, its shape and the detail text,
                    // for example "Failure for the 2. Circle opening: ...".
                    message = "Failure for the {0}. {1} opening: {2}";
                    break;
                case EValidationStatus.Warning:
                // Warnings and hints share the information text; only the icon, taken from the
                // state, tells them apart.
                case EValidationStatus.Hint:
                default:
                    message = "Information about the {0}. {1} opening: {2}";
                    break;
            }

            // An empty property name keeps the failure from being tied to a single model property.
            ValidationFailure failure = new ValidationFailure("", string.Format(message, opening.Index, opening.Shape, msg));
            failure.CustomState = new ValidationState(status, errorId);
            // The null check on context runs after the failure is built, so a null opening throws
            // before the context is checked.
            context.ThrowIfNull(nameof(context)).AddFailure(failure);
            return failure;
        }

        /// <summary>
        /// Adds the failure.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="msg">The MSG.</param>
        /// <param name="status">The status.</param>
        /// <param name="errorId">The error identifier.</param>
        /// <returns></returns>
        public static ValidationFailure AddFailure<T>(this ValidationContext<T> context, string msg, EValidationStatus status, int errorId = 0)
        {
            ValidationFailure failure = new ValidationFailure("", msg);
            failure.CustomState = new ValidationState(status, errorId);
            context.ThrowIfNull(nameof(context)).AddFailure(failure);
            return failure;
        }
    }
}
