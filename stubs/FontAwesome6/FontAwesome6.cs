// Stand-in for the FontAwesome6 package (not served by any registry): source files import the
// namespace and use nothing from it, so it only has to exist.
namespace FontAwesome6
{
    internal static class NamespacePlaceholder
    {
    }
}
