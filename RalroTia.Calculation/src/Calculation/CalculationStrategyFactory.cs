/*
 * Turns a design code into a calculation strategy by handing off to the factory of the same name
 * in that code's own namespace, passing the code and the service provider through unchanged.
 */
using System;
using FentaVan.Extensions;
using RalroTia.Contracts;

namespace RalroTia.Calculation
{
    internal static class CalculationStrategyFactory
    {
        static CalculationStrategyFactory()
        {
        }

        public static ICalculationStrategy CreateNewCalculationStrategy(EDesignCode designCodeID, IServiceProvider container)
        {
            switch (designCodeID)
            {
                case EDesignCode.EC2UK:
                    return RalroTia.Calculation.EC2.CalculationStrategyFactory.CreateNewCalculationStrategy(EDesignCode.EC2UK, container);
                case EDesignCode.AS3600:
                    return RalroTia.Calculation.AUS.CalculationStrategyFactory.CreateNewCalculationStrategy(EDesignCode.AS3600, container);
                case EDesignCode.ACI318:
                    return RalroTia.Calculation.ACI.CalculationStrategyFactory.CreateNewCalculationStrategy(EDesignCode.ACI318, container);
                default:
                    // Any enum value without a case here throws, so a newly added design code
                    // needs its own case before callers can use it.
                    throw new NotImplementedException($"DesignCode \"{designCodeID}\" was not found!");
            }
        }
    }
}
