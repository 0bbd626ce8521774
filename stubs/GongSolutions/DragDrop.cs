// Stand-in for the GongSolutions.Wpf.DragDrop package (not served by any registry): the drop-target
// interfaces a view model implements. Nothing here hooks into WPF drag and drop, so those
// handlers are never called.
using System;
using System.Collections;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        void DragEnter(IDropInfo dropInfo);

        void DragOver(IDropInfo dropInfo);

        void DragLeave(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }

    public interface IDropInfo
    {
        object Data { get; }

        IEnumerable TargetCollection { get; }

        UIElement VisualTarget { get; }

        Type DropTargetAdorner { get; set; }

        DragDropEffects Effects { get; set; }
    }

    public static class DropTargetAdorners
    {
        public static Type Highlight { get; } = typeof(HighlightAdorner);

        private sealed class HighlightAdorner
        {
        }
    }
}

// Imported by source files that use nothing from them: they only have to exist.
namespace GongSolutions.Wpf.DragDrop.Utilities
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace GongSolutions.Wpf.DragDrop.Effects
{
    internal static class NamespacePlaceholder
    {
    }
}
