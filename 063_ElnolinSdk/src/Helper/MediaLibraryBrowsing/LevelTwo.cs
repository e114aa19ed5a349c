namespace Elnolin.Sdk.Helper.MediaLibraryBrowsing
{
    /// <summary>
    /// This enumeration represents the second level.
    /// of the <see cref="MediaInformationProvider"/>
    /// </summary>
    public enum LevelTwo
    {
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
        // One has to modify the index managed by MediaInformationProvider
        // after add/delete a new enum here.
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!

        None = 0,
        /// <summary>
        /// Each member must also be registered in the index before it can be used as a second-level
        /// key.
        /// </summary>
        SwitchViews = 1,
        OpenOrImport = 2,
        CreateNew = 3,
        AddTo = 4,
        MetadataManager = 5,
        MetaData = MetadataManager,
        FileManager = 6,
        HandoverTo = 7,
        PhotoEdit = 8,
        More = 9,
        PlayTo = 10,
        CopyTo = 11,
        Playback = 12,
        /// <summary>
        /// The last value is the current maximum.
        /// </summary>
        Search = 13,
        // The callers' names below, with numbers after the last (their original values are unknown).
        TVShow = 14,
        SmartALbum = 15,
        RightSidebar = 16
    }
}
