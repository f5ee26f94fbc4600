namespace RalroTia.Services
{
   using SellaVia.Common;

    /// <summary>
    ///     簡易 IPlugInService 產生器，負責建立 PlugInService 的實作 (PlugInServiceFactory.cs)
    /// </summary>
    public class PlugInServiceFactory : IServiceFactory
    {
        public IService CreateService()
        {
            // Each call builds a new service, so the configuration section is read again per call.
            return new PlugInService();
        }
    }
}
