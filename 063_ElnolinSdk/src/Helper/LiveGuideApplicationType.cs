namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Application that reports a live guide step.
    /// </summary>
    public enum LiveGuideApplicationType
    {
        // The callers' names, numbered from 1 (their original values are unknown; 0 stays free for none).
        MediaHub = 1
    }
}
