using System;
using System.ComponentModel.Design;

namespace FentaVan.Extensions
{
    /// <summary>
    /// Typed access to <see cref="IServiceProvider"/> and <see cref="IServiceContainer"/>; services
    /// are registered and looked up under the type given as the type argument.
    /// </summary>
    public static class ServiceContainerExtensions
    {
        /// <summary>
        /// Returns the service registered for <typeparamref name="T"/>, or null (the default of
        /// <typeparamref name="T"/>) when none is registered.
        /// </summary>
        public static T GetService<T>(this IServiceProvider provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            var service = provider.GetService(typeof(T));
            if (service == null)
            {
                return default(T);
            }

            return (T)service;
        }

        /// <summary>
        /// Returns the service registered for <typeparamref name="T"/>. When
        /// <paramref name="required"/> is true and no service is registered, an
        /// <see cref="InvalidOperationException"/> is thrown instead of returning null.
        /// </summary>
        public static T GetService<T>(this IServiceProvider provider, bool required)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            var service = provider.GetService(typeof(T));
            if (service == null)
            {
                if (required)
                {
                    throw new InvalidOperationException(string.Format("The required service '{0}' is not registered.", typeof(T).FullName));
                }

                return default(T);
            }

            return (T)service;
        }

        /// <summary>
        /// Registers the instance as the service for <typeparamref name="T"/>.
        /// </summary>
        public static void AddService<T>(this IServiceContainer container, T service)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (service == null)
            {
                throw new ArgumentNullException("service");
            }

            container.AddService(typeof(T), service);
        }

        /// <summary>
        /// Registers a callback that creates the service for <typeparamref name="T"/> on first
        /// request; the container keeps the created instance.
        /// </summary>
        public static void AddService<T>(this IServiceContainer container, ServiceCreatorCallback callback)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            container.AddService(typeof(T), callback);
        }
    }
}
