using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.MediaLibrary
{
    /// <summary>
    /// The media kind of a file by its extension, as the library's scanner tells it.
    /// </summary>
    public static class FileExtensions
    {
        public static bool IsVideoFile(string path)
        {
            return Framework.SmmBasics.FileExtensions.GuessMediaKindByExtension(path) == MediaKind.Video;
        }

        public static bool IsMusicFile(string path)
        {
            return Framework.SmmBasics.FileExtensions.GuessMediaKindByExtension(path) == MediaKind.Audio;
        }

        /// <summary>
        /// Whether the library takes files of this extension (given with its dot, or a path).
        /// </summary>
        public static bool IsSupported(string extension)
        {
            return Framework.SmmBasics.FileExtensions.GuessMediaKindByExtension(extension) != MediaKind.None;
        }
    }
}
