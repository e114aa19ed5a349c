/*
 * Maps a UPnP class string to Image, Audio or Video by testing it against the three item base
 * classes, ignoring case. Null, empty or any other class gives None. The instance Convert lets the
 * class serve as a metadata value converter, where any value that is not a string also gives None.
 */
using System;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.SmmBasics.Helper
{
    /// <summary>
    /// Turns a UPnP media class ("object.item.imageItem.photo", "object.item.audioItem.musicTrack",
    /// "object.item.videoItem.movie", ...) into the media kind. Any other class is None.
    /// </summary>
    public class UPnPMediaClassToMediaKindConverter : IMetadataValueConverter
    {
        private const string ImageItem = "object.item.imageItem";
        private const string AudioItem = "object.item.audioItem";
        private const string VideoItem = "object.item.videoItem";

        public object Convert(object value)
        {
            return Convert(value as string);
        }

        public static MediaKind Convert(string upnpMediaClass)
        {
            if (string.IsNullOrEmpty(upnpMediaClass))
            {
                return MediaKind.None;
            }
            if (IsClass(upnpMediaClass, ImageItem))
            {
                return MediaKind.Image;
            }
            if (IsClass(upnpMediaClass, AudioItem))
            {
                return MediaKind.Audio;
            }
            if (IsClass(upnpMediaClass, VideoItem))
            {
                return MediaKind.Video;
            }
            return MediaKind.None;
        }

        // The class itself or one derived from it ("object.item.imageItem.photo").
        private static bool IsClass(string upnpMediaClass, string baseClass)
        {
            // The added dot keeps a class such as "object.item.imageItemX" from counting as an
            // image, while "OBJECT.ITEM.IMAGEITEM" still does.
            return upnpMediaClass.Equals(baseClass, StringComparison.OrdinalIgnoreCase)
                || upnpMediaClass.StartsWith(baseClass + ".", StringComparison.OrdinalIgnoreCase);
        }
    }
}
