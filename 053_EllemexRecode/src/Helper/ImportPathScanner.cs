/*
 * Turns the paths a user gives into importable media of one media type. Scan chooses per type
 * between collecting files by extension and finding disc folders, then merges what it finds. File
 * types go through ExtensionsFor and AddFiles, which take a file as it stands or search a folder
 * with all its subfolders. Disc types go through AddDiscFolder, which climbs from a structure
 * folder up to the disc folder above it. ImportHelper also uses the public extension arrays for
 * its dialog filter and checks, so the entries carry the leading dot that Path.GetExtension
 * returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Finds the media of a type under the paths given: media files (folders are searched with
    /// their subfolders) or video discs (a drive or folder holding VIDEO_TS or BDMV/index.bdmv).
    /// </summary>
    public static class ImportPathScanner
    {
        public static readonly string[] SupportedVideoExtensions =
        {
            ".mp4", ".m4v", ".mkv", ".avi", ".mov", ".wmv", ".asf", ".mpg", ".mpeg", ".m2v", ".vob", ".ts", ".mts", ".m2ts", ".flv", ".webm", ".3gp", ".divx", ".ogv"
        };

        public static readonly string[] SupportedAudioExtensions =
        {
            ".mp3", ".wav", ".wma", ".aac", ".m4a", ".flac", ".ogg", ".ac3", ".aiff", ".aif", ".mp2"
        };

        public static readonly string[] SupportedSubtitleExtensions =
        {
            ".srt", ".sub", ".ssa", ".ass", ".idx", ".smi", ".vtt"
        };

        /// <summary>
        /// The media of the given type under the paths. For the file types the files with a
        /// supported extension; for disc types the folders that hold the disc's structure.
        /// </summary>
        public static string[] Scan(MediaSourceType mediaType, IEnumerable<string> paths)
        {
            var found = new List<string>();
            // Null or empty entries are skipped, and a path that is neither an existing file nor a
            // folder adds nothing.
            foreach (var path in paths.Where(p => !string.IsNullOrEmpty(p)))
            {
                switch (mediaType)
                {
                    case MediaSourceType.DvdDisc:
                    case MediaSourceType.DvdVideo:
                    case MediaSourceType.DvdFileStructure:
                    case MediaSourceType.MediaSourceDVDVideo:
                        AddDiscFolder(found, path, "VIDEO_TS", "VIDEO_TS");
                        break;
                    case MediaSourceType.BDDisc:
                    case MediaSourceType.AVCHD:
                    case MediaSourceType.MediaSourceBDBDVideo:
                        AddDiscFolder(found, path, "BDMV", Path.Combine("BDMV", "index.bdmv"));
                        break;
                    default:
                        AddFiles(found, path, ExtensionsFor(mediaType));
                        break;
                }
            }
            // Paths that differ only in case count once, for example a file given directly that is
            // found again inside a given folder.
            return found.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        }

        private static IEnumerable<string> ExtensionsFor(MediaSourceType mediaType)
        {
            switch (mediaType)
            {
                case MediaSourceType.AudioFile:
                case MediaSourceType.MediaSourceAudio:
                case MediaSourceType.MusicOnlyFile:
                case MediaSourceType.MediaFile:
                    return SupportedAudioExtensions;
                case MediaSourceType.VideoFile:
                case MediaSourceType.VIDEO:
                case MediaSourceType.AVMMediaFile:
                    return SupportedVideoExtensions;
                default:
                    // Any other type accepts both video and audio extensions.
                    return SupportedVideoExtensions.Concat(SupportedAudioExtensions);
            }
        }

        private static void AddFiles(List<string> found, string path, IEnumerable<string> extensions)
        {
            // Matching ignores case, so "CLIP.MKV" counts as ".mkv".
            Func<string, bool> supported = file => extensions.Contains(Path.GetExtension(file), StringComparer.OrdinalIgnoreCase);
            if (File.Exists(path))
            {
                if (supported(path))
                {
                    found.Add(path);
                }
            }
            else if (Directory.Exists(path))
            {
                // Each folder's hits are sorted by name, ignoring case, instead of kept in the
                // order the file system enumerates them.
                found.AddRange(Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories).Where(supported).OrderBy(f => f, StringComparer.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Adds the disc folder for a path that is the disc folder, its structure folder
        /// (VIDEO_TS, BDMV) or a file in that folder.
        /// </summary>
        private static void AddDiscFolder(List<string> found, string path, string structureFolder, string marker)
        {
            // A file stands for its folder: D:\Movie\VIDEO_TS\VTS_01_0.VOB starts the search at
            // D:\Movie\VIDEO_TS.
            var folder = File.Exists(path) ? Path.GetDirectoryName(path) : path;
            while (!string.IsNullOrEmpty(folder))
            {
                // For D:\Movie\VIDEO_TS, the path D:\Movie\VIDEO_TS\VIDEO_TS is absent and the
                // folder is named VIDEO_TS, so the search moves up to D:\Movie, which holds
                // VIDEO_TS and is added. For Blu-ray the marker is BDMV\index.bdmv, so a BDMV
                // folder without that file is not taken.
                if (File.Exists(Path.Combine(folder, marker)) || Directory.Exists(Path.Combine(folder, marker)))
                {
                    found.Add(folder);
                    return;
                }
                // Only a folder named like the structure folder may be climbed out of; any other
                // folder without the marker ends the search with nothing added.
                if (!string.Equals(Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar)), structureFolder, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                // The trailing separator is trimmed first, so that D:\Movie\VIDEO_TS\ gives the
                // parent D:\Movie and not D:\Movie\VIDEO_TS again.
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            }
        }
    }
}
