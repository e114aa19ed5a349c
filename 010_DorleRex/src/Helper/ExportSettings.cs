using DorleRex.ViewModels;

namespace DorleRex.Helper
{
    /// <summary>
    /// Export-side names of the recorded audio mix, as stored in a project: they take the recorder's
    /// mix values, so a project reads back the way the recorder wrote it.
    /// </summary>
    public static class ExportSettings
    {
        public enum AudioTrackMixEnum
        {
            System = _NSR_AUDIO_MIXINFO.NSR_AUDIO_OUTPUT_ENABLED,
            Microphone = _NSR_AUDIO_MIXINFO.NSR_AUDIO_INPUT_ENABLED,
            MicSystem = _NSR_AUDIO_MIXINFO.NSR_AUDIO_UNMIXED,
        }
    }
}
