// Stand-in for the scan engine's (DupProxy) own table of the file kinds it scans: image, audio and
// video by extension, with camera raw formats counted as images only when the caller asks for them.
using System;
using System.Collections.Generic;
using System.IO;

namespace DupProxy
{
    internal static class MediaKinds
    {
        // The numbers are the caller's FileType: 0 image, 1 audio, 2 video.
        public const int None = -1;
        public const int Image = 0;
        public const int Audio = 1;
        public const int Video = 2;

        private static readonly HashSet<string> images = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".jpg", ".jpeg", ".jpe", ".jfif", ".png", ".bmp", ".dib", ".gif", ".tif", ".tiff", ".ico", ".wdp", ".jxr", ".heic", ".heif", ".webp"
        };

        private static readonly HashSet<string> raws = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".3fr", ".arw", ".cr2", ".cr3", ".crw", ".dcr", ".dng", ".erf", ".kdc", ".mef", ".mos", ".mrw", ".nef", ".nrw", ".orf", ".pef", ".raf", ".raw", ".rw2", ".rwl", ".sr2", ".srf", ".srw", ".x3f"
        };

        private static readonly HashSet<string> audios = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".mp3", ".wav", ".wma", ".aac", ".m4a", ".flac", ".ogg", ".oga", ".aif", ".aiff", ".ape", ".mka", ".opus", ".ac3", ".mid", ".midi"
        };

        private static readonly HashSet<string> videos = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".mp4", ".m4v", ".mov", ".avi", ".wmv", ".asf", ".mkv", ".mpg", ".mpeg", ".m2ts", ".mts", ".ts", ".vob", ".3gp", ".3g2", ".flv", ".webm", ".divx", ".dv"
        };

        public static int KindOf(string path, bool withRaw)
        {
            string ext = Path.GetExtension(path);
            if (string.IsNullOrEmpty(ext))
            {
                return None;
            }
            if (images.Contains(ext) || (withRaw && raws.Contains(ext)))
            {
                return Image;
            }
            if (audios.Contains(ext))
            {
                return Audio;
            }
            if (videos.Contains(ext))
            {
                return Video;
            }
            return None;
        }
    }
}
