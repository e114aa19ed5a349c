namespace Elnolin.Sdk.Helper.General
{
    /// <summary>
    /// This enumeration represents the second level
    /// of the <see cref="MediaInformationProvider"/>.
    /// </summary>
    public enum LevelTwo
    {
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
        // One has to modify the index managed by MediaInformationProvider
        // after add/delete a new enum here.
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!

        None = 0,
        /// <summary>
        /// This enum shares its name with the LevelTwo enums in other namespaces, so qualify it
        /// where those namespaces are imported together.
        /// </summary>
        ChangeOption = 1,
        DeviceSettings = 2
    }
}
