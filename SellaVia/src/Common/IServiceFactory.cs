namespace SellaVia.Common
{
    /// <summary>
    /// Creates the service instance that the service container registers.
    /// </summary>
    public interface IServiceFactory
    {
        /// <summary>
        /// Creates a new service instance.
        /// </summary>
        IService CreateService();
    }
}
