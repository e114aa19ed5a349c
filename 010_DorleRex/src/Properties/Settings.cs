namespace DorleRex.Properties
{
    /// <summary>
    /// The user settings of the program, kept by the .NET settings store in the user's profile: the
    /// analytics client id made once on first start, and the session count reported with it.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string GAClientId
        {
            get { return (string)this["GAClientId"]; }
            set { this["GAClientId"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0")]
        public int GASessionCount
        {
            get { return (int)this["GASessionCount"]; }
            set { this["GASessionCount"] = value; }
        }
    }
}
