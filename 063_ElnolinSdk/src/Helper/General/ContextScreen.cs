namespace Elnolin.Sdk.Helper.General
{
    /// <summary>
    /// This enumeration represents the content of the screen section
    /// of the <see cref="MediaInformationProvider"/>.
    /// </summary>
    public enum ContextScreen
    {
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
        // One has to modify the index managed by MediaInformationProvider
        // after add/delete a new enum here.
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!

        None = 0,
        /// <summary>
        /// None at 0 is the default value of an unset field; real screens start at 1.
        /// </summary>
        MainScreen = 1,
        OptionScreen = 2,
        /// <summary>
        /// The index must change with any member added here.
        /// </summary>
        DeviceSettingScreen = 3
    }
}
