// Stand-in for the GongSolutions.Wpf.DragDrop package (not served by any registry): the drop-target
// interfaces a view model implements, and the attached properties a view sets (IsDragSource,
// IsDropTarget, DropHandler), over WPF's own drag and drop. A drag source hands on the item under
// the mouse, or a List<object> of the selected items when several are selected; a drop target hands
// its DropHandler a drop info (Data, TargetCollection = the target's ItemsSource, VisualTarget = the
// target control), and the Effects that DragOver sets decide whether the drop is allowed.
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:gong-wpf-dragdrop", "GongSolutions.Wpf.DragDrop")]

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
        /// <summary>
        /// Nothing draws this adorner in this stub, so the DropTargetAdorner a handler sets shows
        /// no highlight, unlike GongSolutions, which paints the chosen adorner over the drop
        /// target.
        /// </summary>
        public static Type Highlight { get; } = typeof(HighlightAdorner);

        private sealed class HighlightAdorner
        {
        }
    }

    public static class DragDrop
    {
        private const string DataFormat = "GongSolutions.Wpf.DragDrop";

        private static Point dragStart;
        private static object dragItem;
        private static object clickSuppressItem;

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, IsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, IsDropTargetChanged));

        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);

        public static IDropTarget GetDropHandler(UIElement target) => (IDropTarget)target.GetValue(DropHandlerProperty);

        public static void SetDropHandler(UIElement target, IDropTarget value) => target.SetValue(DropHandlerProperty, value);

        private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.PreviewMouseLeftButtonDown -= DragSourceMouseDown;
            element.PreviewMouseLeftButtonUp -= DragSourceMouseUp;
            element.PreviewMouseMove -= DragSourceMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += DragSourceMouseDown;
                element.PreviewMouseLeftButtonUp += DragSourceMouseUp;
                element.PreviewMouseMove += DragSourceMouseMove;
            }
        }

        private static void IsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.AllowDrop = (bool)e.NewValue;
            element.DragEnter -= DropTargetDragEnter;
            element.DragOver -= DropTargetDragOver;
            element.DragLeave -= DropTargetDragLeave;
            element.Drop -= DropTargetDrop;
            if ((bool)e.NewValue)
            {
                element.DragEnter += DropTargetDragEnter;
                element.DragOver += DropTargetDragOver;
                element.DragLeave += DropTargetDragLeave;
                element.Drop += DropTargetDrop;
            }
        }

        private static void DragSourceMouseDown(object sender, MouseButtonEventArgs e)
        {
            var itemsControl = (ItemsControl)sender;
            var container = ItemsControl.ContainerFromElement(itemsControl, (DependencyObject)e.OriginalSource);
            dragItem = container == null ? null : itemsControl.ItemContainerGenerator.ItemFromContainer(container);
            dragStart = e.GetPosition(itemsControl);
            clickSuppressItem = null;

            // A click on one of several selected items keeps the selection, so that they can be dragged together.
            if (dragItem != null && Keyboard.Modifiers == ModifierKeys.None && sender is MultiSelector selector
                && selector.SelectedItems.Count > 1 && selector.SelectedItems.Contains(dragItem))
            {
                clickSuppressItem = dragItem;
                e.Handled = true;
            }
        }

        private static void DragSourceMouseUp(object sender, MouseButtonEventArgs e)
        {
            // No drag after all: the click selects that item alone.
            if (clickSuppressItem != null)
            {
                ((MultiSelector)sender).SelectedItems.Clear();
                ((MultiSelector)sender).SelectedItem = clickSuppressItem;
            }
            clickSuppressItem = null;
            dragItem = null;
        }

        private static void DragSourceMouseMove(object sender, MouseEventArgs e)
        {
            var itemsControl = (ItemsControl)sender;
            Vector moved = e.GetPosition(itemsControl) - dragStart;
            if (dragItem == null || e.LeftButton != MouseButtonState.Pressed
                || (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance))
                return;

            object data = dragItem;
            if (sender is MultiSelector selector && selector.SelectedItems.Count > 1 && selector.SelectedItems.Contains(dragItem))
                data = selector.SelectedItems.Cast<object>().ToList();

            dragItem = null;
            clickSuppressItem = null;
            System.Windows.DragDrop.DoDragDrop(itemsControl, new DataObject(DataFormat, data), DragDropEffects.Copy | DragDropEffects.Move);
        }

        private static void DropTargetDragEnter(object sender, DragEventArgs e)
        {
            var dropInfo = CreateDropInfo(sender, e);
            if (dropInfo != null)
                GetDropHandler((UIElement)sender).DragEnter(dropInfo);
            DropTargetDragOver(sender, e);
        }

        private static void DropTargetDragOver(object sender, DragEventArgs e)
        {
            var dropInfo = CreateDropInfo(sender, e);
            if (dropInfo != null)
                GetDropHandler((UIElement)sender).DragOver(dropInfo);
            e.Effects = dropInfo == null ? DragDropEffects.None : dropInfo.Effects;
            e.Handled = true;
        }

        private static void DropTargetDragLeave(object sender, DragEventArgs e)
        {
            var dropInfo = CreateDropInfo(sender, e);
            if (dropInfo != null)
                GetDropHandler((UIElement)sender).DragLeave(dropInfo);
        }

        private static void DropTargetDrop(object sender, DragEventArgs e)
        {
            var dropInfo = CreateDropInfo(sender, e);
            if (dropInfo != null)
            {
                var handler = GetDropHandler((UIElement)sender);
                handler.DragOver(dropInfo);
                if (dropInfo.Effects != DragDropEffects.None)
                    handler.Drop(dropInfo);
            }
            e.Effects = dropInfo == null ? DragDropEffects.None : dropInfo.Effects;
            e.Handled = true;
        }

        // A drop info only for what a drag source here started, over a target that has a DropHandler.
        private static DropInfo CreateDropInfo(object sender, DragEventArgs e)
        {
            var target = (UIElement)sender;
            // A target with no DropHandler gets no drop info here, so it refuses every drop in
            // this stub, unlike GongSolutions, which falls back to its default drop handler and
            // inserts the dropped items into the target's collection.
            if (GetDropHandler(target) == null || !e.Data.GetDataPresent(DataFormat))
                return null;
            return new DropInfo
            {
                Data = e.Data.GetData(DataFormat),
                TargetCollection = (target as ItemsControl)?.ItemsSource,
                VisualTarget = target
            };
        }

        private sealed class DropInfo : IDropInfo
        {
            public object Data { get; set; }

            public IEnumerable TargetCollection { get; set; }

            public UIElement VisualTarget { get; set; }

            public Type DropTargetAdorner { get; set; }

            public DragDropEffects Effects { get; set; }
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
