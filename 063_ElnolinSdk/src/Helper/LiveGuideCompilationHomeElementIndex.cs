namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Indexed elements of the compilation home screen. 0 means none is set.
    /// </summary>
    public enum LiveGuideCompilationHomeElementIndex
    {
        None = 0,
        CompilationElement
    }
}
