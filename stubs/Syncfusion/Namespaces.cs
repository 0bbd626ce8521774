// Stand-in for the Syncfusion WPF packages (not served by any registry): source files import these
// namespaces and use nothing from them, so each only has to exist.
namespace Syncfusion.Licensing
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Syncfusion.Pdf.Graphics
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Syncfusion.UI.Xaml.Charts
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Syncfusion.UI.Xaml.Diagram
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Syncfusion.UI.Xaml.Grid
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Syncfusion.Windows.Controls
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Syncfusion.Windows.Shared
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Syncfusion.Windows.Tools.Controls
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Syncfusion.XlsIO.Parser.Biff_Records.Charts
{
    internal static class NamespacePlaceholder
    {
    }
}
