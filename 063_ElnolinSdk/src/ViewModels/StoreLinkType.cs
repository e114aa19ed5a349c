namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// How a store link is opened.
    /// </summary>
    public enum StoreLinkType
    {
        None,
        Default,
        Internal,
        VideoPass
    }
}
