// Stand-in for the ImageResizer package (not served by any registry): a source file imports the
// namespace ImageResizer.Plugins.Basic and uses nothing from it, so it only has to exist.
namespace ImageResizer.Plugins.Basic
{
    internal static class NamespacePlaceholder
    {
    }
}
