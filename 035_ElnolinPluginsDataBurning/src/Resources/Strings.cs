/*
 * Exposes each localized string of the plugin as a static read-only property, so code can refer to
 * it by name. Every getter takes the matching key from StringId, hands it to
 * StringLoader.LoadString from the SDK, and returns whatever that call gives. No value is stored
 * in this class: each read performs a fresh lookup, so the text is whatever the loader returns at
 * that moment. The properties mirror StringId one to one and in the same order, so adding a string
 * means adding a constant there and a property here.
 */
namespace Elnolin.Plugins.DataBurning.Resources
{
    using System.Diagnostics.CodeAnalysis;
    using Elnolin.Sdk.Resources;

    /// <summary>
    /// Static and internal: there is no instance state, and only code inside this assembly, such as
    /// FolderPathToFolderHierarchyConverter, reads these properties.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Every property carries this attribute so that code analysis does not report the getter
        /// under CA1811 as private code with no callers; it changes nothing at run time.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_TITLE
        {
            // The getter passes the key constant rather than a literal, so the key text lives only
            // in StringId and the two files stay in step.
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_TITLE); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_TOP_LEVEL
        {
            // FolderPathToFolderHierarchyConverter returns this text for a null or empty folder
            // path, so this is what the binding displays for the root level.
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_TOP_LEVEL); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_CONTENT_HEADER
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_CONTENT_HEADER); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_DEVICE_HEADER
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_DEVICE_HEADER); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_NO_DEVICES_AVAILABLE
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_NO_DEVICES_AVAILABLE); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_BURN_SUCCESSFUL
        {
            // BURN_SUCCESSFUL and BURN_NOT_SUCCESSFUL are two separate lookups; nothing here picks
            // between them, and the caller chooses which one to read.
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_BURN_SUCCESSFUL); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_BURN_NOT_SUCCESSFUL
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_BURN_NOT_SUCCESSFUL); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_DISC_NOT_WRITABLE
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_DISC_NOT_WRITABLE); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_DISC_NOT_ERASABLE
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_DISC_NOT_ERASABLE); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_BURN_USER_ABORT
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_BURN_USER_ABORT); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_SELECT_FILES
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_SELECT_FILES); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_LEAVE_MESSAGE
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_LEAVE_MESSAGE); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_LOOKING_FOR_ADVANCED_BURN_FEATURES
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_LOOKING_FOR_ADVANCED_BURN_FEATURES); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_ERROR_DISC_FORMAT_IS_INCOMPATIBLE
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_ERROR_DISC_FORMAT_IS_INCOMPATIBLE); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_STARTPAGE_TASK
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_STARTPAGE_TASK); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_STARTPAGE_TASK_TOOLTIP
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_STARTPAGE_TASK_TOOLTIP); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_ABORT_WARNING
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_ABORT_WARNING); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_DATABURNINGPLUGIN_CANCEL_BURN_CAPTION
        {
            get { return StringLoader.LoadString(StringId.IDS_DATABURNINGPLUGIN_CANCEL_BURN_CAPTION); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_ADD_CONTENT
        {
            // IDS_ADD_CONTENT and IDS_BURNING_ROM_APP_OPEN drop the plugin prefix in both the
            // property name and the key, matching StringId exactly; the property name and the
            // constant must stay identical for the mirror to hold.
            get { return StringLoader.LoadString(StringId.IDS_ADD_CONTENT); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_BURNING_ROM_APP_OPEN
        {
            // Last of the properties; each getter has the same one-line form, so a new string
            // follows this pattern with its own attribute and StringId constant.
            get { return StringLoader.LoadString(StringId.IDS_BURNING_ROM_APP_OPEN); }
        }   
    }
}
