/*
 * Creates the AUS calculation strategy for the container; the design code argument is not read.
 */
using FentaVan;
using System;

namespace RalroTia.Calculation.AUS
{
    public static class CalculationStrategyFactory
    {
        public static Contracts.ICalculationStrategy CreateNewCalculationStrategy(Contracts.EDesignCode designCodeID, IServiceProvider container)
        {
            return new CalculationStrategy_AUS(container);
        }
    }
}
