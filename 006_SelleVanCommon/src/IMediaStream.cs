namespace SelleVan.Common
{
    /// <summary>
    /// One stream of a media file.
    /// </summary>
    public interface IMediaStream
    {
        int StreamIndex { get; set; }
    }
}
