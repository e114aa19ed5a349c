namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Top-level module of the live guide's tracked actions. 0 means none is set.
    /// </summary>
    public enum LiveGuideModule
    {
        None = 0,
        Compilation
    }
}
