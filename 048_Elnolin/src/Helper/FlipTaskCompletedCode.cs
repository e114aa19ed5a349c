namespace Elnolin.Helper
{
    /// <summary>
    /// How an ImageFlipTask run ended.
    /// </summary>
    public enum FlipTaskCompletedCode
    {
        Successful,
        Failed,
        Canceled
    }
}
