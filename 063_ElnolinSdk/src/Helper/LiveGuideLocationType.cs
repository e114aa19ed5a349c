namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Place in the application where a live guide step was opened.
    /// </summary>
    public enum LiveGuideLocationType
    {
        // The callers' names, numbered from 1 (their original values are unknown; 0 stays free for none).
        CopyToMainMenu = 1
    }
}
