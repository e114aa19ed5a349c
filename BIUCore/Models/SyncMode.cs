/*
 * Lists the two sync modes, Sync and SyncMirror.
 */
namespace BIUCore.Models
{
    public enum SyncMode
    {
        Sync,
        SyncMirror
    }
}
