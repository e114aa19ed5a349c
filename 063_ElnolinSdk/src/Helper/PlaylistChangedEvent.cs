/*
 * Four kinds of playlist change, with implicit values from 0 to 3.
 */
namespace Elnolin.Sdk.Helper
{
    public enum PlaylistChangedEvent
    {
        Added = 0,
        Removed,
        Renamed,
        Sorted
    }
}
