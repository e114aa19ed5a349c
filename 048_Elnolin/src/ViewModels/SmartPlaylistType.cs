/*
 * Smart playlist kinds, with Unknown as the zero default.
 */
namespace Elnolin.ViewModels
{
    public enum SmartPlaylistType
    {
        Unknown,
        Rated,
        RecentlyAdded,
        RecentlyPlayed,
    }
}
