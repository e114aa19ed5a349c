/*
 * Declares the enumerations shared by the view models: playlist kinds, view modes, smart-album
 * date filters and groupings, star-level matching, search-stack actions, tag kinds and thumbnail
 * update bits. Members of several of them carry attributes, either a pack URI to an icon image or
 * a string resource key.
 */
using System;
using Ellemex.Library;
using Elnolin.Sdk.Helper;

namespace MiniHub.ViewModels;

public enum MusicPlaylistType
{
    /// <summary>
    /// The explicit values are not contiguous, so an integer cast to this enum matches a member
    /// only for -3 to 0, 3, 4 or 11; Enum.IsDefined returns false for 1 or 5.
    /// </summary>
    [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/star_hover_32.png")] Rated = -3,
    [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_smart_playlist_32.png")] RecentlyAdded = -2,
    [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_smart_playlist_32.png")] RecentlyPlayed = -1,
    /// <summary>
    /// Being zero, Normal is the default value of an unset field of this type.
    /// </summary>
    [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_playlist_32.png")] Normal = 0,
    [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_marked_32.png")] Marked = 3,
    [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_playlist_32.png")] External = 4,
    [ImageUri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_playlist_32.png")] MusicImportedList = 11,
}

public enum PlaceViewMode { Stack, Detail }
public enum RecentlyMovieSmartAlbumFilter
{
    [LocalizableDescription("IDS_LAST_MONTH")] LastMonth,
    [LocalizableDescription("IDS_LAST_TWO_MONTHS")] Last2Months,
    [LocalizableDescription("IDS_LAST_SIX_MONTHS")] Last6Months,
    [LocalizableDescription("IDS_LAST_YEAR")] LastYear,
    [LocalizableDescription("IDS_LAST_TWO_YEARS")] Last2Years
}

public enum RecentlySmartAlbumGroupingMode
{
    [LocalizableDescription("IDS_GROUPNAME_TODAY")] Today,
    [LocalizableDescription("IDS_GROUPNAME_YESTERDAY")] Yesterday,
    [LocalizableDescription("IDS_LAST_WEEK")] LastWeek,
    [LocalizableDescription("IDS_LAST_TWO_WEEKS")] Last2Weeks,
    [LocalizableDescription("IDS_LAST_FOUR_WEEKS")] Last4Weeks,
}

public enum SceneTagViewMode { Stack, Detail }

public enum SearchStackControl
{
    None = 0,
    HideSelection = 1,
    GoBack = 2
}

public enum SmartAlbumStarLevel
{
    [LocalizableDescription("IDS_ONLY")] Only,
    [LocalizableDescription("IDS_OR_HIGHER")] Higher,
}

public enum TagKind
{
    Undefined = 0,
    Tag = 1,
    Person = 2,
    Place = 3,
}

[Flags]
internal enum ThumbnailFlags
{
    /// <summary>
    /// Dirty is zero, meaning no update bits are set; UpdateSmall | UpdateNormal gives 3 and asks
    /// for both sizes.
    /// </summary>
    Dirty = 0,
    UpdateSmall = 1,
    UpdateNormal = 2,
}
