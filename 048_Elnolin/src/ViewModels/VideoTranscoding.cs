/*
 * Video transcoding targets: none, original resolution, or standard, medium or high resolution.
 * Origin shares IDS_DEVICE_SETTINGS_TRANSCODING_NOT with the image and music enums, and
 * OriginalResolution is the only member that takes its key from the IDS_TRANSCODING_SETTINGS_
 * group.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum VideoTranscoding
    {
        [LocalizableDescription("IDS_DEVICE_SETTINGS_TRANSCODING_NOT")]
        Origin,
        [LocalizableDescription("IDS_TRANSCODING_SETTINGS_CONVERT_WITH_ORIGINAL_RESOLUTION")]
        OriginalResolution,
        [LocalizableDescription("IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_STANDARD_RESOLUTION")]
        StandardResolution,
        [LocalizableDescription("IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_MEDIUM_RESOLUTION")]
        MediumResolution,
        [LocalizableDescription("IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_HIGH_RESOLUTION")]
        HighResolution,
    }
}
