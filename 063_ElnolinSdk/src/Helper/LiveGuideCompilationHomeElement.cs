namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Tracked elements of the compilation home screen. 0 means none is set.
    /// </summary>
    public enum LiveGuideCompilationHomeElement
    {
        None = 0,
        IndexId
    }
}
