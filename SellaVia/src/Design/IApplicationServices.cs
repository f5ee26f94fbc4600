using System;

namespace SellaVia.Design
{
    /// <summary>
    /// Services the host application offers to plug-ins (see SellaVia.Common.IPlugIn.Activate):
    /// a plug-in asks it for the host's services, as the generated tests ask it for the view
    /// controller. The host obtains its implementation from the service provider.
    /// </summary>
    public interface IApplicationServices : IServiceProvider
    {
    }
}
