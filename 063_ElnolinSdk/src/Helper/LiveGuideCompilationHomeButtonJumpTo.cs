namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Targets of the compilation home screen's jump-to button. 0 means none is set.
    /// </summary>
    public enum LiveGuideCompilationHomeButtonJumpTo
    {
        None = 0,
        Burn
    }
}
