// FentaVanApp.Helpers: the parts list's pages (RalroTia.PartsList) import it without using a type from it, so it
// holds one type, which makes the namespace exist and the using directives compile.
namespace FentaVanApp.Helpers
{
    internal static class NamespaceMarker
    {
    }
}
