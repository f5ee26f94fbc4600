/*
 * Returns a CalculationStrategy_UK built from the given service provider whatever designCodeID is
 * passed.
 */
using System;
using RalroTia.Contracts;
using SellaVia.Measurement;

namespace RalroTia.Calculation.EC2
{
    public static class CalculationStrategyFactory
    {
        #region Ctor
        static CalculationStrategyFactory()
        {
        }
        #endregion

        public static ICalculationStrategy CreateNewCalculationStrategy(EDesignCode designCodeID, IServiceProvider container)
        {
            return new CalculationStrategy_UK(container);
        }
    }
}
