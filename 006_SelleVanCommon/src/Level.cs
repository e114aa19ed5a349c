namespace SelleVan.Common
{
    /// <summary>
    /// Severity of a trace event.
    /// </summary>
    public enum Level
    {
        Information,
        Warning,
        Error
    }
}
