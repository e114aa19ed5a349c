/*
 * Lets an element carry a tooltip that shows the element's own DataContext. Setting the attached
 * ToolTip value hooks the element's Loaded event. On load, a RecycleToolTip value records that
 * element as its Owner and is installed through ToolTipService. Each time the tooltip opens, it
 * copies the owner's current DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Controls
{
    /// <summary>
    /// Tooltip capable to reuse DataContext of the owner
    /// </summary>
    public class RecycleToolTip : ToolTip
    {
        /// <summary>
        /// The change callback fires for whichever element the value is set on, and that element
        /// becomes the candidate owner.
        /// </summary>
        public static readonly DependencyProperty ToolTipProperty =
            DependencyProperty.RegisterAttached("ToolTip", typeof(FrameworkElement), typeof(RecycleToolTip),
            new PropertyMetadata(ToolTipChanged));

        public RecycleToolTip()
        {
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Opened is subscribed only while the tooltip is loaded, and the unload handler
            // removes it again.
            Opened += RecycleToolTip_Opened;
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            Opened -= RecycleToolTip_Opened;
        }

        private FrameworkElement Owner { get; set; }

        void RecycleToolTip_Opened(object sender, RoutedEventArgs e)
        {
            // The DataContext is copied at every opening, so bindings follow the owner's context
            // even if it changed after loading.
            if (Owner != null && this.DataContext != Owner.DataContext)
            {
                this.DataContext = Owner.DataContext;
            }
        }

        public static void SetToolTip(DependencyObject dependencyObject, object value)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");

            dependencyObject.SetValue(ToolTipProperty, value);
        }

        public static FrameworkElement GetToolTip(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");
            return (FrameworkElement)dependencyObject.GetValue(ToolTipProperty);
        }

        private static void ToolTipChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var owner = sender as FrameworkElement;

            if (owner != null)
            {
                // Detach first, so setting the value again on the same element does not hook it twice.
                owner.Loaded -= owner_Loaded;
            }

            if (owner != null)
            {
                owner.Loaded += new RoutedEventHandler(owner_Loaded);
            }
        }

        static void owner_Loaded(object sender, RoutedEventArgs e)
        {
            var el = sender as FrameworkElement;

            if (el != null)
            {
                // A value that is not a RecycleToolTip is ignored here and never reaches
                // ToolTipService.
                var tip = GetToolTip(el) as RecycleToolTip;
                if (tip != null)
                {
                    tip.Owner = el;
                    // Installation happens only in a Loaded handler. A value set after the element
                    // has loaded takes effect on its next Loaded.
                    ToolTipService.SetToolTip(el, tip);
                }
            }
        }
    }
}
