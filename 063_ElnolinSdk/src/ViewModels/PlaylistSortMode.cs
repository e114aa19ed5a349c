using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Describes the sort mode of a playlist.
    /// </summary>
    public enum PlaylistSortMode
    {
        /// <summary>
        /// Undefined has no LocalizableDescription, unlike the other modes, so it has no display
        /// text.
        /// </summary>
        Undefined = 0,

        [LocalizableDescription("IDS_MANUALLY")]
        Manually = 1,

        [LocalizableDescription("IDS_DATE")]
        Date = 2,

        [LocalizableDescription("IDS_TYPE")]
        Type = 3,

        [LocalizableDescription("IDS_NAME")]
        Name = 4,
    }
}
