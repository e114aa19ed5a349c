using System.Configuration;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Settings kept apart from the view options: the program version that ran last (a new one
    /// turns the live guide on once) and whether the similar-image detection is offered.
    /// </summary>
    public sealed class CommonSettings : ApplicationSettingsBase
    {
        private static readonly CommonSettings instance = (CommonSettings)Synchronized(new CommonSettings());

        public static CommonSettings Instance
        {
            get { return instance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ApplicationVersion
        {
            get { return (string)this["ApplicationVersion"]; }
            set { this["ApplicationVersion"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsSupportSimilar
        {
            get { return (bool)this["IsSupportSimilar"]; }
            set { this["IsSupportSimilar"] = value; }
        }
    }
}
