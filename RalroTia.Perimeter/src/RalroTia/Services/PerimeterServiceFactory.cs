/*
 * Hands out a new PerimeterService each time the container asks this factory for the service.
 */
using SellaVia.Common;

namespace RalroTia.Services
{
    /// <summary>
    /// <c>IPerimeterService</c>服务工厂。
    /// </summary>
    public class PerimeterServiceFactory : IServiceFactory
    {
        /// <inheritdoc/>
        public IService CreateService()
        {
            return new PerimeterService();
        }
    }
}
