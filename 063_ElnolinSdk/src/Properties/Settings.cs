/*
 * Holds the SDK's per-user settings in the .NET ApplicationSettingsBase store: map server
 * addresses, whether those addresses come from a server, flags for dialogs the user suppressed,
 * external playlist refresh timing and chunk size, and a stored token. All code goes through the
 * one synchronized Default instance. Each property reads and writes the base class's indexer under
 * its own name.
 */
using System;
using System.Configuration;

namespace Elnolin.Sdk.Properties
{
    /// <summary>
    /// The SDK's user settings (map servers, dialogs not to show again, external playlists).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes from several threads go through
        /// one lock; the field is created once, when the class is initialized.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Changes made through Default stay in memory until Save is called on it; this class never
        /// calls Save.
        /// </summary>
        public static Settings Default => defaultInstance;

        /// <summary>
        /// User-scoped settings can be written at run time and are kept per user; when no stored
        /// value exists, the default text is converted to the property's type.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("https://tile.openstreetmap.org")]
        public string OSMTileServer
        {
            // The indexer key must equal the property's name, since the base class finds the
            // setting by that name; the value comes back as object and is cast to the property's
            // type.
            get { return (string)this["OSMTileServer"]; }
            set { this["OSMTileServer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("https://a.tile.openstreetmap.org")]
        public string OSMTileServerA
        {
            get { return (string)this["OSMTileServerA"]; }
            set { this["OSMTileServerA"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("https://b.tile.openstreetmap.org")]
        public string OSMTileServerB
        {
            get { return (string)this["OSMTileServerB"]; }
            set { this["OSMTileServerB"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("https://c.tile.openstreetmap.org")]
        public string OSMTileServerC
        {
            get { return (string)this["OSMTileServerC"]; }
            set { this["OSMTileServerC"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("https://nominatim.openstreetmap.org")]
        public string OSMNominatimServer
        {
            get { return (string)this["OSMNominatimServer"]; }
            set { this["OSMNominatimServer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("https://tile.openstreetmap.org")]
        public string OSMTestServer
        {
            get { return (string)this["OSMTestServer"]; }
            set { this["OSMTestServer"] = value; }
        }

        /// <summary>
        /// The address that hands out the map server addresses; empty while none is configured.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OSMUrlServer
        {
            get { return (string)this["OSMUrlServer"]; }
            set { this["OSMUrlServer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool OSMUpdateUriFromServer
        {
            // This is an unboxing cast: the stored value is a bool, built from the default text
            // False unless the user changed it.
            get { return (bool)this["OSMUpdateUriFromServer"]; }
            set { this["OSMUpdateUriFromServer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowRemoveIPTCNeverShowAgain
        {
            get { return (bool)this["ShowRemoveIPTCNeverShowAgain"]; }
            set { this["ShowRemoveIPTCNeverShowAgain"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool NeverShowOpenDupWarning
        {
            get { return (bool)this["NeverShowOpenDupWarning"]; }
            set { this["NeverShowOpenDupWarning"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowBalloonForMusic
        {
            get { return (bool)this["IsShowBalloonForMusic"]; }
            set { this["IsShowBalloonForMusic"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsShowStreamInfoDialog
        {
            get { return (bool)this["IsShowStreamInfoDialog"]; }
            set { this["IsShowStreamInfoDialog"] = value; }
        }

        /// <summary>
        /// The default text parses as hours:minutes:seconds, giving a TimeSpan of five minutes.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("00:05:00")]
        public TimeSpan ExternalPlyalistUpdateSpan
        {
            get { return (TimeSpan)this["ExternalPlyalistUpdateSpan"]; }
            set { this["ExternalPlyalistUpdateSpan"] = value; }
        }

        /// <summary>
        /// The default text parses to the int 100.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("100")]
        public int ExternalPlaylistChunkSize
        {
            get { return (int)this["ExternalPlaylistChunkSize"]; }
            set { this["ExternalPlaylistChunkSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string BIUPermanentToken
        {
            get { return (string)this["BIUPermanentToken"]; }
            set { this["BIUPermanentToken"] = value; }
        }
    }
}
