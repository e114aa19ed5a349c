/*
 * Whether files were added (0) to or removed (1) from a playlist.
 */
namespace Elnolin.Sdk.Helper
{
    public enum PlaylistFilesChangedEvent
    {
        Added = 0,
        Removed
    }
}
