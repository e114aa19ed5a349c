namespace Elnolin.ViewModels
{
    /// <summary>
    /// One "send to" target offered for the selection (the SendToTargets of the browsing view
    /// models, made by BrowsingCommands.CreateSendToTargets). The hub's code reads no member of it.
    /// </summary>
    public class CopyToTargetItem
    {
    }
}
