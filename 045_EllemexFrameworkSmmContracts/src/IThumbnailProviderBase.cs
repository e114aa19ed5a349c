namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// What every thumbnail provider does.
    /// </summary>
    public interface IThumbnailProviderBase
    {
    }
}
