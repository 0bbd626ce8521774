// Stand-in for the ThinkGeo.Core and ThinkGeo.UI.Wpf packages (not served by any registry):
// ImageFormat is only named in a using alias; the ThinkGeo.UI.Wpf namespaces are imported and
// nothing from them is used, so they only have to exist.
namespace ThinkGeo.Core
{
    public enum ImageFormat
    {
    }
}

namespace ThinkGeo.UI.Wpf
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace ThinkGeo.UI.Wpf.MarkerEditor
{
    internal static class NamespacePlaceholder
    {
    }
}
