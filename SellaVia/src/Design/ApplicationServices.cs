using System;

namespace SellaVia.Design
{
    /// <summary>
    /// The host's services for plug-ins, read from the host's service container.
    /// </summary>
    public class ApplicationServices : IApplicationServices
    {
        private readonly IServiceProvider m_services;

        public ApplicationServices(IServiceProvider services)
        {
            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }

            m_services = services;
        }

        public object GetService(Type serviceType)
        {
            return m_services.GetService(serviceType);
        }
    }
}
