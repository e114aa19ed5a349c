/*
 * Holds the resource keys for the plugin's user-facing strings as compile-time constants, and each
 * key's value equals its own name. Strings passes these keys to the SDK string loader, so each key
 * names the entry that is looked up.
 */
namespace Elnolin.Plugins.DataBurning.Resources
{
    using Elnolin.Sdk.Resources;

    /// <summary>
    /// Internal, so only code in this assembly, such as Strings, reads these keys; being const,
    /// their values are copied into callers when they are compiled.
    /// </summary>
    internal static class StringId
    {
        /// <summary>
        /// Every value repeats its identifier exactly; a typo in a value would look up a different
        /// entry while the code still compiles.
        /// </summary>
        public const string IDS_DATABURNINGPLUGIN_TITLE = "IDS_DATABURNINGPLUGIN_TITLE";
        public const string IDS_DATABURNINGPLUGIN_TOP_LEVEL = "IDS_DATABURNINGPLUGIN_TOP_LEVEL";
        public const string IDS_DATABURNINGPLUGIN_CONTENT_HEADER = "IDS_DATABURNINGPLUGIN_CONTENT_HEADER";
        public const string IDS_DATABURNINGPLUGIN_DEVICE_HEADER = "IDS_DATABURNINGPLUGIN_DEVICE_HEADER";
        public const string IDS_DATABURNINGPLUGIN_NO_DEVICES_AVAILABLE = "IDS_DATABURNINGPLUGIN_NO_DEVICES_AVAILABLE";
        public const string IDS_DATABURNINGPLUGIN_BURN_SUCCESSFUL = "IDS_DATABURNINGPLUGIN_BURN_SUCCESSFUL";
        public const string IDS_DATABURNINGPLUGIN_BURN_NOT_SUCCESSFUL = "IDS_DATABURNINGPLUGIN_BURN_NOT_SUCCESSFUL";
        public const string IDS_DATABURNINGPLUGIN_DISC_NOT_WRITABLE = "IDS_DATABURNINGPLUGIN_DISC_NOT_WRITABLE";
        public const string IDS_DATABURNINGPLUGIN_DISC_NOT_ERASABLE = "IDS_DATABURNINGPLUGIN_DISC_NOT_ERASABLE";
        public const string IDS_DATABURNINGPLUGIN_BURN_USER_ABORT = "IDS_DATABURNINGPLUGIN_BURN_USER_ABORT";
        public const string IDS_DATABURNINGPLUGIN_SELECT_FILES = "IDS_DATABURNINGPLUGIN_SELECT_FILES";
        public const string IDS_DATABURNINGPLUGIN_LEAVE_MESSAGE = "IDS_DATABURNINGPLUGIN_LEAVE_MESSAGE";
        public const string IDS_DATABURNINGPLUGIN_LOOKING_FOR_ADVANCED_BURN_FEATURES = "IDS_DATABURNINGPLUGIN_LOOKING_FOR_ADVANCED_BURN_FEATURES";
        public const string IDS_DATABURNINGPLUGIN_ERROR_DISC_FORMAT_IS_INCOMPATIBLE = "IDS_DATABURNINGPLUGIN_ERROR_DISC_FORMAT_IS_INCOMPATIBLE";
        public const string IDS_DATABURNINGPLUGIN_STARTPAGE_TASK = "IDS_DATABURNINGPLUGIN_STARTPAGE_TASK";
        public const string IDS_DATABURNINGPLUGIN_STARTPAGE_TASK_TOOLTIP = "IDS_DATABURNINGPLUGIN_STARTPAGE_TASK_TOOLTIP";
        public const string IDS_DATABURNINGPLUGIN_ABORT_WARNING = "IDS_DATABURNINGPLUGIN_ABORT_WARNING";
        public const string IDS_DATABURNINGPLUGIN_CANCEL_BURN_CAPTION = "IDS_DATABURNINGPLUGIN_CANCEL_BURN_CAPTION";
        /// <summary>
        /// These two keys lack the IDS_DATABURNINGPLUGIN_ prefix the others share, but they follow
        /// the same rule that the value equals the name.
        /// </summary>
        public const string IDS_ADD_CONTENT = "IDS_ADD_CONTENT";
        public const string IDS_BURNING_ROM_APP_OPEN = "IDS_BURNING_ROM_APP_OPEN";
    }
}
