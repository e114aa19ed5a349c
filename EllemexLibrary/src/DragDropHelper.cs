/*
 * One shared instance holds the state of the drag in progress, so only one drag runs at a time.
 * Mouse handlers on sources wait for a press and a move past the system drag distance, then start
 * a blocking DoDragDrop. While it runs, class handlers on every element move the item picture and
 * track the hovered target, and the DragOver and Drop handlers on targets ask their data context.
 * When DoDragDrop returns, the state is reset.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Ellemex.Library
{
    /// <summary>
    /// Drag and drop between the views. An element marked IsDragSource starts a drag of the items
    /// that its data context (an <see cref="IDragSource"/>) offers, stored under the key
    /// typeof(DragDropHelper) (or built by an <see cref="IDragDataProvider"/>), and shows them under
    /// the mouse while the drag runs. An element marked IsDropSource is also a drop target: its data
    /// context, an <see cref="IDropTarget"/>, decides with CanDrop and takes the items with Drop, at
    /// the insertion index of the item under the mouse where its Orientation inserts. Whatever
    /// target a drag hovers is reported through <see cref="DropTargetChanged"/>.
    /// </summary>
    public sealed class DragDropHelper
    {
        /// <summary>
        /// What a drop target answers from CanDrop (as an int): nothing, or add the items.
        /// </summary>
        public enum DropAction
        {
            None = 0,
            Add = 1,
        }

        /// <summary>
        /// Setting it attaches the mouse handlers that start a drag; clearing it removes them.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false, OnIsDragSourceChanged));

        /// <summary>
        /// Makes the element both a drop target and a drag source, and sets AllowDrop to match.
        /// </summary>
        public static readonly DependencyProperty IsDropSourceProperty = DependencyProperty.RegisterAttached(
            "IsDropSource", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false, OnIsDropSourceChanged));

        /// <summary>
        /// With the default None, CanDrop and Drop get the index -1 unless HorizontalInsert or
        /// VerticalInsert is set.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.RegisterAttached(
            "Orientation", typeof(DragDropOrientations), typeof(DragDropHelper), new UIPropertyMetadata(DragDropOrientations.None));

        /// <summary>
        /// Every handler is a method of this one instance, so the fields below are shared by all
        /// sources and targets.
        /// </summary>
        private static readonly DragDropHelper instance = new DragDropHelper();

        private Point dragStartPoint;
        /// <summary>
        /// Set by a left press and cleared by the release or once a drag begins, so one press
        /// starts at most one drag.
        /// </summary>
        private UIElement pressedSource;
        /// <summary>
        /// Null when no drag runs, or when the source's window gave no adorner layer.
        /// </summary>
        private DraggedItemsAdorner draggedAdorner;
        /// <summary>
        /// The target last reported through DropTargetChanged.
        /// </summary>
        private IDropTarget currentTarget;

        static DragDropHelper()
        {
            // With handledEventsToo these also see events that a target marked handled; they run
            // for each UIElement on the route, and ChangeTarget ignores a repeat of the same
            // target.
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.PreviewDragOverEvent, new DragEventHandler(instance.AnyElement_PreviewDragOver), true);
            EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewDragLeaveEvent, new DragEventHandler(instance.Window_PreviewDragLeave), true);
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.PreviewDropEvent, new DragEventHandler(instance.AnyElement_PreviewDrop), true);
        }

        private DragDropHelper()
        {
        }

        /// <summary>
        /// Raised when a drag moves onto another drop target, or off every target (DropTarget null).
        /// </summary>
        public static event EventHandler<DropTargetEventArgs> DropTargetChanged;

        public static DragDropHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// True while a drag started by this helper runs.
        /// </summary>
        public bool IsDoingDrag { get; private set; }

        public static void SetIsDropSource(DependencyObject element, bool value)
        {
            element.SetValue(IsDropSourceProperty, value);
        }

        public static void SetOrientation(DependencyObject element, DragDropOrientations value)
        {
            element.SetValue(OrientationProperty, value);
        }

        /// <summary>
        /// Takes away the picture of the dragged items, e.g. where a target shows its own.
        /// </summary>
        public void RemoveDraggedAdorner()
        {
            if (draggedAdorner != null)
            {
                draggedAdorner.Detach();
                draggedAdorner = null;
            }
        }

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null)
            {
                return;
            }
            // Removed first, so setting true twice doesn't attach each handler twice.
            element.PreviewMouseLeftButtonDown -= instance.Source_PreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= instance.Source_PreviewMouseMove;
            element.PreviewMouseLeftButtonUp -= instance.Source_PreviewMouseLeftButtonUp;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += instance.Source_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove += instance.Source_PreviewMouseMove;
                element.PreviewMouseLeftButtonUp += instance.Source_PreviewMouseLeftButtonUp;
            }
        }

        private static void OnIsDropSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null)
            {
                return;
            }
            // The same change goes to the drag source handlers, so every drop target can also
            // start drags.
            OnIsDragSourceChanged(d, e);
            element.AllowDrop = (bool)e.NewValue;
            element.DragOver -= instance.Target_DragOver;
            element.Drop -= instance.Target_Drop;
            if ((bool)e.NewValue)
            {
                element.DragOver += instance.Target_DragOver;
                element.Drop += instance.Target_Drop;
            }
        }

        private void Source_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            pressedSource = (UIElement)sender;
            dragStartPoint = e.GetPosition(pressedSource);
        }

        private void Source_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            pressedSource = null;
        }

        private void Source_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var source = sender as FrameworkElement;
            // pressedSource differs when the press was on another source, so only that source can
            // start the drag.
            if (source == null || source != pressedSource || e.LeftButton != MouseButtonState.Pressed || IsDoingDrag)
            {
                return;
            }
            Vector moved = e.GetPosition(source) - dragStartPoint;
            // A drag starts only once the move reaches the system minimum on either axis; with a
            // minimum of 4, (3, 1) is ignored and (5, 1) starts one.
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            // Cleared before the items are read, so a source offering no items isn't asked again
            // on every later move.
            pressedSource = null;

            var dragSource = source.DataContext as IDragSource;
            IList items = dragSource == null ? null : dragSource.Items;
            if (items == null || items.Count == 0)
            {
                return;
            }
            var provider = source.DataContext as IDragDataProvider;
            // Without a provider, the list goes in under the format named by DragDropHelper's
            // type, so a receiver must ask for it with that same type.
            DataObject data = provider != null ? provider.Create(items) : new DataObject(typeof(DragDropHelper), items);

            IsDoingDrag = true;
            draggedAdorner = DraggedItemsAdorner.Show(source, items.Count);
            try
            {
                // DoDragDrop blocks until the items are dropped or the drag is cancelled, and the
                // drag events run meanwhile.
                DragDrop.DoDragDrop(source, data, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
            }
            finally
            {
                // Resets the drag state even when a handler throws, and reports that no target is
                // hovered.
                IsDoingDrag = false;
                RemoveDraggedAdorner();
                ChangeTarget(null, null);
            }
        }

        private void Target_DragOver(object sender, DragEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var target = element.DataContext as IDropTarget;
            // A data context that isn't an IDropTarget counts as a refusal, like an answer of 0 or
            // less.
            int answer = target == null ? 0 : target.CanDrop(e, InsertionIndex(element, e));
            // An accepted drop shows Copy whenever the source allows it, which this helper's own
            // drags always do; otherwise it shows every effect the source allows.
            e.Effects = answer > 0 ? ((e.AllowedEffects & DragDropEffects.Copy) != 0 ? DragDropEffects.Copy : e.AllowedEffects) : DragDropEffects.None;
            // Handled, so the DragOver handlers of outer targets, which bubble after this, don't
            // overwrite the effect.
            e.Handled = true;
        }

        private void Target_Drop(object sender, DragEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var target = element.DataContext as IDropTarget;
            if (target == null)
            {
                return;
            }
            int index = InsertionIndex(element, e);
            // Asked again at drop time, with the same index that Drop receives.
            if (target.CanDrop(e, index) > 0)
            {
                // The item under the mouse is looked up whatever the orientation, so Drop may get
                // an item together with index -1.
                target.Drop(e, index, ItemUnderMouse(element, e));
                // Only an accepted drop is handled; a refused one bubbles on to an outer drop
                // target.
                e.Handled = true;
            }
        }

        private void AnyElement_PreviewDragOver(object sender, DragEventArgs e)
        {
            // This also runs for drags started outside this helper, which have no picture.
            if (draggedAdorner != null)
            {
                draggedAdorner.MoveTo(e);
            }
            // The target is found from the element under the mouse, not from the element handling
            // the event.
            ChangeTarget(FindDropTarget(e.OriginalSource as DependencyObject), e);
        }

        private void Window_PreviewDragLeave(object sender, DragEventArgs e)
        {
            var window = (Window)sender;
            Point position = e.GetPosition(window);
            // DragLeave also fires when moving between child elements, so only a position outside
            // the window counts; with a width of 800, X = 800 is outside.
            if (position.X < 0 || position.Y < 0 || position.X >= window.ActualWidth || position.Y >= window.ActualHeight)
            {
                ChangeTarget(null, e);
            }
        }

        private void AnyElement_PreviewDrop(object sender, DragEventArgs e)
        {
            // PreviewDrop tunnels before the target's Drop bubbles, so listeners hear that the
            // target was left before the items are taken.
            ChangeTarget(null, e);
        }

        private void ChangeTarget(IDropTarget target, DragEventArgs e)
        {
            if (ReferenceEquals(target, currentTarget))
            {
                return;
            }
            currentTarget = target;
            var handler = DropTargetChanged;
            if (handler != null)
            {
                // e is null when the drag has ended.
                handler(this, new DropTargetEventArgs(target, e));
            }
        }

        // The first data context up the tree that is a drop target.
        private static IDropTarget FindDropTarget(DependencyObject element)
        {
            while (element != null)
            {
                var frameworkElement = element as FrameworkElement;
                if (frameworkElement != null && frameworkElement.DataContext is IDropTarget)
                {
                    return (IDropTarget)frameworkElement.DataContext;
                }
                // Elements that aren't Visuals, such as a Run, go to their logical parent.
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }

        // The index of the item container under the mouse in the target's items control, where the
        // target's orientation inserts; -1 otherwise or off every item.
        private static int InsertionIndex(FrameworkElement target, DragEventArgs e)
        {
            var orientation = (DragDropOrientations)target.GetValue(OrientationProperty);
            if ((orientation & (DragDropOrientations.HorizontalInsert | DragDropOrientations.VerticalInsert)) == 0)
            {
                return -1;
            }
            // Either the target itself or the first ItemsControl in its visual subtree; null when
            // there is none.
            ItemsControl itemsControl = target as ItemsControl ?? FindChild<ItemsControl>(target);
            DependencyObject container = ContainerUnderMouse(itemsControl, e);
            return container == null ? -1 : itemsControl.ItemContainerGenerator.IndexFromContainer(container);
        }

        private static object ItemUnderMouse(FrameworkElement target, DragEventArgs e)
        {
            ItemsControl itemsControl = target as ItemsControl ?? FindChild<ItemsControl>(target);
            DependencyObject container = ContainerUnderMouse(itemsControl, e);
            return container == null ? null : itemsControl.ItemContainerGenerator.ItemFromContainer(container);
        }

        private static DependencyObject ContainerUnderMouse(ItemsControl itemsControl, DragEventArgs e)
        {
            if (itemsControl == null)
            {
                return null;
            }
            var hit = itemsControl.InputHitTest(e.GetPosition(itemsControl)) as DependencyObject;
            // Maps the hit element to the item container holding it; null over empty space outside
            // the containers.
            return hit == null ? null : ItemsControl.ContainerFromElement(itemsControl, hit);
        }

        private static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // Each child is checked before its own subtree, and the search stops at the first
                // match.
                T found = child as T ?? FindChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// A faded picture of the drag source with the number of dragged items, following the mouse
        /// over the source's window.
        /// </summary>
        private sealed class DraggedItemsAdorner : Adorner
        {
            /// <summary>
            /// The layer over the window's content root, so the picture can move anywhere in that
            /// window.
            /// </summary>
            private readonly AdornerLayer layer;
            private readonly VisualBrush picture;
            private readonly FormattedText count;
            private readonly Size size;
            private Point position;

            private DraggedItemsAdorner(UIElement root, AdornerLayer layer, FrameworkElement source, int itemCount)
                : base(root)
            {
                this.layer = layer;
                // Not hit-testable, so InputHitTest and drag hit tests reach the elements beneath
                // the picture.
                IsHitTestVisible = false;
                // A live brush at 60 percent opacity, so the picture shows the source as it looks
                // during the drag.
                picture = new VisualBrush(source) { Opacity = 0.6, Stretch = Stretch.Uniform };
                // Shrinks the longer side to at most 96 and never enlarges: 300 by 150 scales by
                // 0.32 to 96 by 48, while 50 by 20 stays as it is. The inner Max keeps a zero-size
                // source from dividing by zero.
                double scale = Math.Min(1.0, 96.0 / Math.Max(1.0, Math.Max(source.ActualWidth, source.ActualHeight)));
                size = new Size(source.ActualWidth * scale, source.ActualHeight * scale);
                count = new FormattedText(itemCount.ToString(System.Globalization.CultureInfo.CurrentCulture),
                    System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface(SystemFonts.MessageFontFamily, FontStyles.Normal, FontWeights.Bold, FontStretches.Normal),
                    SystemFonts.MessageFontSize, Brushes.White);
            }

            public static DraggedItemsAdorner Show(FrameworkElement source, int itemCount)
            {
                // Null when the source has no window, the window's content isn't a UIElement, or
                // no adorner layer covers it; then no picture is shown.
                var root = Window.GetWindow(source)?.Content as UIElement;
                AdornerLayer layer = root == null ? null : AdornerLayer.GetAdornerLayer(root);
                if (layer == null)
                {
                    return null;
                }
                var adorner = new DraggedItemsAdorner(root, layer, source, itemCount);
                layer.Add(adorner);
                return adorner;
            }

            public void MoveTo(DragEventArgs e)
            {
                position = e.GetPosition(AdornedElement);
                // Update re-arranges the root's adorners, and InvalidateVisual runs OnRender again
                // at the new position.
                layer.Update(AdornedElement);
                InvalidateVisual();
            }

            public void Detach()
            {
                layer.Remove(this);
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                // The picture sits 8 units right of and below the mouse, off the pointer.
                var area = new Rect(position.X + 8, position.Y + 8, size.Width, size.Height);
                drawingContext.DrawRectangle(picture, null, area);
                // A mouse at (100, 50), a 96 by 48 picture and a text 10 wide give a picture from
                // x 108 to 204, a badge from 186 that is 18 wide, and the text at 190.
                var badge = new Rect(area.Right - count.Width - 8, area.Top, count.Width + 8, count.Height + 2);
                drawingContext.DrawRectangle(Brushes.SteelBlue, null, badge);
                drawingContext.DrawText(count, new Point(badge.Left + 4, badge.Top + 1));
            }
        }
    }
}
