namespace RalroTia.Validation
{
    using RalroTia.Contracts;
    using RalroTia.Services;
    using System;
    using System.Collections.Generic;
    using FentaVan.Extensions;
    using System.ComponentModel;
    using FluentValidation;
    using FluentValidation.Results;
    using FluentValidation.Internal;
    using FluentValidation.Validators;
    using Hardcodet.Util.Dependencies;
    using System.Linq.Expressions;

    /// <summary>
    /// Validates the position model whenever it changes.
    /// </summary>
    internal sealed class ValidationBackground : AbstractNotifyPropertyChanged, IValidationBackground
    {
        /// <summary>
        /// The propertychanging arguments
        /// </summary>
        private static readonly PropertyChangedEventArgs m_resultArgs = EventExtensions.CreatePropertyChangedArgs<ValidationBackground>(o => o.Result);

        /// <summary>
        /// The propertychanging arguments
        /// </summary>
        private static readonly PropertyChangedEventArgs m_modelArgs = EventExtensions.CreatePropertyChangedArgs<ValidationBackground>(o => o.Model);

        private readonly IServiceProvider m_serviceProvider;
        private readonly List<INotifyPropertyChanged> m_triggerList;
        private ValidationResult m_result;
        private IPosition m_model;
        private bool m_triggersEnabled = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationBackground"/> class.
        /// </summary>
        /// <param name="serviceProvider">Component that provides implementations of the services.</param>
        public ValidationBackground(IServiceProvider serviceProvider)
        {
            this.m_triggerList = new List<INotifyPropertyChanged>();
            this.m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));
            this.buildTriggers();
        }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public ValidationResult Result
        {
            get
            {
                return this.m_result;
            }

            set
            {
                if (!object.ReferenceEquals(this.m_result, value))
                {
                    this.m_result = value;
                    this.firePropertyChangedEvent(m_resultArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public IPosition Model
        {
            get
            {
                return this.m_model;
            }

            set
            {
                if (!ReferenceEquals(this.m_model, value))
                {
                    this.m_model = value;
                    // Validation runs before Model is announced, so listeners of Model already see
                    // the matching Result.
                    Validate();

                    // Triggers are muted while Model is announced, because the trigger bound to
                    // Model would otherwise validate the same model a second time.
                    bool enableTiggers = this.m_triggersEnabled;
                    this.m_triggersEnabled = false;
                    this.firePropertyChangedEvent(m_modelArgs);
                    // The previous flag value is restored instead of true, so a nested assignment
                    // does not re-enable triggers too early.
                    this.m_triggersEnabled = enableTiggers;
                }
            }
        }

        /// <summary>
        /// Gets or sets the model binding.
        /// </summary>
        /// <value>
        /// The model binding.
        /// </value>
        internal LambdaBinding ModelBinding
        {
            get;
            set;
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public void Validate()
        {
            // A fresh validator is fetched for each run, so swapping the validator service takes
            // effect on the next change.
            Result = this.m_serviceProvider.GetService<ValidationService>().GetValidator<IPosition>().Validate(this.Model);
        }

        private void buildTriggers()
        {
            this.m_triggerList.Clear();
            // The single trigger watches Model and every property change inside it, so any edit to
            // the position re-runs validation.
            this.m_triggerList.Add(
                new BackgroundTrigger<IPosition>(() => this.Model));
            this.bindTriggers();
        }

        private void bindTriggers()
        {
            this.m_triggerList.ForEach(
                (trigger) =>
                    {
                        trigger.AddHandler(this.OnTriggerChanged);
                    });
        }

        /// <summary>
        /// Handles the PropertyChanged event of the triggers.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnTriggerChanged(object sender, PropertyChangedEventArgs args)
        {
            // Trigger events are ignored while Model itself is being replaced.
            if (this.m_triggersEnabled)
            {
                this.Validate();
            }
        }
    }
}
