using Elnolin.Sdk.Resources;

namespace BRWizard.Resources
{
    /// <summary>
    /// The wizard's own strings, loaded from the application's resources (a key with no text shows
    /// the key).
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Gets string out of resource IDS_APP_RUN
        /// </summary>
        public static string IDS_APP_RUN => StringLoader.LoadString(@"IDS_APP_RUN");

        /// <summary>
        /// Gets string out of resource IDS_APP_RUN1
        /// </summary>
        public static string IDS_APP_RUN1 => StringLoader.LoadString(@"IDS_APP_RUN1");
    }
}
