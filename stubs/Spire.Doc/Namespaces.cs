// Stand-in for Spire.Doc (not served by any registry): source files import these namespaces
// and use nothing from them, so each only has to exist.
namespace Spire.Doc.Fields.Shapes
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Spire.Doc.Fields.Shape
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Spire.Doc.Textboxes
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Spire.Additions.WPF
{
    internal static class NamespacePlaceholder
    {
    }
}
