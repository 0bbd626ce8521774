// Stand-in for the LiveCharts package (not served by any registry): the value, series and enum
// types that the chart generator fills in. They only hold what is set; nothing is plotted.
using System.Collections.Generic;
using LiveCharts.Wpf;

namespace LiveCharts
{
    public class ChartValues<T> : List<T>
    {
    }

    public class SeriesCollection : List<Series>
    {
    }

    public enum AxisPosition
    {
        LeftBottom,
        RightTop
    }

    public enum LegendLocation
    {
        None,
        Bottom
    }
}

// Imported by source files that use nothing from them: they only have to exist.
namespace LiveCharts.Defaults
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace LiveCharts.Configurations
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace LiveCharts.Helpers
{
    internal static class NamespacePlaceholder
    {
    }
}
