/*
 * Holds one shared CompositeCommand for each header-bar action: home, tools, options and key
 * shortcuts. Each is created once in a static readonly field, so all code that reads a given field
 * gets the same instance.
 */
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// 封装一些跟头部菜单有关的命令
    /// </summary>
    static class HeaderBarCommands
    {
        public static readonly CompositeCommand HomeButtonCommand = new CompositeCommand();

        /// <summary>
        /// The Tools menu entries follow. Readonly only stops the fields from being reassigned; the
        /// shared command objects themselves can still change.
        /// </summary>
        public static readonly CompositeCommand ToolsEraseDiscCommand = new CompositeCommand();
        public static readonly CompositeCommand ToolsDiscInfoCommand = new CompositeCommand();
        public static readonly CompositeCommand ToolsFinalizeDiscCommand = new CompositeCommand();
        public static readonly CompositeCommand ToolsMakeCoverCommand = new CompositeCommand();
        public static readonly CompositeCommand ToolsKwikMediaCommand = new CompositeCommand();
        public static readonly CompositeCommand ToolsBurnDiscImageCommand = new CompositeCommand();

        public static readonly CompositeCommand OptionsAppSettingsCommand = new CompositeCommand();
        public static readonly CompositeCommand OptionsRecordingFormatCommand = new CompositeCommand();

        public static readonly CompositeCommand DisplayKeyShortcutsCommand = new CompositeCommand();
    }
}
