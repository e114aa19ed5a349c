using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ellemex.Framework.MediaLibrary;

namespace Ellemex.MediaLibrary
{
    /// <summary>
    /// What an upgrade of a library database brings up to date, and the record of each part that
    /// the indexing manager's upgrade tasks have finished.
    /// </summary>
    public static class UpgradeInfoHelp
    {
        /// <summary>
        /// Key prefix of the configuration entries that record an upgraded part.
        /// </summary>
        public const string UpgradedContentKeyPrefix = "Upgraded.";

        /// <summary>
        /// The parts to upgrade when the database goes from <paramref name="oldVersion"/> to
        /// <paramref name="newVersion"/>: none unless the version rises; then every part, except
        /// the watch folders for a media source, which has none (its drive is indexed whole).
        /// </summary>
        public static IEnumerable<UpgradeContent> GetUpgradeContent(Version oldVersion, Version newVersion, LibraryType libraryType)
        {
            if (oldVersion == null || newVersion == null || newVersion <= oldVersion)
            {
                return Enumerable.Empty<UpgradeContent>();
            }
            var contents = Enum.GetValues(typeof(UpgradeContent)).Cast<UpgradeContent>();
            if (libraryType == LibraryType.MediaSource)
            {
                contents = contents.Where(content => content != UpgradeContent.WatchFolderInformation);
            }
            return contents.ToList();
        }

        /// <summary>
        /// Records in the library's configuration that <paramref name="content"/> is upgraded to
        /// the library's current database version.
        /// </summary>
        public static void OnContentUpgraded(LibraryAdapter libraryAdapter, UpgradeContent content)
        {
            if (libraryAdapter == null) throw new ArgumentNullException("libraryAdapter");
            libraryAdapter.Invoke(mediaLibrary =>
            {
                var key = UpgradedContentKeyPrefix + content.ToString();
                var version = Framework.MediaLibrary.MediaLibrary.DatabaseVersion.ToString();
                var entry = Configuration.GetConfiguration(mediaLibrary.Entities, key);
                if (entry == null)
                {
                    mediaLibrary.Entities.AddToConfiguration(Configuration.CreateConfiguration(key, version));
                }
                else
                {
                    entry.Value = version;
                }
                mediaLibrary.Save(false);
            });
        }
    }
}
