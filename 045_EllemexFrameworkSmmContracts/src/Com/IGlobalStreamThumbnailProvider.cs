namespace Ellemex.Framework.SmmContracts.Com
{
    /// <summary>
    /// The COM face of the stream thumbnail provider.
    /// </summary>
    public interface IGlobalStreamThumbnailProvider
    {
    }
}
