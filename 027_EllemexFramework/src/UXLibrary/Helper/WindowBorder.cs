/*
 * Lets any FrameworkElement act as a resize grip for the native window or popup that hosts it,
 * through the attached ResizeMode property. Setting a mode other than None gives the element a
 * matching resize cursor and hooks its mouse handlers. Button down records the host rectangle and
 * cursor offset in static fields and captures the mouse. Each move while captured computes a new
 * rectangle and applies it, and button up clears the state and releases capture. The static fields
 * are shared by all elements, so only one drag is tracked at a time.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;

namespace Ellemex.Framework.UXLibrary.Helper
{
    internal static class WindowBorder
    {
        #region Attached awesome resizing magic
        /// <summary>
        /// Defaults to None, which leaves an element with no cursor and no handlers; every change
        /// runs ResizeModeChanged.
        /// </summary>
        public static readonly DependencyProperty ResizeModeProperty =
            DependencyProperty.RegisterAttached("ResizeMode", typeof(WindowBorderResizeMode), typeof(WindowBorder),
            new UIPropertyMetadata(WindowBorderResizeMode.None, ResizeModeChanged));

        public static WindowBorderResizeMode GetResizeMode(DependencyObject obj)
        {
            return (WindowBorderResizeMode)obj.GetValue(ResizeModeProperty);
        }
        public static void SetResizeMode(DependencyObject obj, WindowBorderResizeMode value)
        {
            obj.SetValue(ResizeModeProperty, value);
        }

        /// <summary>
        /// Targets that are not FrameworkElements are ignored, and any value the switch below does
        /// not handle throws ArgumentException.
        /// </summary>
        static void ResizeModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var fe = obj as FrameworkElement;

            if (fe != null)
            {
                // Clean old Handlers
                if (Equals(e.NewValue, WindowBorderResizeMode.None))
                {
                    // Switching to None clears the cursor and unhooks the three handlers, so the
                    // element stops resizing anything.
                    fe.Cursor = null;
                    fe.MouseLeftButtonDown -= fe_MouseLeftButtonDown;
                    fe.MouseLeftButtonUp -= fe_MouseLeftButtonUp;
                    fe.MouseMove -= fe_MouseMove;
                    return;
                }

                // set the new Cursor
                Cursor c;
                // Opposite edges share one double-headed cursor, and the two corner pairs share a
                // diagonal one.
                switch ((WindowBorderResizeMode)e.NewValue)
                {
                    case WindowBorderResizeMode.West:
                    case WindowBorderResizeMode.East:
                        c = Cursors.SizeWE;
                        break;

                    case WindowBorderResizeMode.North:
                    case WindowBorderResizeMode.South:
                        c = Cursors.SizeNS;
                        break;

                    case WindowBorderResizeMode.WestNorth:
                    case WindowBorderResizeMode.EastSouth:
                        c = Cursors.SizeNWSE;
                        break;

                    case WindowBorderResizeMode.WestSouth:
                    case WindowBorderResizeMode.EastNorth:
                        c = Cursors.SizeNESW;
                        break;

                    default:
                        throw new ArgumentException("Invalid ResizeMode");
                }

                fe.Cursor = c;
                fe.MouseLeftButtonDown += fe_MouseLeftButtonDown;
                fe.MouseLeftButtonUp += fe_MouseLeftButtonUp;
                fe.MouseMove += fe_MouseMove;
            }
        }

        static void fe_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves only count while this element holds mouse capture and a drag is active, that
            // is, while button down has stored a nonzero window handle.
            if (Mouse.Captured != sender || _hwnd == IntPtr.Zero)
            {
                return;
            }

            var p = NativeMethods.GetCursorPos();
            var rcWindow = NativeMethods.GetWindowRect(_hwnd);
            var pClient = new Point(p.X - rcWindow.Left, p.Y - rcWindow.Top);

            // Both sizes have a floor of 100 when the sender has no host Window; otherwise the
            // floor is the window's MinWidth and MinHeight after ConvertDIUtoPixel.
            var minWidth = 100d;
            var minHeight = 100d;

            var feSender = sender as FrameworkElement;

            if (feSender != null)
            {
                var dependencyObject = Window.GetWindow(feSender);

                if (dependencyObject != null)
                {
                    var window = dependencyObject as Window;

                    if (window != null)
                    {
                        minWidth = NativeMethods.ConvertDIUtoPixel(window.MinWidth);
                        minHeight = NativeMethods.ConvertDIUtoPixel(window.MinHeight);
                    }
                }
            }

            // East and south sizes keep the grab point's distance to the far edge. With the window
            // left at 100, a width of 400 and a press at x 490 (offset 390), moving to x 540 gives
            // pClient.X 440 and newRight 440 + 400 - 390 = 450, so the width grows by the 50 the
            // cursor moved.
            var newBottom = Math.Max(minHeight, pClient.Y + _startRect.Height - _offset.Y);
            var newRight = Math.Max(minWidth, pClient.X + _startRect.Width - _offset.X);
            // West and north sizes are measured from the start rectangle's fixed right or bottom
            // edge. With right at 500 and a press at x 105 (offset 5), moving to x 55 gives
            // newLeft 450 and a left edge at 500 - 450 = 50, so clamping to minWidth leaves the
            // right edge still.
            var newLeft = Math.Max(minWidth, _startRect.Right - (p.X - _offset.X));
            var newTop = Math.Max(minHeight, _startRect.Bottom - (p.Y - _offset.Y));

            Rect destination;
            switch (GetResizeMode((DependencyObject)sender))
            {
                case WindowBorderResizeMode.West: // update horizontal offset
                    destination = new Rect(_startRect.Right - newLeft, rcWindow.Y, newLeft, rcWindow.Height);
                    break;
                case WindowBorderResizeMode.East:
                    destination = new Rect(rcWindow.Left, rcWindow.Top, newRight, rcWindow.Height);
                    break;
                case WindowBorderResizeMode.North: // update vertical offset
                    destination = new Rect(rcWindow.Left, (_startRect.Bottom - newTop), rcWindow.Width, newTop);
                    break;
                case WindowBorderResizeMode.South:
                    destination = new Rect(rcWindow.Left, rcWindow.Top, rcWindow.Width, newBottom);
                    break;
                case WindowBorderResizeMode.WestNorth: // update both offsets
                    destination = new Rect((_startRect.Right - newLeft), (_startRect.Bottom - newTop), newLeft, newTop);
                    break;
                case WindowBorderResizeMode.EastSouth:
                    destination = new Rect(rcWindow.Left, rcWindow.Top, newRight, newBottom);
                    break;
                case WindowBorderResizeMode.WestSouth: // horizontal offset
                    destination = new Rect((_startRect.Right - newLeft), rcWindow.Top, newLeft, newBottom);
                    break;
                case WindowBorderResizeMode.EastNorth: // vertical offset
                    destination = new Rect(rcWindow.Left, (_startRect.Bottom - newTop), newRight, newTop);
                    break;

                default:
                    throw new ArgumentException("Invalid ResizeMode");
            }

            // A popup is resized and moved through its own properties, which relies on the
            // absolute placement set at button down; a plain window is moved natively.
            if (_popup != null)
            {
                _popup.Width = destination.Width;
                _popup.Height = destination.Height;
                _popup.HorizontalOffset = destination.Left;
                _popup.VerticalOffset = destination.Top;
            }
            else
            {
                NativeMethods.MoveWindow(_hwnd, destination);
            }
        }

        /// <summary>
        /// Clearing the handle makes later moves return early. A popup gets back the placement and
        /// offsets saved at button down, and its reference is then dropped.
        /// </summary>
        static void fe_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Reset
            _hwnd = IntPtr.Zero;

            if (_popup != null)
            {
                _popup.VerticalOffset = _popupOffset.Y;
                _popup.HorizontalOffset = _popupOffset.X;
                _popup.Placement = _popupPlacement;
                _popup = null;
            }

            Mouse.Capture(null);
        }

        static void fe_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // No drag begins when the element has no presentation source or the source's handle is
            // zero.
            var source = (HwndSource)PresentationSource.FromVisual((Visual)sender);

            if (source == null)
            {
                return;
            }

            _hwnd = source.Handle;

            if (IntPtr.Zero == _hwnd)
            {
                return;
            }

            _startRect = NativeMethods.GetWindowRect(_hwnd);
            var p = NativeMethods.GetCursorPos();
            // This is the press point's offset from the window's top-left corner, which every move
            // uses to keep the grab point under the cursor.
            _offset = new Point(p.X - _startRect.Left, p.Y - _startRect.Top);

            var window = Window.GetWindow(sender as DependencyObject);

            if (window == null)
            {
                return;
            }

            // When the handle differs from the Window's own handle, the nearest logical Popup
            // ancestor is switched to absolute placement at the current rectangle, and its old
            // placement and offsets are saved for button up.
            if (new WindowInteropHelper(window).Handle != _hwnd)
            {   // if window Handle does not match, we must be inside a Popup
                
                _popup = FindLogicalAncestor(typeof(Popup), sender as Visual) as Popup;

                if (_popup != null)
                {   // switch Popup to Absolute Positioning
                    
                    _popupPlacement = _popup.Placement;
                    _popupOffset = new Point(_popup.HorizontalOffset, _popup.VerticalOffset);
                    _popup.VerticalOffset = _startRect.Top;
                    _popup.HorizontalOffset = _startRect.Left;
                    _popup.Placement = PlacementMode.Absolute;
                }
            }

            // Capture keeps moves and the release routed to this element after the cursor leaves
            // it. When there is no host Window the method returns before this point, so no moves
            // are handled.
            Mouse.Capture(sender as IInputElement);
        }
        #endregion

        #region Privates
        /// <summary>
        /// This drag state is shared by every element, and _hwnd is zero whenever no drag is
        /// active.
        /// </summary>
        static IntPtr _hwnd;
        static Point _offset;
        static Rect _startRect;
        static Popup _popup;
        static PlacementMode _popupPlacement;
        static Point _popupOffset;
        /// <summary>
        /// Walks logical parents starting from the given object itself and returns the first
        /// instance of ancestorType, or null at the top of the tree.
        /// </summary>
        static DependencyObject FindLogicalAncestor(Type ancestorType, DependencyObject logical)
        {
            while (null != logical && !ancestorType.IsInstanceOfType(logical))
            {
                logical = LogicalTreeHelper.GetParent(logical);
            }

            return logical;
        }
        #endregion
    }
}
