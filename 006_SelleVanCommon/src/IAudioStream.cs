/*
 * Extends IMediaStream with an audio stream's duration, format, sampling rate, channels and bit
 * rate, all readable and writable.
 */
namespace SelleVan.Common
{
    /// <summary>
    /// An audio stream's details.
    /// </summary>
    public interface IAudioStream : IMediaStream
    {
        VMDDuration Duration { get; set; }
        VMDStreamFormat StreamFormat { get; set; }
        VMDSamplingRate SamplingRate { get; set; }
        VMDAudioChannel AudioChannel { get; set; }
        VMDBitrate BitRate { get; set; }
    }
}
