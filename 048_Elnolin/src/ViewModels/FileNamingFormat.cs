/*
 * File naming orders, each with a localization key for display; the member names spell out all six
 * orderings of Track, Artist and Title, then three two-part orderings. Values are implicit, from 0
 * to 8, so inserting or reordering members shifts every stored number after that point.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum FileNamingFormat
    {
        [LocalizableDescription("IDS_NAME_TRACK_ARTIST_TITLE")]
        TrackArtistTitle,
        [LocalizableDescription("IDS_NAME_TRACK_TITLE_ARTIST")]
        TrackTitleArtist,
        [LocalizableDescription("IDS_NAME_ARTIST_TITLE_TRACK")]
        ArtistTitleTrack,
        [LocalizableDescription("IDS_NAME_ARTIST_TRACK_TITLE")]
        ArtistTrackTitle,
        [LocalizableDescription("IDS_NAME_TITLE_TRACK_ARTIST")]
        TitleTrackArtist,
        [LocalizableDescription("IDS_NAME_TITLE_ARTIST_TRACK")]
        TitleArtistTrack,
        [LocalizableDescription("IDS_NAME_ARTIST_TITLE")]
        ArtistTitle,
        [LocalizableDescription("IDS_NAME_TITLE_ARTIST")]
        TitleArtist,
        [LocalizableDescription("IDS_NAME_TRACK_TITLE")]
        TrackTitle,
    }
}
