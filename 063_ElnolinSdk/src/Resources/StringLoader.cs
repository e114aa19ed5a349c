using System.Windows;

namespace Elnolin.Sdk.Resources
{
    /// <summary>
    /// Looks a text up by key in the application's resources (the string tables that the hub and
    /// the plug-ins merge into them) and fills in the product-name placeholders. Without a running
    /// Application, or when no string has the key, the key itself is returned.
    /// </summary>
    public static class StringLoader
    {
        public static string ApplicationName { get; set; } = "Ellemex MediaHome";

        public static string ApplicationNameShort { get; set; } = "MediaHome";

        public static string EllemexMediaHomeName { get; set; } = "Ellemex MediaHome";

        public static string MediaBrowserName { get; set; } = "MediaBrowser";

        public static string BRWizardName { get; set; } = "BRWizard";

        public static string BackItUpName { get; set; } = "Ellemex BackItUp & Burn";

        public static string EllemexBackItUpAndSendIt { get; set; } = "Ellemex BackItUp and SendIt";

        public static string OneDrive { get; set; } = "OneDrive";

        public static string LoadString(string key)
        {
            var application = Application.Current;
            if (application == null || key == null)
            {
                return key;
            }

            var text = application.TryFindResource(key) as string;
            if (text == null)
            {
                return key;
            }

            text = Replace(text, Placeholder.ApplicationName, ApplicationName);
            text = Replace(text, Placeholder.ApplicationNameShort, ApplicationNameShort);
            text = Replace(text, Placeholder.BackItUpName, BackItUpName);
            text = Replace(text, Placeholder.EllemexBackItUpAndSendIt, EllemexBackItUpAndSendIt);
            text = Replace(text, Placeholder.OneDrive, OneDrive);
            return text;
        }

        // A null or empty name leaves its placeholder in the text.
        private static string Replace(string text, string placeholder, string value)
        {
            return string.IsNullOrEmpty(value) ? text : text.Replace(placeholder, value);
        }
    }
}
