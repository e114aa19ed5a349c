using Ellemex.Library;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Helper
{
    /// <summary>
    /// A helper class to track detached MenuItems.
    /// </summary>
    /// <remarks>
    /// Fixes a memory leak caused by unmanaged memory usage in MenuItem.
    /// Known WPF issue.
    /// Track MenuItems of a top-level menu and make sure that menu items of closed menus don't have an VirtualizingAssingment attached.
    /// This keeps closed menus from beeing referenced in unmanaged memory.
    /// Some menu items are kept attached because they are part of a menu
    /// that is mentioned in the VirtualizingAssingment attached to some other menu item in the visual tree.
    /// </remarks>
    public class ContextMenuHelper
    {
        /// <summary>
        /// Assigned in the static constructor before IsAttachedProperty is registered, so the
        /// change callback always finds it.
        /// </summary>
        private static readonly ContextMenuHelper instance;
        private List<MenuItem> attchedMenuItems;

        static ContextMenuHelper()
        {
            instance = new ContextMenuHelper();
            // The default is false. WPF calls OnIsAttachedChanged only when the value actually
            // changes, so setting false on a never-attached item does nothing.
            IsAttachedProperty = DependencyProperty.RegisterAttached(
                "IsAttached",
                typeof(bool),
                typeof(ContextMenuHelper),
                new FrameworkPropertyMetadata(OnIsAttachedChanged));
        }

        public ContextMenuHelper()
        {
            attchedMenuItems = new List<MenuItem>();
        }

        /// <summary>
        /// Gets the instance of the ContextMenuHelper.
        /// </summary>
        /// <value>The instance of the ContextMenuHelper.</value>
        public static ContextMenuHelper Instance
        {
            get { return instance; }
        }

        public static readonly DependencyProperty IsAttachedProperty;
        public static bool GetIsAttached(DependencyObject target)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }

            return (bool)target.GetValue(IsAttachedProperty);
        }
        public static void SetIsAttached(DependencyObject target, object value)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }

            // SetValue rejects a value that is not a bool.
            target.SetValue(IsAttachedProperty, value);
        }
        private static void OnIsAttachedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Instance.OnIsAttachedChanged(dependencyObject, (bool)e.NewValue);
        }

        /// <summary>
        /// Called when the IsAttachedProperty value has changed.
        /// </summary>
        /// <param name="dependencyObject">The dependency object the value has changed.</param>
        /// <param name="isAttached">True if the MenuItem has been attached, ohterwise false.</param>
        private void OnIsAttachedChanged(DependencyObject dependencyObject, bool isAttached)
        {
            // Anything that is not a MenuItem is ignored.
            MenuItem menuItem = dependencyObject as MenuItem;
            if (menuItem == null)
            {
                return;
            }

            if (isAttached)
            {
                // The Contains check keeps a repeated attach from adding handlers twice or
                // starting rendering twice.
                if (!attchedMenuItems.Contains(menuItem))
                {
                    attchedMenuItems.Add(menuItem);
                    // In case thats the second or more time it was attached remove existing handler first
                    menuItem.Unloaded -= menuItem_Unloaded;
                    menuItem.Loaded -= menuItem_Loaded;

                    // Loaded and Unloaded stay subscribed after detaching. Loaded sets IsAttached
                    // true again when the menu is reopened, and Unloaded sets it false when the
                    // menu closes.
                    menuItem.Unloaded += new RoutedEventHandler(menuItem_Unloaded);
                    menuItem.Loaded += new RoutedEventHandler(menuItem_Loaded);
                    // Subscribed only while attached. It is removed on detach, so a closed item no
                    // longer reacts to data context changes.
                    menuItem.DataContextChanged += new DependencyPropertyChangedEventHandler(menuItem_DataContextChanged);

                    // Activate the VirtualizingAssignment if menu is already visible
                    // could happen when it was visible before attaching this handler
                    IVirtualizingAware virtualizingAware = menuItem.DataContext as IVirtualizingAware;
                    if (virtualizingAware != null)
                    {
                        virtualizingAware.RenderingStarted(menuItem);
                    }
                }
            }
            else
            {
                // remove only, if it was attached before..
                if (attchedMenuItems.Remove(menuItem))
                {
                    // Dispose/unregister the VirtualizingAssignment in case someone loads/unloads and Loaded/Unaloded is called multiple times
                    IVirtualizingAware virtualizingAware = menuItem.DataContext as IVirtualizingAware;
                    if (virtualizingAware != null)
                    {
                        virtualizingAware.RenderingStopped(menuItem);
                    }

                    // Removing a new delegate instance works because delegates compare equal by
                    // target and method.
                    menuItem.DataContextChanged -= new DependencyPropertyChangedEventHandler(menuItem_DataContextChanged);
                }
            }
        }

        /// <summary>
        /// Handler called if a ContextMenu is opened.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void menuItem_Loaded(object sender, RoutedEventArgs e)
        {
            SetIsAttached(sender as DependencyObject, true);
        }

        /// <summary>
        /// Handler called if a ContextMenu is closed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void menuItem_Unloaded(object sender, RoutedEventArgs e)
        {
            SetIsAttached(sender as DependencyObject, false);
        }

        /// <summary>
        /// Handles changed data contexts on attached MenuItems to refresh the rendering states.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void menuItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This only runs while the item is attached. The old context is stopped before the new
            // one is started on the same element.
            FrameworkElement element = sender as FrameworkElement;

            // Dispose/unregister the VirtualizingAssignment in case the old data context
            // is not able to dispose by itself and/or this element was not unloaded before.
            IVirtualizingAware virtualizingAwareOldDataContext = e.OldValue as IVirtualizingAware;
            if (virtualizingAwareOldDataContext != null)
            {
                virtualizingAwareOldDataContext.RenderingStopped(element);
            }

            // Activate the VirtualizingAssignment in case the new data context is an VirtualizingAssignment.
            // This could happen in case the element is updated after it has become visible.
            IVirtualizingAware virtualizingAwareNewDataContext = e.NewValue as IVirtualizingAware;
            if (virtualizingAwareNewDataContext != null)
            {
                virtualizingAwareNewDataContext.RenderingStarted(element);
            }
        }
    }
}
