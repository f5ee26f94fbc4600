/*
 * Creates a new ValidationService on every CreateService call.
 */
#region Using Directive

using SellaVia.Common;

#endregion

namespace RalroTia.Services
{
    public class ValidationServiceFactory : IServiceFactory
    {
        public IService CreateService()
        {
            return new ValidationService();
        }
    }
}
