/*
 * Music transcoding choices; Origin uses the shared IDS_DEVICE_SETTINGS_TRANSCODING_NOT key, and
 * the others use the standard and high quality keys.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum MusicTranscoding
    {
        [LocalizableDescription("IDS_DEVICE_SETTINGS_TRANSCODING_NOT")]
        Origin,
        [LocalizableDescription("IDS_DEVICE_SETTINGS_TRANSCODING_MUSIC_STANDARD_QUALITY")]
        StandardQuality,
        [LocalizableDescription("IDS_DEVICE_SETTINGS_TRANSCODING_MUSIC_HIGH_QUALITY")]
        HighQuality,
    }
}
