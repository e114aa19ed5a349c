/*
 * Movie smart album kinds, with Unknown as the zero default.
 */
namespace Elnolin.ViewModels
{
    public enum MovieSmartAlbumType
    {
        Unknown,
        Marked,
        Rated,
        RecentlyAdded,
        RecentlyWatched,
        RecentlyReleased,
    }
}
