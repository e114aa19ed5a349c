/*
 * Playback and editing outcome codes with explicit int values 0 to 16, so a stored or passed
 * number keeps its meaning if members move. NoError is 0, which is also default(PlaybackError), so
 * an unset value reads as no error.
 */
namespace DorleRex.Helper
{
    public enum PlaybackError : int
    {
        NoError = 0,
        PlaybackStartFileNotFound = 1,
        PlaybackStartFileLocked = 2,
        PlaybackStartAccessDenied = 3,
        PlaybackStartFileCorrupt = 4,
        PlaybackStartNoAudioDevice = 5,
        PlaybackRunningFileCorrupt = 6,
        PlaybackRunningFileNotFound = 7,
        GeneralEditingEngineError = 8,
        EditingEngineFileLoadingSuccess = 9,
        PlaybackRunningInsufficientVideoMemory = 10,
        PlaybackNeedsPlayToSlideshowLicense = 11,
        MPEG2VideoExtensionNotFound = 12,
        HEVCVideoExtensionNotFound = 13,
        VP9VideoExtensionNotFound = 14,
        AV1VideoExtensionNotFound = 15,
        RemoteServerDisableDoubleEscaping = 16
    }
}
