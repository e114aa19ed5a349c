namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Folder changed type
    /// </summary>
    public enum FolderChangedType
    {
        /// <summary>
        /// Folder added
        /// </summary>
        Added = 0,

        /// <summary>
        /// Folder deleted
        /// </summary>
        Deleted = 1
    }
}
