namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// View mode reported with a live guide step; Undefined when the step names none.
    /// </summary>
    public enum LiveGuideViewMode
    {
        Undefined = 0
    }
}
