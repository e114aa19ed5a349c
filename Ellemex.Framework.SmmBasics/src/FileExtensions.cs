using System;
using System.Collections.Generic;
using System.IO;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// The media kind of a file by its extension.
    /// </summary>
    public static class FileExtensions
    {
        /// <summary>
        /// Whether the system is Windows 7 (NT 6.1) or later, which has the shell's libraries.
        /// </summary>
        public static bool IsAtLeastWin7
        {
            get
            {
                var os = Environment.OSVersion;
                return os.Platform == PlatformID.Win32NT && os.Version >= new Version(6, 1);
            }
        }

        private static readonly Dictionary<string, MediaKind> kinds = Build();

        /// <summary>
        /// The kind of a path or an extension (with its dot); None for any other extension.
        /// </summary>
        public static MediaKind GuessMediaKindByExtension(string pathOrExtension)
        {
            if (string.IsNullOrEmpty(pathOrExtension))
            {
                return MediaKind.None;
            }
            string extension = pathOrExtension.StartsWith(".", StringComparison.Ordinal) && pathOrExtension.IndexOfAny(new[] { '\\', '/' }) < 0
                ? pathOrExtension
                : Path.GetExtension(pathOrExtension);
            MediaKind kind;
            return extension != null && kinds.TryGetValue(extension, out kind) ? kind : MediaKind.None;
        }

        /// <summary>
        /// True for a path or an extension (with its dot) of a media kind the library holds.
        /// </summary>
        public static bool IsSupported(this string pathOrExtension)
        {
            return GuessMediaKindByExtension(pathOrExtension) != MediaKind.None;
        }

        /// <summary>
        /// True for a path or an extension (with its dot) of an audio file.
        /// </summary>
        public static bool IsAudio(this string pathOrExtension)
        {
            return GuessMediaKindByExtension(pathOrExtension) == MediaKind.Audio;
        }

        private static Dictionary<string, MediaKind> Build()
        {
            var result = new Dictionary<string, MediaKind>(StringComparer.OrdinalIgnoreCase);
            foreach (var extension in new[] { ".jpg", ".jpeg", ".jpe", ".png", ".bmp", ".gif", ".tif", ".tiff", ".heic", ".heif", ".webp", ".dng", ".cr2", ".nef", ".arw", ".orf", ".rw2" })
            {
                result[extension] = MediaKind.Image;
            }
            foreach (var extension in new[] { ".mp4", ".m4v", ".mov", ".avi", ".wmv", ".asf", ".mkv", ".mpg", ".mpeg", ".m2ts", ".mts", ".ts", ".vob", ".3gp", ".3g2", ".flv", ".webm", ".dv" })
            {
                result[extension] = MediaKind.Video;
            }
            foreach (var extension in new[] { ".mp3", ".wma", ".wav", ".m4a", ".aac", ".flac", ".ogg", ".aif", ".aiff" })
            {
                result[extension] = MediaKind.Audio;
            }
            return result;
        }
    }
}
