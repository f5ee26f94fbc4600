/*
 * Hands out a new CalculationService on every CreateService call, through IServiceFactory.
 */
using SellaVia.Common;

namespace RalroTia.Services
{
    public class CalculationServiceFactory : IServiceFactory
    {
        public IService CreateService()
        {
            return new CalculationService();
        }
    }
}
