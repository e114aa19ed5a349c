using System.Windows.Threading;

namespace Elnolin.Sdk.Helper
{
#region Members
    /// <summary> Describes where the data should be taken from. </summary>
    public enum ContentDirectoryActionType
    {
        /// <summary>   This is the native system file access. <c>IHostNative</c> is used. </summary>
        FileSystemType,

        /// <summary>   This is the native media library access. <c>IHostNative</c> is used. </summary>
        MediaLibraryType,

        /// <summary>   This is the remote access to a device via <c>IContentDirectoryService</c>. </summary>
        ContentDirectoryType
    }
#endregion
}
