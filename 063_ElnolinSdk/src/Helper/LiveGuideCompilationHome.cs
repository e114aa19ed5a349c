namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Kinds of tracked items on the compilation home screen. 0 means none is set.
    /// </summary>
    public enum LiveGuideCompilationHome
    {
        None = 0,
        Button,
        Element
    }
}
