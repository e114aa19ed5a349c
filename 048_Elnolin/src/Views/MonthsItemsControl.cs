using System.Windows.Automation.Peers;
using Elnolin.Sdk.Helper;

namespace Elnolin.Views
{
/// <summary>
/// Reports itself to accessibility tools as a list rather than a plain items control, so screen
/// readers announce the months as list entries.
/// </summary>
public class MonthsItemsControl : System.Windows.Controls.ItemsControl
{
    #region AutomationPeer methods

    /// <summary>
    /// Called when [create automation peer].
    /// </summary>
    /// <returns>An instance of <see cref="CustomAutomationPeer"/>.</returns>
    protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
    {
        return new CustomAutomationPeer(this, AutomationControlType.List);
    }

    #endregion
}
}
