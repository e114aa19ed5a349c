namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// The state of a file's content when it was last read (File.FileState).
    /// </summary>
    public enum FileState
    {
        /// <summary>
        /// The file was read without error.
        /// </summary>
        NoError = 0,

        /// <summary>
        /// The file is here (not offline); the same as no error.
        /// </summary>
        Online = NoError,

        FileCorrupt,

        FileLocked,

        FileNotFound,

        AccessDenied,

        /// <summary>
        /// The file's content is not on this computer (a cloud file not downloaded).
        /// </summary>
        Offline
    }
}
