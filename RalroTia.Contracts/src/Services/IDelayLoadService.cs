using System;

namespace RalroTia.Services
{
    /// <summary>
    /// Defines the <see cref="IDelayLoadService"/>.
    /// </summary>
    public interface IDelayLoadService
    {
        /// <summary>
        /// Called with the service container once its loading has finished, so implementations can
        /// resolve other services only then.
        /// </summary>
        void OnContainerLoadFinished(IServiceProvider container);
    }
}
