namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Kind of menu from which a live guide step was opened.
    /// </summary>
    public enum LiveGuideMenuItemType
    {
        // The callers' names, numbered from 1 (their original values are unknown; 0 stays free for none).
        TopMenu = 1
    }
}
