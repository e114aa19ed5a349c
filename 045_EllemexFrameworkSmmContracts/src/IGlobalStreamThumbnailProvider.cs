namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Gives the thumbnails of media objects as streams.
    /// </summary>
    public interface IGlobalStreamThumbnailProvider
    {
    }
}
