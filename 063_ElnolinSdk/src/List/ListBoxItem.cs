/*
 * Defines a list row that holds its own selection flag and tells its bound item when the binding
 * changes. When IsSelected takes a new value, the property's change callback raises a bubbling
 * IsSelectedChanged routed event, which the CLR event wraps. When DataContext changes, the item
 * losing the row is notified first, then the item gaining it. For UI automation, the row takes its
 * automation id from its current DataContext, and it offers itself as the drop target.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.List
{
    public class ListBoxItem : System.Windows.Controls.ContentControl, IDropTargetItem
    {
        /// <summary>
        /// Bubbling, so a handler on an enclosing element receives this event from every row
        /// beneath it.
        /// </summary>
        public static readonly RoutedEvent IsSelectedChangedEvent = EventManager.RegisterRoutedEvent("IsSelectedChanged", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(ListBoxItem));
        /// <summary>
        /// Default false; AffectsMeasure makes a change remeasure the row. WPF calls the callback
        /// only when the effective value changes, so setting true twice raises IsSelectedChanged
        /// once.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(ListBoxItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure, (sender, e) => ((ListBoxItem)sender).OnIsSelectedChanged(), null));

        static ListBoxItem()
        {
            // Makes the theme look up a style keyed by this type instead of falling back to the
            // ContentControl style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ListBoxItem), new FrameworkPropertyMetadata(typeof(ListBoxItem)));
        }

        /// <summary>
        /// Exposed as a plain EventHandler, yet the routed event is registered with
        /// EventHandler&lt;RoutedEventArgs&gt;; the handler is made over again in that type from its
        /// target and method, so RemoveHandler finds what AddHandler added.
        /// </summary>
        public event EventHandler IsSelectedChanged
        {
            add
            {
                this.AddHandler(ListBoxItem.IsSelectedChangedEvent, Delegate.CreateDelegate(typeof(EventHandler<RoutedEventArgs>), value.Target, value.Method));
            }
            remove
            {
                this.RemoveHandler(ListBoxItem.IsSelectedChangedEvent, Delegate.CreateDelegate(typeof(EventHandler<RoutedEventArgs>), value.Target, value.Method));
            }
        }

        public bool IsSelected
        {
            get
            {
                return (bool)this.GetValue(ListBoxItem.IsSelectedProperty);
            }
            set
            {
                this.SetValue(ListBoxItem.IsSelectedProperty, value);
            }
        }

        private void OnIsSelectedChanged()
        {
            this.RaiseEvent(new RoutedEventArgs(ListBoxItem.IsSelectedChangedEvent));
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == FrameworkElement.DataContextProperty)
            {
                // A side that is null or not IVirtualizingAware is skipped, so binding from null
                // only calls RenderingStarted and unbinding to null only calls RenderingStopped.
                if (e.OldValue is IVirtualizingAware oldValue)
                    oldValue.RenderingStopped(this);
                if (e.NewValue is IVirtualizingAware newValue)
                    newValue.RenderingStarted(this);
            }
            base.OnPropertyChanged(e);
        }

        public object TargetItem
        {
            get
            {
                // The row container itself, not its DataContext, is the drop target.
                return this;
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Checked in order, so a DataContext that is both an IMediaItem and an
            // IAutomationPeerInfo gets its FileName as id; the id is set again each time a peer is
            // built.
            if (this.DataContext is IMediaItem mediaItem)
            {
                AutomationProperties.SetAutomationId(this, mediaItem.FileName);
            }
            else if (this.DataContext is System.Windows.Data.CollectionViewGroup group)
            {
                // Group rows use the group name; a null Name gets the fallback
                // text.
                AutomationProperties.SetAutomationId(this, group.Name?.ToString() ?? "MH No Setting");
            }
            else if (this.DataContext is IAutomationPeerInfo peerInfo)
            {
                AutomationProperties.SetAutomationId(this, peerInfo.AutomationId);
            }
            else
            {
                AutomationProperties.SetAutomationId(this, this.DataContext != null ? this.DataContext.ToString() : "MH No Setting");
            }
            return new CustomAutomationPeer((object)this, AutomationControlType.ListItem);
        }
    }
}
