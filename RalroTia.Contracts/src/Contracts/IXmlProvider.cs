/*
 * Anything that can render itself as an XML string through GetXml.
 */
namespace RalroTia.Contracts
{
    public interface IXmlProvider
    {
        string GetXml();
    }
}
