namespace Ellemex.Framework.Burn.ViewModel
{
    /// <summary>
    /// What the action asks the user for through BurnContext.UserInteractionEvent.
    /// </summary>
    public enum UserInteractionInputType
    {
        SelectImageFile,
        InsertMedia,
        ConfirmErase
    }
}
