namespace SellaVia.Common
{
    /// <summary>
    /// Base contract of every service held by the service container.
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// Unique name of the service; implementations return their full type name.
        /// </summary>
        string Name { get; }
    }
}
