namespace Elnolin.Helper
{
    /// <summary>
    /// How an ImageRotateTask run ended.
    /// </summary>
    public enum RotateTaskCompletedCode
    {
        Successful,
        Failed,
        Canceled
    }
}
