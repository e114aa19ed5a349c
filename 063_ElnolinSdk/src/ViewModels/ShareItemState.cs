namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// The transfer state of a shared item.
    /// </summary>
    public enum ShareItemState
    {
        None
    }
}
