using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Describes the sort mode of a smart playlist.
    /// </summary>
    public enum SmartPlaylistSortMode
    {
        /// <summary>
        /// These numbers differ from PlaylistSortMode, so values can't be cast from one enum to the
        /// other.
        /// </summary>
        [LocalizableDescription("IDS_DATE")]
        Date = 0,

        [LocalizableDescription("IDS_NAME")]
        Name = 1,

        [LocalizableDescription("IDS_TYPE")]
        Type = 2,
    }
}
