/*
 * An ItemsControl that only swaps its automation peer for a CustomAutomationPeer created with the
 * List control type.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.Controls
{
    public class MonthsItemsControl : ItemsControl
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomAutomationPeer(this, AutomationControlType.List);
        }
    }
}
