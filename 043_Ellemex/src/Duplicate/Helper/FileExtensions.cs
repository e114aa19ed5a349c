namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// The kind of a file by its extension: the library's own table (Ellemex.MediaLibrary), with
    /// the image test that the duplicate finder adds (a supported file that is neither video nor
    /// music).
    /// </summary>
    public static class FileExtensions
    {
        public static bool IsVideoFile(string path)
        {
            return Ellemex.MediaLibrary.FileExtensions.IsVideoFile(path);
        }

        public static bool IsMusicFile(string path)
        {
            return Ellemex.MediaLibrary.FileExtensions.IsMusicFile(path);
        }

        public static bool IsImageFile(this string path)
        {
            return IsSupported(System.IO.Path.GetExtension(path)) && !IsVideoFile(path) && !IsMusicFile(path);
        }

        public static bool IsSupported(string extension)
        {
            return Ellemex.MediaLibrary.FileExtensions.IsSupported(extension);
        }
    }
}
