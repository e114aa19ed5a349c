/*
 * Device content filter choices, each tied to a localization key for its display text.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum DeviceContentType
    {
        [LocalizableDescription("IDS_PHOTOS_AND_VIDEOS")]
        PhotosAndVideos,
        [LocalizableDescription("IDS_PHOTOS")]
        Photos,
        [LocalizableDescription("IDS_VIDEOS")]
        Videos,
    }
}
