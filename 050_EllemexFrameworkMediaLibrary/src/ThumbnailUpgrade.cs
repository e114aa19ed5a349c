/*
 * Tracks the thumbnail store's format version in the library's Configuration table and starts an
 * upgrade task when the store is behind. The version is read through the library adapter's Invoke
 * and counts as current only when it parses to currentVersion. UpgradeThumbnailDatabase uses that
 * check to decide whether to schedule a ThumbnailUpgradeTask, and SaveVersion writes
 * currentVersion as a new configuration row and saves.
 */
using System;
using System.Globalization;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.Toolkit;
using System.Windows.Threading;

namespace Ellemex.Framework.MediaLibrary
{
    class ThumbnailUpgrade
    {
        const int currentVersion = 1;
        const string versionKey = "ThumbnailProvider Version";

        internal static bool IsThumbnailStoreLatest(LibraryAdapter libraryAdapter)
        {
            var prefix = GetVersion(libraryAdapter);
            return currentVersion == prefix;
        }

        /// <summary>
        /// A missing row gives null, which fails to parse, so both a missing and a non-numeric
        /// value give -1 and never match currentVersion.
        /// </summary>
        static int GetVersion(LibraryAdapter libraryAdapter)
        {
            var versionString =  libraryAdapter.Invoke((mediaLibrary) => 
            {
                Configuration version = Configuration.GetConfiguration(mediaLibrary.Entities, versionKey);
                return version == null ? null : version.Value;
                
            },DispatcherPriority.Normal);

            int result = 0;
            if( !int.TryParse(versionString, out result))
                result = -1;
            return result;
        }

        internal static void SaveVersion(LibraryAdapter libraryAdapter)
        {
            libraryAdapter.Invoke((mediaLibrary) => 
            {
                Configuration config = Configuration.CreateConfiguration(versionKey, currentVersion.ToString(CultureInfo.InvariantCulture));
                mediaLibrary.Entities.AddToConfiguration(config);
                mediaLibrary.Save(forceSave:true);
            },DispatcherPriority.Normal);
        }

        internal static Task UpgradeThumbnailDatabase(IGlobalStreamThumbnailProvider newProvider, IGlobalThumbnailProvider oldProvider, 
            Framework.MediaLibrary.LibraryAdapter adapter)
        {
            if (newProvider == null)
            {
                throw new ArgumentNullException("newProvider");
            }
            if (adapter == null)
            {
                throw new ArgumentNullException("adapter");
            }
            // Returns null when there is no old provider or the stored version is already current;
            // otherwise the new task is added to the adapter's scheduler and returned.
            if (oldProvider == null || IsThumbnailStoreLatest(adapter))
            {
                // Nothing to do		
                return null;
            }
            
            var task = new ThumbnailUpgradeTask(newProvider, oldProvider, adapter);
            adapter.TaskScheduler.Add(task);
            return task;
        }
    }
}
