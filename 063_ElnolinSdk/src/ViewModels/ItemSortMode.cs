using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    ///     Which attribute the collection is sorted by
    /// </summary>
    public enum ItemSortMode
    {
        /// <summary>
        /// The items ordered in a own determined way
        /// </summary>
        [LocalizableDescription("IDS_MANUALLY")]
        Manually,

        /// <summary>
        ///     The items are ordered by create date
        /// </summary>
        [LocalizableDescription("IDS_DATE")]
        Date,

        /// <summary>
        ///     The items are ordered by thier name
        /// </summary>
        [LocalizableDescription("IDS_TITLE")]
        Name,

        /// <summary>
        ///     The items are ordered by their type , e.g. image or video
        /// </summary>
        [LocalizableDescription("IDS_TYPE")]
        Type,

        /// <summary>
        /// The items are ordered by there rating
        /// </summary>
        [LocalizableDescription("IDS_SORT_BY_RATING")]
        Rating,

        /// <summary>
        ///     The items are ordered by thier file name
        /// </summary>
        [LocalizableDescription("IDS_NAME")]
        FileName,

        /// <summary>
        /// By folder.
        /// </summary>
        Folder,

        /// <summary>
        /// By file size.
        /// </summary>
        Size,

        // The names the browser's playlist, marked, place and scene tag views use.
        Time = Date,
        Timeline = Date,
        Filetype = Type,
        CreationTime = Date,
        FileCreationTime = Date,
        MimeType = Type,
        FileType = Type,
        Title = Name,
        Filename = FileName,
        Position = Manually,
        PlaylistPosition = Manually,

        // The name the face views use.
        ItemCreationTime = Date,

        // The names the hub's tag, place, movie and TV views use for the same orders.
        NameAscending = Name,
        Alphabetical = Name,
        Ratings = Rating,
        CreationDateAndTime = Date,
        DateCreated = Date,
        DateReleased = Date,
        File = FileName,
        ObjectName = FileName,
        Format = Type,

        // Orders of the hub's views that the modes above don't express: no mode chosen (the
        // source order stays), by cast, by the time added to the album or library (ascending or
        // newest first), the movie and TV views' own default orders, and by transfer date
        // (newest first).
        None = 100,
        Cast,
        DateAdded,
        AddedDescending,
        MovieDefaultSort,
        OrganizingInformationWithDefaultSorted,
        TransDateDesc,
    }
}
