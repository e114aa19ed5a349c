using System.Configuration;

namespace Elnolin.Plugins.AppStore.Properties
{
    /// <summary>
    /// The store's settings: the store page's address (this machine unless set otherwise), the
    /// folder that downloads go to (the user's, saved) and the web browser's options.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1/appstore/")]
        public string EllemexAppStoreHomePageUrl
        {
            get { return (string)this["EllemexAppStoreHomePageUrl"]; }
        }

        /// <summary>
        /// The folder that products are downloaded to. Unset until the store first starts.
        /// </summary>
        [UserScopedSetting]
        public string DownloadPath
        {
            get { return (string)this["DownloadPath"]; }
            set { this["DownloadPath"] = value; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool WebBrowser_AllowWebBrowserDrop
        {
            get { return (bool)this["WebBrowser_AllowWebBrowserDrop"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool WebBrowser_ScriptErrorsSuppressed
        {
            get { return (bool)this["WebBrowser_ScriptErrorsSuppressed"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool WebBrowser_WebBrowserShortcutsEnabled
        {
            get { return (bool)this["WebBrowser_WebBrowserShortcutsEnabled"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool WebBrowser_IsWebBrowserContextMenuEnabled
        {
            get { return (bool)this["WebBrowser_IsWebBrowserContextMenuEnabled"]; }
        }

        /// <summary>
        /// Whether the store page may open new browser windows.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool WebBrowser_BlockNewWindow
        {
            get { return (bool)this["WebBrowser_BlockNewWindow"]; }
        }
    }
}
