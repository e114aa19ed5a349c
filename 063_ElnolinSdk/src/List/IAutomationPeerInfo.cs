namespace Elnolin.Sdk.List
{
    /// <summary>
    /// Use this interface on data sources if they should overwrite the
    /// default's ListViewItemAutomationPeer.AutomationId and
    /// ListViewItemAutomationPeer.Name
    /// </summary>
    public interface IAutomationPeerInfo
    {
        /// <summary>
        /// Gets the automation ID.
        /// </summary>
        string AutomationId { get; }
    }
}
