namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Core.Objects;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Windows.Threading;
    using Ellemex.Framework.MediaLibrary.FolderManagement;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using MediaLibraryFeatures = Ellemex.Framework.MediaLibrary.LibraryFeatures;

    /// <summary>
    /// Functions for synchronization of the indexer settings with the shared indexer settings.
    /// </summary>
    internal class SharedIndexerSettingsSync : IDisposable
    {
        /// <summary>
        /// Only set in the constructor and never replaced afterwards; every event handler and sync
        /// step reads the library through this field.
        /// </summary>
        private MediaLibrary mediaLibrary;
        /// <summary>
        /// Null until the first SyncIndexedFolders call. While it stays null, both folder update
        /// methods only record which direction to sync in initialIndexedFolderAction.
        /// </summary>
        private IndexedFolderCollection indexedFolders;
        private bool initialized = false;
        private bool disposed = false;
        /// <summary>
        /// Records whether an import or an export was asked for before indexedFolders existed.
        /// SyncIndexedFolders replays that request once a collection is handed over.
        /// </summary>
        private IndexedFolderAction initialIndexedFolderAction = IndexedFolderAction.None;

        /// <summary>
        /// Flag to prevent recursive updates
        /// </summary>
        private volatile bool updatingIndexedFoldersFromSharedSettings = false;

        /// <summary>
        /// flag to prevent recursive updates
        /// </summary>
        private volatile bool updatingFileScannerSettingsFromSharedSettings = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="SharedIndexerSettingsSync"/> class.
        /// </summary>
        /// <param name="library">MediaLibrary instance</param>
        public SharedIndexerSettingsSync(MediaLibrary library)
        {
            this.mediaLibrary = library;
            // Registering the handlers can throw while the shared store is not ready yet, so
            // registration is retried instead of letting construction fail.
            RepeatConnectChangeEvents();
        }

        /// <summary>
        /// Repeat ConnectChangeEvents until connected.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void RepeatConnectChangeEvents()
        {
            // Retries every 100 ms. Once 5000 ms have passed, the next failure ends the loop and
            // the object goes on without change events, without rethrowing.
            bool connected = false;
            Stopwatch timeout = Stopwatch.StartNew();
            while (!connected)
            {
                try
                {
                    this.ConnectChangeEvents();
                    connected = true;
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                    if (timeout.ElapsedMilliseconds >= 5000)
                    {
                        break;
                    }

                    // Join on the current thread blocks for up to 100 ms, which acts as a sleep
                    // between attempts.
                    Thread.CurrentThread.Join(100);
                }
            }
        }

        /// <summary>
        /// Synchronize the shared folder list with the internal indexed folder
        /// list.
        /// </summary>
        /// <param name="indexedFolderCollection">New indexed folder collection</param>
        internal void SyncIndexedFolders(IndexedFolderCollection indexedFolderCollection)
        {
            this.InitializeIfNecessary();

            // A reference comparison, so passing the same collection again does nothing. Only a
            // new collection triggers the deferred import or export.
            if (indexedFolderCollection != this.indexedFolders)
            {
                this.indexedFolders = indexedFolderCollection;

                if (this.initialIndexedFolderAction == IndexedFolderAction.ExportToShared)
                {
                    this.UpdateSharedFolderListFromInternalList(null);
                }
                else if (this.initialIndexedFolderAction == IndexedFolderAction.ImportFromShared)
                {
                    this.UpdateInternalFolderListFromSharedSettings();
                }
            }
        }

        /// <summary>
        /// Synchronizes the settings for the file scanner.
        /// </summary>
        internal void SyncFileScannerSettings()
        {
            // Only the first call does any work, through InitializeIfNecessary. Later file scanner
            // changes travel through the change events instead.
            this.InitializeIfNecessary();
        }

        /// <summary>
        /// Connect indexer events to monitor updates from the shared indexer settings
        /// and file scanner settings.
        /// </summary>
        private void ConnectChangeEvents()
        {
            // Called with no null check, so a library without shared settings throws here.
            // RepeatConnectChangeEvents then keeps retrying until its 5 s limit runs out.
            ISharedDataStoreObject settings = this.mediaLibrary.SharedIndexedFolderSettings as ISharedDataStoreObject;
            settings.DataChanged += this.SharedIndexerSettings_DataChanged;

            // Connect file scanner events
            if ((this.mediaLibrary.SupportedFeatures & MediaLibraryFeatures.SharedFileScannerSettings) != 0)
            {
                this.mediaLibrary.FileScannerSettingsChanged += this.mediaLibrary_FileScannerSettingsChanged;
            }

            // Connect indexed folders events
            if ((this.mediaLibrary.SupportedFeatures & MediaLibraryFeatures.SharedIndexedFolders) != 0)
            {
                this.mediaLibrary.IndexedFoldersChanged += this.IndexedFolders_IndexedFoldersChanged;
            }
        }

        /// <summary>
        /// Loads the initial settings.
        /// </summary>
        private void InitializeIfNecessary()
        {
            if (!this.initialized)
            {
                // Without shared settings the object is still marked as initialized, so a store
                // that appears later is never used for the first sync.
                if (this.mediaLibrary.SharedIndexedFolderSettings != null)
                {
                    ISharedDataStoreObject settings = this.mediaLibrary.SharedIndexedFolderSettings as ISharedDataStoreObject;

                    // Be aware that if setting is not shared, the fresh data version is returned
                    if (settings.DataVersion == settings.FreshDataVersion)
                    {
                        this.ExportInternalSettings();
                    }
                    else
                    {
                        // An import happens only when the shared data has moved on from the
                        // version stored in the database. A version this process wrote itself
                        // matches and is skipped.
                        if (settings.DataVersion != this.GetLastSharedIndexerSettingsUpdateVersion())
                        {
                            this.UpdateAllFromSharedSettings();
                        }
                    }
                }

                this.initialized = true;
            }
        }

        /// <summary>
        /// The data from the shared indexer settings have been changed, we have to update our collections.
        /// This event is not executed in the application thread
        /// </summary>
        /// <param name="sender">Object that triggered the event</param>
        /// <param name="eventArguments">Change information for the event</param>
        private void SharedIndexerSettings_DataChanged(object sender, EventArgs eventArguments)
        {
            // Runs on the event's own thread, so the retrieve can block there. The internal update
            // is then queued through LibraryAdapter.BeginInvoke rather than run inline.
            this.RetrieveSharedSettings();
            this.mediaLibrary.LibraryAdapter.BeginInvoke(
                (Action<MediaLibrary>)delegate
                {
                    this.UpdateAllFromSharedSettings();
                });
        }

        /// <summary>
        /// Update all internal values from the shared settings
        /// </summary>
        private void UpdateAllFromSharedSettings()
        {
            this.UpdateInternalFolderListFromSharedSettings();
            if ((this.mediaLibrary.SupportedFeatures & MediaLibraryFeatures.SharedFileScannerSettings) != 0)
            {
                this.UpdateInternalFileScannerSettingsFromSharedSettings();
            }
        }

        /// <summary>
        /// Export initial internal indexer settings to the shared settings
        /// </summary>
        private void ExportInternalSettings()
        {
            this.UpdateSharedFolderListFromInternalList(null);

            if ((this.mediaLibrary.SupportedFeatures & MediaLibraryFeatures.SharedFileScannerSettings) != 0)
            {
                this.UpdateSharedFileScannerSettingsFromInternalSettings();
            }
        }

        /// <summary>
        /// Retrieves the shared settings.
        /// Sometimes the Retrieve fails, then we try it again.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void RetrieveSharedSettings()
        {
            int failureCount = 0;
            bool success = false;
            // At most two attempts. If both fail, the method returns quietly and callers carry on
            // with whatever data the store already had.
            while (!success && failureCount < 2)
            {
                try
                {
                    (this.mediaLibrary.SharedIndexedFolderSettings as ISharedDataStoreObject).Retrieve();
                    success = true;
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                    failureCount++;
                }
            }
        }

        /// <summary>
        /// The internal file scanner settings have been changed, which have to be
        /// propagated to the shared settings. This event is executed in the 
        /// application thread.
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e">Arguments describing the change</param>
        private void mediaLibrary_FileScannerSettingsChanged(object sender, EventArgs e)
        {
            // Skips the write-back while this class is applying shared values itself, so an import
            // does not turn straight into an export.
            if (!this.updatingFileScannerSettingsFromSharedSettings)
            {
                this.UpdateSharedFileScannerSettingsFromInternalSettings();
            }
        }

        /// <summary>
        /// Updates the internal file scanner settings from the settings which are shared
        /// in the device.
        /// </summary>
        private void UpdateInternalFileScannerSettingsFromSharedSettings()
        {
            // Has to be set before FileScannerSettings is assigned, because that assignment can
            // raise FileScannerSettingsChanged on this same thread.
            this.updatingFileScannerSettingsFromSharedSettings = true;
            try
            {
                // Save internal settings, where we are the owner.
                int smallImageSize = 0;
                int smallMusicSize = 0;
                int smallVideoSize = 0;
                // With no current settings, all three sizes fall back to 0.
                if (this.mediaLibrary.FileScannerSettings != null)
                {
                    smallImageSize = this.mediaLibrary.FileScannerSettings.SmallImageSize;
                    smallMusicSize = this.mediaLibrary.FileScannerSettings.SmallMusicSize;
                    smallVideoSize = this.mediaLibrary.FileScannerSettings.SmallVideoSize;
                }

                // Create SMM typed file scanner settings
                FileScannerSettings settings = new FileScannerSettings(
                    smallImageSize,
                    smallMusicSize,
                    smallVideoSize,
                    this.mediaLibrary.SharedIndexedFolderSettings.IncludeWindowsLibrary);
                // The three small sizes keep their local values. The fourth argument is taken
                // from the shared store.
                this.mediaLibrary.FileScannerSettings = settings;
                this.UpdateLastSharedIndexerSettingsUpdateVersion();
            }
            finally
            {
                this.updatingFileScannerSettingsFromSharedSettings = false;
            }
        }

        /// <summary>
        /// Updates the file scanner settings which are shared in the device.
        /// </summary>
        private void UpdateSharedFileScannerSettingsFromInternalSettings()
        {
            // Retrieves first so the write starts from the latest shared state.
            // FileScannerSettings is read with no null check.
            this.RetrieveSharedSettings();
            ISharedIndexedFolderSettings settings = this.mediaLibrary.SharedIndexedFolderSettings;

            // Save internal settings, where we are the owner.
            settings.IncludeWindowsLibrary = this.mediaLibrary.FileScannerSettings.IncludeWindowsLibrary;

            // Storing the resulting version means this process's own write is not imported again
            // at startup.
            this.UpdateLastSharedIndexerSettingsUpdateVersion();
        }

        /// <summary>
        /// One of the indexed folders has changed (mostly enabled state), update the internal 
        /// indexed folder list and publish changes.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void IndexedFolders_IndexedFoldersChanged(object sender, IndexedFoldersChangedEventArgs e)
        {
            if (!this.updatingIndexedFoldersFromSharedSettings)
            {
                // The folders reported as changed are passed along so they are removed and
                // re-added in the shared list, not just left in place.
                this.UpdateSharedFolderListFromInternalList(e.Result.ChangedFolders);
            }
        }

        /// <summary>
        /// Move folders which are in the shared indexed folders list into the
        /// internal indexed folder list.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.IndexOf(System.String)")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal void UpdateInternalFolderListFromSharedSettings()
        {
            if (this.indexedFolders == null)
            {
                this.initialIndexedFolderAction = IndexedFolderAction.ImportFromShared;
            }
            else
            {
                // Takes a snapshot of each folder's media kinds before the Refresh, because
                // StoreWins overwrites the loaded FolderConfiguration values with the database
                // values.
                var origMediaKinds = indexedFolders.Select(item => new { Original = item, Kinds = item.ScannedMediaKindsStrings.ToList(), MediaKind = string.Join(",", item.ScannedMediaKindsStrings) }).ToList();
                mediaLibrary.Entities.Refresh(RefreshMode.StoreWins, mediaLibrary.Entities.FolderConfiguration);

                ISharedIndexedFolderSettings settings = this.mediaLibrary.SharedIndexedFolderSettings;

                try
                {
                    bool changed = false;
                    IList<IndexedFolder> addedItems = new List<IndexedFolder>();
                    this.updatingIndexedFoldersFromSharedSettings = true;

                    // Get the current shared indexed folders
                    this.RetrieveSharedSettings();

                    // Other programs use null and empty GUIDs as indicator that we should read the shared indexed folders
                    // from the indexer settings.
                    // RigidDB throws exceptions for null folder ids. So we filter them out here.
                    List<IMediaObjectId> sharedIndexedFolders = settings.FolderIds.Where(folderId => folderId != null).ToList();

                    // Now check which of the indexed folders have been removed from the shared settings
                    // and remove them also from the internal indexed folder list.
                    // But not for "hidden" indexed folders.
                    var removedFolders = indexedFolders.Where(x => !x.IsHidden).ToList();
                    // The count before and after is how removals and additions are detected, since
                    // the collection methods return nothing here.
                    int oldCount = indexedFolders.Count;


                    // Now find removed folders
                    foreach (IndexedFolder removedMdiaObject in removedFolders)
                    {
                        // Hidden folders never reach removedFolders, so a hidden folder stays in
                        // place even when the shared list does not contain it.
                        if (!sharedIndexedFolders.Contains(removedMdiaObject.MediaObjectId))
                        {
                            indexedFolders.Remove(removedMdiaObject);
                        }
                    }

                    if (indexedFolders.Count != oldCount)
                    {
                        changed = true;
                    }

                    // Now find added folders. Add them always as temporary indexed folders.
                    foreach (IMediaObjectId addedMediaObject in sharedIndexedFolders)
                    {
                        try
                        {
                            // Any failure from here on, such as an id that does not map to a path,
                            // is caught below. Only that one folder is skipped.
                            IMediaPath objectPath = MediaLibrary.ObjectIdPathMapper.GetPathToObject(addedMediaObject as MediaObjectId);
                            var drives = mediaLibrary.Entities.Drive.ToList();
                            Drive drive = Drive.BestMatch(drives, objectPath.Volume);
                            var folderName = objectPath.FindUriRealFileName().LocalPath + "\\";
                            FolderConfiguration assignedFolderConfig = null;
                            if (drive != null)
                            {
                                // A plain substring match: the first configuration whose folder
                                // name appears anywhere in the path is chosen, which can also be a
                                // parent folder.
                                assignedFolderConfig = mediaLibrary.Entities.FolderConfiguration.ToList().FirstOrDefault(f => f.FKDrive == drive.PKDrive && folderName.IndexOf(f.FolderName) >= 0);
                            }

                            oldCount = indexedFolders.Count;
                            if (assignedFolderConfig != null)
                            {
                                IndexedFolder temporaryFolder = new IndexedFolder(this.mediaLibrary, assignedFolderConfig);
                                this.indexedFolders.Add(temporaryFolder);
                                // The collection may reject duplicates, so the folder counts as
                                // added only when the count actually grew.
                                if (this.indexedFolders.Count != oldCount)
                                {
                                    addedItems.Add(temporaryFolder);
                                }
                            }
                            else
                            {
                                // When no configuration matches, the raw id is added. It is not
                                // put into addedItems, but it still marks the list as changed.
                                this.indexedFolders.Add(addedMediaObject);
                            }

                            if (indexedFolders.Count != oldCount)
                            {
                                changed = true;
                            }
                        }
                        catch (Exception exception)
                        {
                            MHStackTrace.Instance.Trace(exception);

                            // Maybe an invalid id (empty guid etc), so ignore this folder
                        }
                    }

                    // Find changed folders
                    // Compare existing folders with original scan media kind and update if changed
                    foreach (var indexFolder in origMediaKinds)
                    {
                        // Folders are matched by drive and folder name, because the Refresh and
                        // the removals may have changed the instances.
                        IndexedFolder item = indexedFolders.FirstOrDefault(folder => folder.FKDrive == indexFolder.Original.FKDrive && folder.FolderName == indexFolder.Original.FolderName);
                        if (item != null)
                        {
                            if (item.FolderConfiguration.MediaKindString != indexFolder.MediaKind)
                            {
                                // The kinds list and MediaKindString both follow the refreshed
                                // string. Any entry that starts
                                // with neither Photo nor Music is taken as Video.
                                var kinds = item.FolderConfiguration.MediaKindString.Split(',').ToList();
                                item.FolderConfiguration.ScannedMediaKindsStrings = kinds;
                                item.FolderConfiguration.ScannedMediaKinds = kinds.Select(s => s.StartsWith(MediaKind.Photo.ToString(), StringComparison.OrdinalIgnoreCase) ? MediaKind.Photo :
                                                                                               s.StartsWith(MediaKind.Music.ToString(), StringComparison.OrdinalIgnoreCase) ? MediaKind.Music : MediaKind.Video).ToList();
                                changed = true;
                            }
                            else
                            {
                                item.FolderConfiguration.ScannedMediaKinds = indexFolder.Kinds.Select(s => s.StartsWith(MediaKind.Photo.ToString(), StringComparison.OrdinalIgnoreCase) ? MediaKind.Photo :
                                                                                               s.StartsWith(MediaKind.Music.ToString(), StringComparison.OrdinalIgnoreCase) ? MediaKind.Music : MediaKind.Video).ToList();
                                item.FolderConfiguration.ScannedMediaKindsStrings = indexFolder.Kinds;
                            }
                        }
                    }

                    // The version is stored even when nothing changed, so the same shared state is
                    // not imported again.
                    this.UpdateLastSharedIndexerSettingsUpdateVersion();
                    
                    if (changed)
                    {
                        this.indexedFolders.SaveChanges(addedItems);
                    }
                }
                finally
                {
                    this.updatingIndexedFoldersFromSharedSettings = false;
                }
            }
        }

        /// <summary>
        /// Update the shared indexed folder list from our internal list.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal void UpdateSharedFolderListFromInternalList(ICollection<IndexedFolder> changed)
        {
            if (this.indexedFolders == null)
            {
                this.initialIndexedFolderAction = IndexedFolderAction.ExportToShared;
            }
            else
            {
                ISharedIndexedFolderSettings settings = this.mediaLibrary.SharedIndexedFolderSettings;
                if (settings != null)
                {
                    this.RetrieveSharedSettings();

                    // Every shared id is cast to MediaObjectId, so an id of another IMediaObjectId
                    // type throws an InvalidCastException here, which is not caught.
                    List<MediaObjectId> oldIndexedFolders = settings.FolderIds.Cast<MediaObjectId>().ToList();
                    List<MediaObjectId> newIndexedFolders = this.indexedFolders.Where(x => !x.IsHidden).Select(x => x.MediaObjectId).ToList();

                    foreach (MediaObjectId folder in oldIndexedFolders)
                    {
                        if (!newIndexedFolders.Contains(folder))
                        {
                            try
                            {
                                settings.RemoveFolder(folder);
                            }
                            catch (Exception e)
                            {
                                MHStackTrace.Instance.Trace(e);
                            }
                        }
                        else if (changed != null && changed.Any(item => item.MediaObjectId.Equals(folder)))
                        {
                            settings.RemoveFolder(folder);
                            settings.AddFolder(folder);
                        }
                    }

                    try
                    {
                        // Adds the whole internal list. Ids already in the shared list are handed
                        // over again, and the store decides how to handle duplicates.
                        settings.AddFolders(newIndexedFolders);
                    }
                    catch (Exception e)
                    {
                        MHStackTrace.Instance.Trace(e);
                    }

                    this.UpdateLastSharedIndexerSettingsUpdateVersion();
                }
            }
        }

        /// <summary>
        /// Returns the last update number from the shared indexer settings.
        /// </summary>
        /// <returns>Update number</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private int GetLastSharedIndexerSettingsUpdateVersion()
        {
            // -1 makes sure that a missing or unreadable entry never equals a real DataVersion, so
            // InitializeIfNecessary then imports.
            int version = -1; //default version must not be the current default version of ISharedDataStoreObject

            // Invoke is synchronous, so version is set before it is returned. The database is only
            // accessed on the library adapter's thread.
            this.mediaLibrary.LibraryAdapter.Invoke(
                new Action(() =>
                {
                    Configuration dbValue = Configuration.GetConfiguration(this.mediaLibrary.Entities, "Smm.LastUpdateFromSharedIndexerSettings.Int");
                    if (dbValue != null)
                    {
                        try
                        {
                            version = dbValue.ToInt32();
                        }
                        catch (Exception e)
                        {
                            MHStackTrace.Instance.Trace(e);
                            string msg = "Configuration entry Smm.LastUpdateFromSharedIndexerSettings.Int in invalid format!";
                            Trace.TraceWarning(msg);
                        }
                    }
                }),
                   DispatcherPriority.Normal);

            return version;
        }

        /// <summary>
        /// Updates the last shared indexer settings change in the database.
        /// </summary>
        private void UpdateLastSharedIndexerSettingsUpdateVersion()
        {
            this.RetrieveSharedSettings();

            // Get the new version marker.
            ISharedDataStoreObject store = this.mediaLibrary.SharedIndexedFolderSettings as ISharedDataStoreObject;
            // DataVersion is read after the retrieve, so the stored marker matches the data just
            // written or read.
            int version = store.DataVersion;

            this.mediaLibrary.LibraryAdapter.Invoke(
                new Action(() =>
                {
                    // Save the new version marker so that we are able to distinguish later events from backup
                    // program events.
                    Configuration config = Configuration.GetConfiguration(this.mediaLibrary.Entities, "Smm.LastUpdateFromSharedIndexerSettings.Int");

                    if (config != null)
                    {
                        config.Value = version.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        this.mediaLibrary.Save(true);
                    }
                    else
                    {
                        config = Configuration.CreateConfiguration("Smm.LastUpdateFromSharedIndexerSettings.Int", version.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        this.mediaLibrary.Entities.AddToConfiguration(config);
                        this.mediaLibrary.Save(true);
                    }
                }),
                DispatcherPriority.Normal);
        }

        /// <summary>
        /// Disconnect connectors
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Type of indexed folder action at the beginning
        /// </summary>
        private enum IndexedFolderAction
        {
            None,
            ExportToShared,
            ImportFromShared
        }

        /// <summary>
        /// Disconnect connectors
        /// </summary>
        /// <param name="disposing">True if called by application</param>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (!this.disposed)
                {
                    if (disposing)
                    {
                        // FileScannerSettingsChanged is not unsubscribed here, so that handler
                        // stays attached to the library after Dispose.
                        this.mediaLibrary.IndexedFoldersChanged -= this.IndexedFolders_IndexedFoldersChanged;
                        if (this.mediaLibrary.SharedIndexedFolderSettings != null)
                        {
                            ISharedDataStoreObject dataStore = this.mediaLibrary.SharedIndexedFolderSettings as ISharedDataStoreObject;
                            dataStore.DataChanged -= this.SharedIndexerSettings_DataChanged;
                        }
                    }
                }
            }
            finally
            {
                // Placed in finally so that a throwing unsubscribe still counts as disposed, and a
                // second Dispose does nothing.
                this.disposed = true;
            }
        }
    }
}
