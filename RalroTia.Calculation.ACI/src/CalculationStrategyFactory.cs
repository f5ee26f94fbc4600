/*
 * Creates the ACI calculation strategy for a caller.
 */
using System;

namespace RalroTia.Calculation.ACI
{
    public static class CalculationStrategyFactory
    {
        static CalculationStrategyFactory()
        {
        }

        /// <summary>
        /// designCodeID is not read, so every code value returns a new CalculationStrategy_ACI
        /// bound to the container.
        /// </summary>
        public static Contracts.ICalculationStrategy CreateNewCalculationStrategy(Contracts.EDesignCode designCodeID, IServiceProvider container)
        {
            return new CalculationStrategy_ACI(container);
        }
    }
}
