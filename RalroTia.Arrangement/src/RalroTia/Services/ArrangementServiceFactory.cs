/*
 * Creates a new ArrangementService on every CreateService call.
 */
using SellaVia.Common;

namespace RalroTia.Services
{
    public class ArrangementServiceFactory : IServiceFactory
    {
        public IService CreateService()
        {
            return new ArrangementService();
        }
    }
}
