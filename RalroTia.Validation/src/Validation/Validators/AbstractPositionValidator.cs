namespace RalroTia.Validation.Validators
{
    using FentaVan.Extensions;
    using FentaVan.Formula;
    using RalroTia.Contracts;
    using RalroTia.Services;
    using System;
    using System.Linq.Expressions;
    using FluentValidation;

    /// <summary>
    /// Validator for positions.
    /// </summary>
    /// <seealso cref="FluentValidation.AbstractValidator&lt;RalroTia.Contracts.IPosition&gt;" />
    internal abstract class AbstractPositionValidator : AbstractValidator<IPosition>
    {
        /// <summary>
        /// The service provider
        /// </summary>
        protected readonly IServiceProvider m_serviceProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractPositionValidator"/> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        public AbstractPositionValidator(IServiceProvider provider)
            : base()
        {
            this.m_serviceProvider = provider.ThrowIfNull(nameof(provider));
        }

        /// <summary>
        /// Rules for given expression.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expression">The expression.</param>
        /// <param name="must">Defines the functino to proof.</param>
        /// <param name="formatErrorMessage">The format error message.</param>
        /// <param name="state">The state.</param>
        protected void RuleFor<T>(Expression<Func<IPosition, T>> expression, Func<T, bool> must, string formatErrorMessage, EValidationStatus state = EValidationStatus.Error)
        {
            // The selector is retyped to return object so it can be passed to the operand
            // provider; this relies on the body's type, and a value-type body may not convert
            // cleanly.
            Expression<Func<IPosition, object>> operandExpression = Expression.Lambda<Func<IPosition, object>>(expression.Body, expression.Parameters);
            this.RuleFor(expression)
                .Must(must)
                .WithMessage(this.GetFormatOperandMessage(formatErrorMessage, operandExpression))
                .WithState(state);
        }

        /// <summary>
        /// Gets the formated operand message.
        /// </summary>
        /// <param name="formatMessage">The format message.</param>
        /// <param name="operandSelector">The operand selector.</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        protected Func<IPosition, string> GetFormatOperandMessage(string formatMessage, Expression<Func<IPosition, object>> operandSelector = null)
        {
            // The message is formatted when a rule fails, so the operand name reflects the
            // position being validated.
            return (p) =>
            {
                var opStr = this.GetFormatOperand(p, operandSelector);
                return string.Format(formatMessage, opStr);
            };
        }

        /// <summary>
        /// Gets the format operand.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="operandSelector">The operand selector.</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        protected string GetFormatOperand(IPosition state, Expression<Func<IPosition, object>> operandSelector = null)
        {
            var provider = this.m_serviceProvider.GetService<IValueProviderService>().OperandProvider;
            string opStr = string.Empty;
            // Without a selector or an operand provider the placeholder is filled with an empty
            // string.
            if (operandSelector != null && provider != null)
            {
                IOperand operand = provider.GetOperand(operandSelector, state);
                if (operand != null)
                {
                    // Only variable-name operands are supported; they appear as the name followed
                    // by the index, in brackets, e.g. "(fc1)".
                    if (typeof(VarnameOperand).IsAssignableFrom(operand.GetType()))
                    {
                        var vOperand = (VarnameOperand)operand;
                        opStr = $"({vOperand.Name}{vOperand.Index})";
                    }
                    else
                    {
                        {
                            // Any other operand type stops message formatting with an exception
                            // rather than showing a wrong label.
                            throw new NotSupportedException(string.Format("Type of IOperand ({0}) is not supported.", operand.GetType()));
                        }
                    }
                }
            }

            return opStr;
        }
    }
}
