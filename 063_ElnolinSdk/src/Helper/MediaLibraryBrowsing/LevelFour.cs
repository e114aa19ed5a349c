namespace Elnolin.Sdk.Helper.MediaLibraryBrowsing
{
    /// <summary>
    /// This enumeration represents the fourth level
    /// of the <see cref="MediaInformationProvider"/>.
    /// </summary>
    public enum LevelFour
    {
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
        // One has to modify the index managed by MediaInformationProvider
        // after add/delete a new enum here.
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!

        None = 0,
        Default = None,
        /// <summary>
        /// Each value here is paired with a level-three action, so a new member also needs an entry
        /// in the index.
        /// </summary>
        Timeline = 1,
        Face = 2,
        Place = 3,
        Find = 4,
        Device = 5,
        Albums = 6,
        Artists = 7,
        Genres = 8,
        /// <summary>
        /// The last four members cover music browsing and appear after the general browsing views.
        /// </summary>
        Titles = 9
    }
}
