/*
 * A content control used as a group host in the list. It is made non-focusable by default, returns
 * itself as the IGroupHost panel, and supplies a plain framework-element automation peer.
 */
#pragma warning disable SA1633
#pragma warning disable CA1707
#pragma warning disable CA1716
#pragma warning disable CA1720
#pragma warning disable CA1707
#pragma warning disable SA1649
#pragma warning disable SA1602
#pragma warning disable CA1010
#pragma warning disable SA1201
namespace Elnolin.Sdk.List
{
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using Ellemex.Library;

    /// <summary>
    /// Groupitem of our ListView class.
    /// </summary>
    public class GroupItem : ContentControl, IGroupHost
    {
        static GroupItem()
        {
            // Defaults Focusable to false for this type, so group containers stay out of keyboard
            // focus unless a style or local value turns it on.
            UIElement.FocusableProperty.OverrideMetadata(typeof(GroupItem), new FrameworkPropertyMetadata(false));
        }

        /// <inheritdoc/>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }

        /// <inheritdoc/>
        FrameworkElement IGroupHost.Panel
        {
            get { return this; }
        }
    }
}
