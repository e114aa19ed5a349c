/*
 * Keys for metadata values read through IMetadata.GetProperty: file, video, audio and music tag
 * fields. Values are implicit, running from FileName = 0 to ProductionYear = 25, so order matters
 * wherever they are stored.
 */
namespace Ellemex.Recode.Helper.Metadata
{
    public enum Property
    {
        FileName,
        FileSize,
        FileFormat,
        FolderPath,
        LastModified,
        Duration,
        VideoCodec,
        VideoBitRate,
        VideoMaxBitrate,
        VideoBitRateMode,
        Resolution,
        FrameRate,
        ScanType,
        AspectRatio,
        PixelAspectRatio,
        AudioCodec,
        AudioBitRate,
        AudioMaxBitRate,
        AudioBitRateMode,
        AudioChannels,
        AudioSampleRate,
        Album,
        Artist,
        TrackNumber,
        Genre,
        ProductionYear
    }
}
