// Namespaces of FentaVan's WPF side that the tree imports without using a type from them: each
// holds one type, so that the namespace exists in the assembly and the using directives compile.
namespace FentaVan.Contracts { internal static class NamespaceMarker { } }
namespace FentaVan.Documents { internal static class NamespaceMarker { } }
namespace FentaVan.WPF.Bindings { internal static class NamespaceMarker { } }
namespace FentaVan.Windows { internal static class NamespaceMarker { } }
namespace FentaVan.Windows.Bindings { internal static class NamespaceMarker { } }
namespace FentaVan.Bindings.Mapping { internal static class NamespaceMarker { } }
