namespace SelleVan.Common
{
    /// <summary>
    /// Trace configuration: makes the listener that a named trace writes to.
    /// </summary>
    public interface IConfig
    {
        IListener CreateListener(string name);
    }
}
