/*
 * Attached properties that turn an element into a drag handle that changes the width of a column
 * element inside an ItemsControl. Setting ResizeColumn hooks the element's Loaded and Unloaded
 * events, which add and remove the mouse handlers. Mouse down captures the mouse and stores the X
 * position relative to the ItemsControl in the static left field. Each move resizes the column by
 * the horizontal distance moved, and mouse up releases the capture. Because left is static, all
 * handles share one drag anchor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Elnolin.Helper
{
    public static class ResizeHelper
    {
        /// <summary>
        /// ItemsControl is the reference for mouse positions and gets the scroll bar, ResizeGrid's
        /// children are pinned to fixed widths, and ResizeColumn is the element whose width
        /// changes; only ResizeColumn reacts to being set.
        /// </summary>
        public static readonly DependencyProperty ItemsControlProperty = DependencyProperty.RegisterAttached("ItemsControl", typeof(ItemsControl), typeof(ResizeHelper));
        public static readonly DependencyProperty ResizeGridProperty = DependencyProperty.RegisterAttached("ResizeGrid", typeof(Grid), typeof(ResizeHelper));
        public static readonly DependencyProperty ResizeColumnProperty = DependencyProperty.RegisterAttached("ResizeColumn", typeof(FrameworkElement), typeof(ResizeHelper), new UIPropertyMetadata(null, ResizeColumnChanged));

        /// <summary>
        /// Each accessor rejects a null target with ArgumentNullException.
        /// </summary>
        public static ItemsControl GetItemsControl(DependencyObject obj)
        {
            if (obj is null)
            {
                throw new ArgumentNullException("obj");
            }

            return (ItemsControl)obj.GetValue(ItemsControlProperty);
        }
        public static void SetItemsControl(DependencyObject obj, ItemsControl value)
        {
            if (obj is null)
            {
                throw new ArgumentNullException("obj");
            }

            obj.SetValue(ItemsControlProperty, value);
        }

        public static Grid GetResizeGrid(DependencyObject obj)
        {
            if (obj is null)
            {
                throw new ArgumentNullException("obj");
            }

            return (Grid)obj.GetValue(ResizeGridProperty);
        }
        public static void SetResizeGrid(DependencyObject obj, Grid value)
        {
            if (obj is null)
            {
                throw new ArgumentNullException("obj");
            }

            obj.SetValue(ResizeGridProperty, value);
        }

        public static FrameworkElement GetResizeColumn(DependencyObject obj)
        {
            if (obj is null)
            {
                throw new ArgumentNullException("obj");
            }

            return (FrameworkElement)obj.GetValue(ResizeColumnProperty);
        }
        public static void SetResizeColumn(DependencyObject obj, FrameworkElement value)
        {
            if (obj is null)
            {
                throw new ArgumentNullException("obj");
            }

            obj.SetValue(ResizeColumnProperty, value);
        }

        /// <summary>
        /// The mouse handlers are attached only while the element is loaded.
        /// </summary>
        private static void ResizeColumnChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is FrameworkElement element)
            {
                element.Loaded += FrameworkElement_Loaded;
                element.Unloaded += FrameworkElement_Unloaded;
            }
        }

        private static void FrameworkElement_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                element.MouseLeftButtonDown += FrameworkElement_MouseLeftButtonDown;
                element.MouseLeftButtonUp += FrameworkElement_MouseLeftButtonUp;
                element.MouseMove += FrameworkElement_MouseMove;
            }
        }

        private static void FrameworkElement_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                element.MouseLeftButtonDown -= FrameworkElement_MouseLeftButtonDown;
                element.MouseLeftButtonUp -= FrameworkElement_MouseLeftButtonUp;
                element.MouseMove -= FrameworkElement_MouseMove;
            }
        }

        /// <summary>
        /// X position of the drag anchor in ItemsControl coordinates; null means no drag is in
        /// progress, and move and up events are then ignored.
        /// </summary>
        private static double? left = null;

        private static void FrameworkElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is UIElement element))
            {
                return;
            }

            var itemsControl = GetItemsControl(element);
            if (itemsControl is null)
            {
                return;
            }

            // The anchor is recorded only if capture succeeds, so move events keep arriving while
            // the pointer is outside the handle.
            if (element.CaptureMouse())
            {
                left = e.MouseDevice.GetPosition(itemsControl).X;
                e.Handled = true;
            }
        }

        private static void FrameworkElement_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!left.HasValue)
            {
                return;
            }
            if (!(sender is UIElement element))
            {
                return;
            }

            element.ReleaseMouseCapture();
            left = null;
            e.Handled = true;
        }

        private static void FrameworkElement_MouseMove(object sender, MouseEventArgs e)
        {
            if (!left.HasValue)
            {
                return;
            }
            if (!(sender is UIElement element))
            {
                return;
            }

            var itemsControl = GetItemsControl(element);
            if (itemsControl is null)
            {
                return;
            }

            var grid = GetResizeGrid(element);
            if (grid is null)
            {
                return;
            }

            var column = GetResizeColumn(element);
            if (column is null)
            {
                return;
            }

            var current = e.GetPosition(itemsControl);
            var offset = current.X - left.Value;

            const double interval = 1;
            // Moves of less than 1 unit in either direction change nothing, but the event is still
            // marked handled.
            if (offset >= interval || offset <= -interval)
            {
                const double min = 5;

                // Below 5 units the grid is left untouched.
                if (grid.ActualWidth >= min)
                {
                    foreach (FrameworkElement item in grid.Children)
                    {
                        // Each child's current measured width becomes its fixed Width, so only the
                        // dragged column changes size.
                        item.Width = item.ActualWidth;
                    }

                    // Auto scrolling lets the ItemsControl scroll when the widened columns no
                    // longer fit.
                    ScrollViewer.SetHorizontalScrollBarVisibility(itemsControl, ScrollBarVisibility.Auto);

                    // Example: a 100-wide column dragged by -20 becomes 80 and the anchor moves by
                    // -20.
                    if (column.ActualWidth + offset >= min)
                    {
                        left += offset;
                        column.Width = column.ActualWidth + offset;
                    }
                    else
                    {
                        // Example: an 8-wide column dragged by -10 stops at 5 and the anchor moves
                        // by only -3, so it matches the edge that was actually reached.
                        left = left - column.ActualWidth + min;
                        column.Width = min;
                    }
                }
            }

            e.Handled = true;
        }
    }
}
