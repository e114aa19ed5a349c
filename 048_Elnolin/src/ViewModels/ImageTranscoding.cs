/*
 * Image transcoding targets; Origin shares the IDS_DEVICE_SETTINGS_TRANSCODING_NOT key with the
 * music and video enums.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum ImageTranscoding
    {
        [LocalizableDescription("IDS_DEVICE_SETTINGS_TRANSCODING_NOT")]
        Origin,
        [LocalizableDescription("IDS_DEVICE_SETTINGS_TRANSCODING_PHOTO_JPG")]
        Jpg,
        [LocalizableDescription("IDS_DEVICE_SETTINGS_TRANSCODING_PHOTO_PNG")]
        PNG,
    }
}
