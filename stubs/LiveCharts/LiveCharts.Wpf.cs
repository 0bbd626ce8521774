// Stand-in for the LiveCharts.Wpf package (not served by any registry): a CartesianChart control
// with its axes and series as plain settings. The control only paints its background, so the
// chart images the program renders from it come out blank.
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    public class CartesianChart : Control
    {
        public bool DisableAnimations { get; set; }

        public SeriesCollection Series { get; set; }

        public LegendLocation LegendLocation { get; set; }

        public List<Axis> AxisX { get; } = new List<Axis>();

        public List<Axis> AxisY { get; } = new List<Axis>();

        public void Update(bool restartView, bool force) => InvalidateVisual();

        protected override void OnRender(DrawingContext drawingContext) =>
            drawingContext.DrawRectangle(Background, null, new Rect(RenderSize));
    }

    public class Axis
    {
        public string Title { get; set; }

        public IList<string> Labels { get; set; }

        public double LabelsRotation { get; set; }

        public AxisPosition Position { get; set; }

        public Brush Foreground { get; set; }

        public double FontSize { get; set; }

        public double MinValue { get; set; } = double.NaN;

        public double MaxValue { get; set; } = double.NaN;

        public Separator Separator { get; set; }

        public SectionsCollection Sections { get; set; }
    }

    public class Separator
    {
        public double Step { get; set; }

        public double StrokeThickness { get; set; }
    }

    public class AxisSection
    {
        public double Value { get; set; }

        public Brush Fill { get; set; }

        public Brush Stroke { get; set; }

        public double StrokeThickness { get; set; }
    }

    public class SectionsCollection : List<AxisSection>
    {
    }

    public abstract class Series
    {
        public string Title { get; set; }

        public IList Values { get; set; }

        public Brush Fill { get; set; }

        public Brush Stroke { get; set; }

        public double StrokeThickness { get; set; }

        public int ScalesYAt { get; set; }

        public Geometry PointGeometry { get; set; }
    }

    public class ColumnSeries : Series
    {
    }

    public class LineSeries : Series
    {
        public double LineSmoothness { get; set; }
    }
}

// Imported by source files that use nothing from it: it only has to exist.
namespace LiveCharts.Wpf.Charts.Base
{
    internal static class NamespacePlaceholder
    {
    }
}
