/*
 * Runs calculations on a position model and keeps their results in step with edits. After
 * OnContainerLoadFinished stores the service provider, attaches to the view controller and looks
 * up validation, Start takes the controller's model, clears old results and, unless validation
 * reports an error, builds a strategy from the design code and runs it, raising CalculationStarted
 * then Calculated. A flag records whether results exist, so Clear and model changes discard them
 * once and raise Cleared.
 */
using System;
using System.ComponentModel;
using FentaVan.Extensions;
using SellaVia.Common;
using RalroTia.Calculation;
using RalroTia.Contracts;

namespace RalroTia.Services
{
    internal class CalculationService : ICalculationService, IService, IDelayLoadService, IView
    {
        private IServiceProvider m_serviceProvider;
        /// <summary>
        /// True after a calculation or Refresh until the next Clear, so repeated Clear or
        /// ModelPropertyChanged calls do nothing and raise Cleared only once.
        /// </summary>
        private bool isNotCleared;
        private IValidationService m_validationService;

        public event EventHandler Cleared;
        public event EventHandler CalculationStarted;
        public event EventHandler Calculated;

        public bool Enabled { get; set; } = true;

        public CalculationService()
        { }

        public string Name { get { return GetType().FullName; } }

        public ICalculationStrategy CalculationStrategy { get; private set; }

        /// <summary>
        /// Null before the first Start, or when the factory returned no strategy.
        /// </summary>
        public IResults Results { get { return CalculationStrategy?.Results; } }

        public void Clear()
        {
            // Only execute clear method if the Cleaned flag is false (Not cleared)
            if (isNotCleared)
            {
                // We are going to find the current model giving a type
                var model = m_serviceProvider.GetService<IViewController>()?.Model as IPosition;
                if (model != null)
                    model.Results.Arrangement = null;

                // Clear the results of the current calculation strategy
                CalculationStrategy?.Clear();

                fireCleared();
            }
        }


        /// <summary>
        /// Must run before Start, which reads m_serviceProvider and would otherwise use a null
        /// provider.
        /// </summary>
        public void OnContainerLoadFinished(IServiceProvider container)
        {
            // If container is invalid, return.
            m_serviceProvider = container.ThrowIfNull(nameof(container));

            // Attach the UI changes to this class
            m_serviceProvider.GetService<IViewController>()?.Attach(this);
            m_validationService = m_serviceProvider.GetService<IValidationService>();
        }

        public void Start()
        {
            var model = m_serviceProvider.GetService<IViewController>()?.Model as IPosition;
            if (model != null)
            {
                Start(model);
            }
        }

        public void Start(IPosition position)
        {
            Clear();

            // Clear resets only the view controller's model, and skips even that when nothing was
            // calculated, so a position passed in directly is reset here too.
            if (position.Results.Arrangement != null)
            {
                position.Results.Arrangement = null;
            }

            // With a validation error the run stops after clearing: no start or calculated events
            // are raised and the flag stays false.
            if (m_validationService != null && m_validationService.HasError)
            {
                return;
            }

            fireCalculationStarted();

            // A new strategy is made on every run, chosen by the position's design code.
            CalculationStrategy = CalculationStrategyFactory.CreateNewCalculationStrategy(position.DesignCode, m_serviceProvider);
            CalculationStrategy?.Start(position);
            
            isNotCleared = true;

            fireCalculated();
        }

        protected void fireCleared()
        {
            isNotCleared = false;
            Cleared?.Invoke(this, EventArgs.Empty);
        }

        protected void fireCalculationStarted()
        {
            CalculationStarted?.Invoke(this, EventArgs.Empty);
        }

        protected void fireCalculated()
        {
            isNotCleared = true;
            Calculated?.Invoke(this, EventArgs.Empty);
        }

        public void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // clear the calculation resutls.
            if (isNotCleared)
            {
                Clear();
            }
        }

        /// <summary>
        /// Re-raises Calculated without recalculating, and marks results as present so the next
        /// model change clears them.
        /// </summary>
        public void Refresh()
        {
            fireCalculated();
        }
    }
}
