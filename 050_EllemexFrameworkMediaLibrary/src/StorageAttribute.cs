namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Values of File.FileAttributes that name how a file is stored.
    /// </summary>
    public enum StorageAttribute
    {
        None = 0,

        /// <summary>
        /// An entry with no file of its own on the disk (FILE_ATTRIBUTE_VIRTUAL).
        /// </summary>
        VirtualFile = 0x10000
    }
}
