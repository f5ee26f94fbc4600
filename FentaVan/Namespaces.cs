// Namespaces of FentaVan that the tree imports without using a type from them: each holds one
// type, so that the namespace exists in the assembly and the using directives compile.
namespace FentaVan { internal static class NamespaceMarker { } }
namespace FentaVan.Converter { internal static class NamespaceMarker { } }
namespace FentaVan.Formula.Core.Output { internal static class NamespaceMarker { } }
namespace FentaVan.FormulaExtensions { internal static class NamespaceMarker { } }
namespace FentaVan.Printing { internal static class NamespaceMarker { } }
namespace FentaVan.Project { internal static class NamespaceMarker { } }
namespace FentaVan.Utilities { internal static class NamespaceMarker { } }
namespace FentaVan.Extentions.System { internal static class NamespaceMarker { } }
namespace FentaVan.Windows.ViewModels.ElementViewModels { internal static class NamespaceMarker { } }
