namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Where the value of a stored property came from.
    /// </summary>
    public enum PropertySource
    {
        MediaAgent,
        Replaced,
    }
}
