/*
 * A content control placed on a canvas that the user can drag by one template part, resize with
 * another and close with a button. OnApplyTemplate wires handlers to those named parts. The close
 * button raises a bubbling RequestRemove event, leaving the removal itself to an ancestor.
 * Dragging attaches its move and release handlers to the owning canvas, so tracking continues
 * while the pointer is outside the item; resizing attaches them to the item itself. The two
 * nullable origin fields hold where the current gesture began and also mark whether that gesture
 * is active, and Cleanup detaches the item-level handlers and clears both.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace NorveBex.View
{
    /// <summary>
    /// These attributes only declare the expected parts; HookEventHandlers looks each part up by
    /// name.
    /// </summary>
    [TemplatePart(Name = PART_Move, Type = typeof(UIElement))]
    [TemplatePart(Name = PART_Resize, Type = typeof(Border))]
    [TemplatePart(Name = PART_Close, Type = typeof(Button))]
    public class CanvasItem : ContentControl
    {
        private const string PART_Close = "PART_Close";
        private const string PART_Resize = "PART_Resize";
        private const string PART_Move = "PART_Move";

        /// <summary>
        /// Bubbles up the tree, so the canvas or any other ancestor can handle it and remove the
        /// item.
        /// </summary>
        public static RoutedEvent RequestRemoveEvent
             = EventManager.RegisterRoutedEvent("RequestRemove", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CanvasItem));

        /// <summary>
        /// Supplies the coordinate space for moving and resizing, and receives the drag handlers
        /// while a move runs; the constructor rejects null.
        /// </summary>
        private readonly Canvas _canvas;
        /// <summary>
        /// Pointer position inside the item at the moment the drag began; null while no drag is
        /// active.
        /// </summary>
        private Point? moveOrigin;
        /// <summary>
        /// Last pointer position in canvas coordinates, updated on every resize step so each step
        /// applies only the change since the one before.
        /// </summary>
        private Point? resizeOrigin;

        public CanvasItem(Canvas canvas)
        {
            _canvas = canvas ?? throw new ArgumentNullException("canvas");
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Runs after the base call so the template's named parts exist and can be found.
            HookEventHandlers();
        }

        private void HookEventHandlers()
        {
            // Each lookup has its own try, so a part that is absent or fails to resolve leaves the
            // other features working.
            try
            {
                Button btn = this.Template.FindName(PART_Close, this) as Button;
                if (btn != null)
                {
                    btn.Click += Close_Click;
                }
            }
            catch { }

            try
            {
                // Only a move part that is a Border gets the drag handler; a part of any other
                // type yields null here.
                Border item = this.Template.FindName(PART_Move, this) as Border;
                if (item != null)
                {
                    item.MouseLeftButtonDown += ItemMoveStarted;
                }
            }
            catch { }

            try
            {
                UIElement resizeCue = this.Template.FindName(PART_Resize, this) as UIElement;
                if (resizeCue != null)
                {
                    // The tunnelling Preview event sees the press first; marking it handled keeps
                    // a grip that sits inside the move part from starting a drag as well.
                    resizeCue.PreviewMouseLeftButtonDown += ResizeItemStarted;
                }
            }
            catch { }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Clearing both origins makes any move or resize handler still attached do nothing
            // until the next press. A move in progress is left running, as it tracks on the canvas.
            if (!moveOrigin.HasValue)
            {
                Cleanup();
            }
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing, so this is safe to call at any
        /// time; the canvas-level drag handlers are not touched.
        /// </summary>
        private void Cleanup()
        {
            MouseMove -= OnItemResize;
            MouseMove -= OnItemMove;
            MouseLeftButtonUp -= ItemMoveEnded;
            MouseLeftButtonUp -= ResizeItemEnded;

            resizeOrigin = null;
            moveOrigin = null;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Raised on this item, so handlers receive the item as OriginalSource.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(CanvasItem.RequestRemoveEvent);
            RaiseEvent(newEventArgs);
        }

        private void ItemMoveStarted(object sender, MouseButtonEventArgs e)
        {
            // Measured relative to the item, giving the grab offset inside it.
            moveOrigin = e.GetPosition(this);

            // On the canvas rather than the item, so a fast pointer that leaves the item keeps
            // moving it.
            _canvas.MouseMove += OnItemMove;
            _canvas.MouseLeftButtonUp += ItemMoveEnded;
            e.Handled = true;
        }

        private void ItemMoveEnded(object sender, MouseButtonEventArgs e)
        {
            moveOrigin = null;

            _canvas.MouseMove -= OnItemMove;
            _canvas.MouseLeftButtonUp -= ItemMoveEnded;
            e.Handled = true;
        }

        private void OnItemMove(object sender, MouseEventArgs e)
        {
            if (moveOrigin.HasValue && e.LeftButton != MouseButtonState.Pressed)
            {
                // The button was let go off the canvas, where ItemMoveEnded does not run.
                moveOrigin = null;
                _canvas.MouseMove -= OnItemMove;
                _canvas.MouseLeftButtonUp -= ItemMoveEnded;
            }
            else if (moveOrigin.HasValue && e.LeftButton == MouseButtonState.Pressed)
            {
                // Example: grabbed at (10,5) inside the item and pointer now at (110,55) on the
                // canvas, so Left becomes 100 and Top 50, keeping the grab point under the
                // pointer.
                Point mouse = e.GetPosition(_canvas);
                double offsetX = mouse.X - moveOrigin.Value.X;
                double offsetY = mouse.Y - moveOrigin.Value.Y;

                Canvas.SetLeft(this, offsetX);
                Canvas.SetTop(this, offsetY);

                e.Handled = true;
            }
        }

        private void ResizeItemStarted(object sender, MouseButtonEventArgs e)
        {
            // Canvas coordinates stay fixed while the item changes size, so successive positions
            // can be compared directly.
            resizeOrigin = e.GetPosition(_canvas);
            // Attached to the item, so leaving the item ends tracking through OnMouseLeave.
            MouseMove += OnItemResize;
            MouseLeftButtonUp += ResizeItemEnded;
            e.Handled = true;
        }

        private void ResizeItemEnded(object sender, MouseButtonEventArgs e)
        {
            MouseLeftButtonUp -= ResizeItemEnded;
            MouseMove -= OnItemResize;
            e.Handled = true;
        }

        private void OnItemResize(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && resizeOrigin.HasValue)
            {
                Point mouse = e.GetPosition(_canvas);
                // Example: last position (200,100) and pointer now at (205,98), so Width grows by
                // 5, Height shrinks by 2, and (205,98) becomes the new reference.
                double offsetX = mouse.X - resizeOrigin.Value.X;
                double offsetY = mouse.Y - resizeOrigin.Value.Y;
                resizeOrigin = mouse;
                Width += offsetX;
                Height += offsetY;

                e.Handled = true;
            }
        }
    }
}
