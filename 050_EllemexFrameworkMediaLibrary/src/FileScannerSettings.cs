namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Limits of the file scanner: files below the small sizes are left out of the library; the
    /// Windows libraries are scanned when IncludeWindowsLibrary is set.
    /// </summary>
    public class FileScannerSettings
    {
        public FileScannerSettings(int smallImageSize, int smallMusicSize, int smallVideoSize, bool includeWindowsLibrary)
        {
            SmallImageSize = smallImageSize;
            SmallMusicSize = smallMusicSize;
            SmallVideoSize = smallVideoSize;
            IncludeWindowsLibrary = includeWindowsLibrary;
        }

        public int SmallImageSize { get; private set; }

        public int SmallMusicSize { get; private set; }

        public int SmallVideoSize { get; private set; }

        public bool IncludeWindowsLibrary { get; private set; }
    }
}
