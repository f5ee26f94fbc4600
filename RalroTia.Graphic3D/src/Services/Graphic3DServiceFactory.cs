/*
 * Creates a new Graphic3DService on every call to CreateService.
 */
using SellaVia.Common;

namespace RalroTia.Services
{
    public class Graphic3DServiceFactory : IServiceFactory
    {
        public IService CreateService()
        {
            return new Graphic3DService();
        }
    }
}
