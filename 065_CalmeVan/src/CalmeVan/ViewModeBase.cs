namespace CalmeVan
{
    /// <summary>
    /// Base of the editor's view models: the shared one of the video tools (NVCommon), which raises
    /// PropertyChanged and releases through Dispose(bool).
    /// </summary>
    public abstract class ViewModeBase : SelleVan.Common.ViewModeBase
    {
    }
}
