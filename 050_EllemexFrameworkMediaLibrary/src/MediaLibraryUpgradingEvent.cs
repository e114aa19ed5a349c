using System;

#nullable enable

namespace Ellemex.Framework.MediaLibrary {
    /// <summary>
    /// Raised while the data model moves from OldVersion to NewVersion; only this assembly can
    /// create it.
    /// </summary>
    public class MediaLibraryUpgradingEvent {
        internal MediaLibraryUpgradingEvent(Version oldVersion, Version newVersion) {
            OldVersion = oldVersion;
            NewVersion = newVersion;
        }

        /// <summary>
        /// Gets the version of the media library data model, *before* this event occurred.
        /// </summary>
        public Version OldVersion { get; internal set; }
        /// <summary>
        /// Gets the version of the media library data model, *after* this event will occur.
        /// </summary>
        public Version NewVersion { get; internal set; }
    }
}
