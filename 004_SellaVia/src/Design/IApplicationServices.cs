namespace SellaVia.Design
{
    /// <summary>
    /// Services the host application offers to plug-ins (see SellaVia.Common.IPlugIn.Activate).
    /// The host obtains its implementation from the service provider.
    /// </summary>
    public interface IApplicationServices
    {
    }
}
