/*
 * Supplies the "add" wording of the photo and video count strings to the inherited counting logic.
 * That logic picks one of these strings from how many images and videos are present.
 */
using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.Converters
{
    /// <summary>
    /// Overrides eight of the base class's nine format strings. When both counts are zero, the base
    /// class's ZeroPhotosZeroVideosFormatString is still used.
    /// </summary>
    public class AddImageVideoCountToStringConverter : ImageVideoCountToStringConverter
    {
        protected override string ManyPhotosManyVideosFormatString => Strings.IDS_ADD_MANY_PHOTOS_MANY_VIDEOS;
        protected override string OnePhotoManyVideosFormatString => Strings.IDS_ADD_ONE_PHOTO_MANY_VIDEOS;
        protected override string ManyPhotosOneVideoFormatString => Strings.IDS_ADD_MANY_PHOTOS_ONE_VIDEO;
        protected override string OnePhotoOneVideoFormatString => Strings.IDS_ADD_ONE_PHOTO_ONE_VIDEO;
        protected override string ZeroPhotosManyVideosFormatString => Strings.IDS_ADD_ZERO_PHOTOS_MANY_VIDEOS;
        protected override string ZeroPhotosOneVideoFormatString => Strings.IDS_ADD_ZERO_PHOTOS_ONE_VIDEO;
        protected override string ManyPhotosZeroVideosFormatString => Strings.IDS_ADD_MANY_PHOTOS_ZERO_VIDEOS;
        protected override string OnePhotoZeroVideosFormatString => Strings.IDS_ADD_ONE_PHOTO_ZERO_VIDEOS;
    }
}
