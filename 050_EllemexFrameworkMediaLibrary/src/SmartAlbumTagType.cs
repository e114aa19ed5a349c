namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Smart album tag type
    /// </summary>
    public enum SmartAlbumTagType
    {
        /// <summary>
        /// Unused
        /// </summary>
        None = 0,

        /// <summary>
        /// Normal tag
        /// </summary>
        NormalTag = 1,

        /// <summary>
        /// Person tag
        /// This will NOT be stored persistently. It is only an indicater for the smart albums editor to convert user name display into person tag.
        /// </summary>
        PersonTag = 2,

        /// <summary>
        /// GeoTag
        /// This will NOT be stored persistently. It is only an indicater for the smart albums editor to convert user name display into Place tag.
        /// </summary>
        GeoTag = 3,

        /// <summary>
        /// An excluded tag (before the upgrade that moved exclusion into the tag state).
        /// </summary>
        Exclude = 4,

        /// <summary>
        /// Same as <see cref="NormalTag"/>.
        /// </summary>
        Tag = NormalTag
    }
}
