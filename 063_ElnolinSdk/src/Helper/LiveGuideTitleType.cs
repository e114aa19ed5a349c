namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Title (screen) of a live guide step.
    /// </summary>
    public enum LiveGuideTitleType
    {
        // The callers' names, numbered from 1 (their original values are unknown; 0 stays free for none).
        DeviceSettings = 1
    }
}
