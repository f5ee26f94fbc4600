/*
 * Creates a new GeometryService each time a service is requested.
 */
using SellaVia.Common;

namespace RalroTia.Services
{
    public class GeometryServiceFactory : IServiceFactory
    {
        public IService CreateService()
        {
            return new GeometryService();
        }
    }
}
