using RalroTia.Services;
using SellaVia.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;

namespace RalroTia
{
    /// <summary>
    /// Builds the program's service container: creates each service through its factory,
    /// registers it under its own type and under every interface its users ask for, then lets
    /// each service that waits for the others finish loading, in the order of the factories.
    /// </summary>
    public static class ServiceComposition
    {
        /// <summary>
        /// The factories of the services, in the order in which they finish loading: a service
        /// comes after those it reads while it finishes.
        /// </summary>
        private static IEnumerable<IServiceFactory> CoreFactories()
        {
            yield return new ViewControllerFactory();
            yield return new DataElementServiceFactory();
            yield return new DesignCodeServiceFactory();
            yield return new PerimeterServiceFactory();
            yield return new ArrangementServiceFactory();
            yield return new GeometryServiceFactory();
            yield return new XmlCompareServiceFactory();
            yield return new CalculationServiceFactory();
            yield return new ValueProviderServiceFactory();
            yield return new LoadIncreaseServiceFactory();
            yield return new ValidationServiceFactory();
            yield return new TestWriterServiceFactory();
            yield return new PlugInServiceFactory();
        }

        /// <summary>
        /// The views of the program add their own factories, which finish loading last.
        /// </summary>
        public static ServiceContainer Create(params IServiceFactory[] viewFactories)
        {
            // New projects copy their template into this folder.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RalroTia"));

            var container = new ServiceContainer();
            List<IService> services = CoreFactories().Concat(viewFactories).Select(factory => factory.CreateService()).ToList();
            foreach (IService service in services)
            {
                Register(container, service);
                if (service is Services.IViewController)
                {
                    // The view controller as the framework's views see it.
                    container.AddService(typeof(SellaVia.Common.IViewController), new Services.Interop.ViewController(container));
                }
            }
            foreach (IDelayLoadService service in services.OfType<IDelayLoadService>())
            {
                service.OnContainerLoadFinished(container);
            }
            return container;
        }

        /// <summary>
        /// The framework's shared interfaces (IService, IView, ...) and those of .NET name no one
        /// service, so they are left out.
        /// </summary>
        private static void Register(ServiceContainer container, IService service)
        {
            Type type = service.GetType();
            container.AddService(type, service);
            foreach (Type contract in type.GetInterfaces())
            {
                if (contract != typeof(IDelayLoadService) && contract.Namespace != typeof(IService).Namespace && !contract.Namespace.StartsWith("System"))
                {
                    container.AddService(contract, service);
                }
            }
        }
    }
}
