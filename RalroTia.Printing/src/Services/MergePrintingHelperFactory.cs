/*
 * Makes a new MergePrintingHelper each time the container asks this factory for a service.
 */
using SellaVia.Common;

namespace RalroTia.Services
{
    public class MergePrintingHelperFactory : IServiceFactory
    {
        public IService CreateService()
        {
            return new MergePrintingHelper();
        }
    }
}
