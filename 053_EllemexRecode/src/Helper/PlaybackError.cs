/*
 * Start-time, running and editing-engine results of playback, with Ok as 0 and the default value.
 */
namespace Ellemex.Recode.Helper
{
    public enum PlaybackError
    {
        Ok,
        PlaybackStartFileNotFound,
        PlaybackStartFileLocked,
        PlaybackStartAccessDenied,
        PlaybackStartFileCorrupt,
        PlaybackStartNoAudioDevice,
        PlaybackRunningFileCorrupt,
        PlaybackRunningFileNotFound,
        GeneralEditingEngineError,
        EditingEngineFileLoadingSuccess,
        PlaybackRunningInsufficientVideoMemory
    }
}
