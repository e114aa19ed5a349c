/*
 * Extends IMediaStream with an image's resolution, colour depth, format and orientation, all
 * readable and writable.
 */
namespace SelleVan.Common
{
    /// <summary>
    /// An image's details.
    /// </summary>
    public interface IImageStream : IMediaStream
    {
        VMDResolution Resolution { get; set; }
        VMDColorDepth ColorDepth { get; set; }
        VMDStreamFormat StreamFormat { get; set; }
        VMDOrientation Orientation { get; set; }
    }
}
