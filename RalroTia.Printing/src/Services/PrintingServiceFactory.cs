/*
 * Makes a new PrintingService each time the container asks this factory for a service.
 */
using SellaVia.Common;

namespace RalroTia.Services
{
    public class PrintingServiceFactory : IServiceFactory
    {
        public IService CreateService()
        {
            return new PrintingService();
        }
    }
}
