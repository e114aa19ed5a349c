namespace SelleVan.Common
{
    /// <summary>
    /// Window messages a window procedure hook tests for (040's main window).
    /// </summary>
    public enum WM
    {
        GETMINMAXINFO = 0x0024,
        COPYDATA = 0x004A,
    }
}
