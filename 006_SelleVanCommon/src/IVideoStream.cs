/*
 * Extends IMediaStream with a video stream's duration, resolution, format, frame rate, aspect
 * ratio, frame structure and bit rate, all readable and writable by implementers.
 */
namespace SelleVan.Common
{
    /// <summary>
    /// A video stream's details.
    /// </summary>
    public interface IVideoStream : IMediaStream
    {
        VMDDuration Duration { get; set; }
        VMDResolution Resolution { get; set; }
        VMDStreamFormat StreamFormat { get; set; }
        VMDFrameRate FrameRate { get; set; }
        VMDAspectRatio AspectRatio { get; set; }
        VMDFrameStruct FrameStruct { get; set; }
        VMDBitrate BitRate { get; set; }
    }
}
