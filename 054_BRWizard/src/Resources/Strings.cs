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

        /// <summary>
        /// Gets string out of resource IDS_BRW_START
        /// </summary>
        public static string IDS_BRW_START => StringLoader.LoadString(@"IDS_BRW_START");

        /// <summary>
        /// Gets string out of resource IDS_BRW_CANCEL
        /// </summary>
        public static string IDS_BRW_CANCEL => StringLoader.LoadString(@"IDS_BRW_CANCEL");

        /// <summary>
        /// Gets string out of resource IDS_BRW_INCLUDE_CONTENTS
        /// </summary>
        public static string IDS_BRW_INCLUDE_CONTENTS => StringLoader.LoadString(@"IDS_BRW_INCLUDE_CONTENTS");

        /// <summary>
        /// Gets string out of resource IDS_BRW_FULL_BACKUP
        /// </summary>
        public static string IDS_BRW_FULL_BACKUP => StringLoader.LoadString(@"IDS_BRW_FULL_BACKUP");
    }
}
