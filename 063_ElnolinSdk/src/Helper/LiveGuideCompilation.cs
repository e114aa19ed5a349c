namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Screens of the compilation module of the live guide. 0 means none is set.
    /// </summary>
    public enum LiveGuideCompilation
    {
        None = 0,
        Home
    }
}
