namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Tracked buttons of the compilation home screen. 0 means none is set.
    /// </summary>
    public enum LiveGuideCompilationHomeButton
    {
        None = 0,
        JumpToExpanded
    }
}
