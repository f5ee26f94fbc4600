// Namespaces of the framework that the application only imports with "using". A namespace is
// visible to other assemblies only if it contains a type, so each one holds a small internal
// marker type.

namespace SellaVia.Common.Resource
{
    internal static class NamespaceMarker
    {
    }
}

namespace SellaVia.Common.Log
{
    internal static class NamespaceMarker
    {
    }
}

namespace SellaVia.Data.Elements
{
    internal static class NamespaceMarker
    {
    }
}

namespace SellaVia.Design.ViewModels
{
    internal static class NamespaceMarker
    {
    }
}

namespace SellaVia.Templates
{
    internal static class NamespaceMarker
    {
    }
}

namespace SellaVia.Drawing
{
    internal static class NamespaceMarker
    {
    }
}

namespace SellaVia.ViewModels
{
    internal static class NamespaceMarker
    {
    }
}

namespace SellaVia.CoordinateSystem
{
    internal static class NamespaceMarker
    {
    }
}

namespace SellaVia.Structure
{
    internal static class NamespaceMarker
    {
    }
}

namespace SellaVia.Formula
{
    internal static class NamespaceMarker
    {
    }
}

namespace SellaVia.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace SellaVia.Printing
{
    internal static class NamespaceMarker
    {
    }
}
