/*
 * Keeps the media library databases in step with a backup and restore run. BackupChanges opens a
 * backup copy of the library through InitializeBackupLibrary. It writes the new names of files,
 * folders and watch folders into three Backup* tables and marks which files were backed up. The
 * GetBackedUp* queries later read those tables back, and GetBackedUpInformations opens and shuts
 * the backup library around them. RestoreChanges writes the recorded names into the local library,
 * repoints the drive, drops the Backup* tables and updates folder-name tags. It then passes the
 * collected folder moves to UpdateGmds, which moves paths in the path mapper database and records
 * object-id changes in the global metadata store.
 */
namespace BRWizard.Helper
{
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.MediaLibrary.Interfaces;
    using Ellemex.Framework.MediaLibrary.MediaOpenMethods;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Library.Extensions;
    using Ellemex.MediaLibrary;
    using Elnolin.Sdk;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Core.Objects;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;
    using Ellemex.Framework.GlobalMetadataStore;
    using Ellemex.Framework.ObjectIdPathMapper;

    /// <summary>
    /// Provides operation relative to MediaLibrary.
    /// </summary>
    public class MediaLibraryOperator
    {
        /// <summary>
        /// The folder name of the shared data
        /// </summary>
        private const string SharedMediaData = "SharedMediaData";

        /// <summary>
        /// The path mapper database
        /// </summary>
        private const string PathMapperDB = "PathMapper.db";

        /// <summary>
        /// The SMM global meta data store database
        /// </summary>
        private const string SMMGmdsDB = "smm_gmds.db";

        /// <summary>
        /// The file attribute recall on data access
        /// </summary>
        private const int FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS = 0x00400000;
        /// <summary>
        /// Lazily created shared instance returned by Instance; the backup library itself is held
        /// by MediaLibraries, not by this object.
        /// </summary>
        private static MediaLibraryOperator instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static MediaLibraryOperator Instance
        {
            // The first call creates the instance and registers the exit handler, so the backup
            // library is shut down when the application closes. Application.Current must exist
            // when this getter first runs.
            get
            {
                if (instance == null)
                {
                    instance = new MediaLibraryOperator();
                    // The Exit event is subscribed through the application dispatcher so the
                    // subscription happens on the UI thread, whichever thread first reads
                    // Instance. Invoke blocks until that is done.
                    Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        Application.Current.Exit += Application_Exit;
                    });
                }

                return instance;
            }
        }

        /// <summary>
        /// Initializes the backup library.
        /// </summary>
        /// <param name="databasePath">The database path.</param>
        /// <param name="isUpdateDrives">if set to <c>true</c> [is update drives].</param>
        public void InitializeBackupLibrary(string databasePath, bool isUpdateDrives)
        {
            // An open backup library that points at a different folder is shut down first.
            // ShutdownBackupLibrary sets MediaLibraries.BackupLibrary to null, so the next
            // condition is then true and a library for the new folder is set up.
            if (MediaLibraries.BackupLibrary != null && BackupMediaLibraryAdapter.BackupLibraryFolder != databasePath)
            {
                // Shutdown restore device.
                ShutdownBackupLibrary();
            }

            // When the library is already open on the same folder, nothing changes, and the
            // isUpdateDrives value passed in this call is not applied.
            if (MediaLibraries.BackupLibrary == null || (MediaLibraries.BackupLibrary != null && BackupMediaLibraryAdapter.BackupLibraryFolder != databasePath))
            {
                // The adapter's static folder and drive flag are set before the factory is
                // registered, because BackupMediaLibraryAdapter.Instance reads them when the
                // library is built.
                BackupMediaLibraryAdapter.BackupLibraryFolder = databasePath;
                BackupMediaLibraryAdapter.IsUpdateDrives = isUpdateDrives;
                // The library is registered as a factory rather than a built object. Every later
                // BackupLibrary.Invoke in this class depends on this registration.
                MediaLibraries.SetBackupLibrary(() => BackupMediaLibraryAdapter.Instance);
            }
        }

        /// <summary>
        /// Shutdowns the backup library.
        /// </summary>
        public static void ShutdownBackupLibrary()
        {
            // Calling this again while no backup library is open does nothing, so the exit handler
            // and GetBackedUpInformations can both call it without harm.
            if (MediaLibraries.BackupLibrary != null)
            {
                MediaLibraries.BackupLibrary.Shutdown();
                // Clearing the registration lets InitializeBackupLibrary treat the library as
                // closed and create a new one on its next call.
                MediaLibraries.SetBackupLibrary(null);
            }
        }

        /// <summary>
        /// Applications the exit.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExitEventArgs" /> instance containing the event data.</param>
        private static void Application_Exit(object sender, ExitEventArgs e)
        {
            // Runs on application exit so an open backup library is shut down before the process
            // ends.
            ShutdownBackupLibrary();
        }

        /// <summary>
        /// Backups the changes.
        /// </summary>
        /// <param name="databasePath">The database path.</param>
        /// <param name="backupId">The backup id.</param>
        /// <param name="backupOperator">The backup operator.</param>
        /// <param name="isIncludeContents">The is include contents.</param>
        public void BackupChanges(string databasePath, string backupId, BackupOperator backupOperator, bool isIncludeContents)
        {
            // The backup library is opened with drive updating turned on, and all database work
            // below runs inside one Invoke call on that library.
            BackupTrace.Instance.TraceInformation("Start update database for backup.");
            this.InitializeBackupLibrary(databasePath, true);
            MediaLibraries.BackupLibrary.Invoke(
                (medialibrary) =>
                {
                    // Store infomation in MediaLibrary.
                    if (isIncludeContents)
                    {
                        // The three CREATE TABLE statements are sent as one batch before any
                        // INSERT, because the inserts need the tables to exist. Each table links a
                        // primary key in File, Folder or FolderConfiguration to the new name under
                        // which that item was backed up.
                        var sqlCommands = new List<string>();

                        // Create BackupFile table.
                        BackupTrace.Instance.TraceInformation("Create table BackupFile.");
                        string createBackupFileTable = "CREATE TABLE BackupFile (PKBackupFile integer PRIMARY KEY AUTOINCREMENT NOT NULL,FKFile integer NOT NULL REFERENCES File(PKFile),NewFileName text NOT NULL COLLATE NOCASE)";
                        sqlCommands.Add(createBackupFileTable);

                        // Create BackupFolder table.
                        BackupTrace.Instance.TraceInformation("Create table BackupFolder.");
                        string createBackupFolderTable = "CREATE TABLE BackupFolder (PKBackupFolder integer PRIMARY KEY AUTOINCREMENT NOT NULL,FKFolder integer NOT NULL REFERENCES Folder(PKFolder),NewFolderName text NOT NULL COLLATE NOCASE)";
                        sqlCommands.Add(createBackupFolderTable);

                        // Create BackupFolderConfiguration table.
                        BackupTrace.Instance.TraceInformation("Create table BackupFolderConfiguration.");
                        string createBackupFolderConfigurationTable = "CREATE TABLE BackupFolderConfiguration (PKBackupFolderConfiguration integer PRIMARY KEY AUTOINCREMENT NOT NULL,FKFolderConfiguration integer NOT NULL REFERENCES FolderConfiguration(PKFolderConfiguration),NewFolderName text NOT NULL COLLATE NOCASE)";
                        sqlCommands.Add(createBackupFolderConfigurationTable);
                        // The tables are created here, in a batch of their own. The list is then
                        // cleared and reused for the INSERT statements.
                        medialibrary.RunSqlCommand(sqlCommands);

                        // Insert data into BackupFile table.
                        BackupTrace.Instance.TraceInformation("Insert data into table BackupFile.");
                        sqlCommands.Clear();
                        // Only entries with a positive key and a non-empty new name are written,
                        // so a key of 0 or an empty name is skipped without error.
                        foreach (KeyValuePair<long, string> file in backupOperator.BackupFiles)
                        {
                            if (file.Key > 0 && !file.Value.IsNullOrEmpty())
                            {
                                // Single quotes are doubled so the name can sit inside a quoted
                                // SQL string literal; for example, Kid's Party becomes Kid''s
                                // Party.
                                string newFileName = file.Value.Replace("'", "''");
                                // The invariant culture keeps the number formatting of the key
                                // free of locale separators, so 12345 is always written as 12345.
                                string insertData = string.Format(
                                    CultureInfo.InvariantCulture,
                                    "INSERT INTO BackupFile (FKFile, NewFileName) VALUES ({0}, '{1}')",
                                    file.Key,
                                    newFileName);
                                sqlCommands.Add(insertData);
                            }
                        }

                        // Insert data into BackupFolder table.
                        BackupTrace.Instance.TraceInformation("Insert data into table BackupFolder.");
                        foreach (FolderInfo folder in backupOperator.BackupFolders)
                        {
                            // Null entries and folders without a new name are skipped. PKFolder is
                            // written as given, without the positive-key check used for files.
                            if (folder != null && !folder.NewFolderName.IsNullOrEmpty())
                            {
                                string newFolderName = folder.NewFolderName.Replace("'", "''");
                                string insertData = string.Format(
                                    CultureInfo.InvariantCulture,
                                    "INSERT INTO BackupFolder (FKFolder, NewFolderName) VALUES ({0}, '{1}')",
                                    folder.PKFolder,
                                    newFolderName);
                                sqlCommands.Add(insertData);
                            }
                        }

                        // Insert data into BackupFolderConfiguration table.
                        BackupTrace.Instance.TraceInformation("Insert data into table BackupFolderConfiguration.");
                        foreach (FolderConfigurationInfo watchfolder in backupOperator.BackupWatchFolders)
                        {
                            // Watch folders follow the same rule as folders: null entries and
                            // empty new names are left out, and quotes in the name are doubled.
                            if (watchfolder != null && !watchfolder.NewFolderName.IsNullOrEmpty())
                            {
                                string newFolderName = watchfolder.NewFolderName.Replace("'", "''");
                                string insertData = string.Format(
                                    CultureInfo.InvariantCulture,
                                    "INSERT INTO BackupFolderConfiguration (FKFolderConfiguration, NewFolderName) VALUES ({0}, '{1}')",
                                    watchfolder.PKFolderConfiguration,
                                    newFolderName);
                                sqlCommands.Add(insertData);
                            }
                        }

                        // All INSERT statements go to the database in one batch. When every
                        // collection is empty, the batch is empty.
                        medialibrary.RunSqlCommand(sqlCommands);
                    }

                    // The key sequence is lazy, so it is read again each time the Where clauses
                    // below run the query.
                    var fileKeys = backupOperator.SuccessfulFiles.Select(file => file.PKFile);
                    // Every file that was copied successfully gets IsFileBackedUp set to true in
                    // the backup database.
                    foreach (var file in medialibrary.Entities.File.Where(file => fileKeys.Contains(file.PKFile)))
                    {
                        file.IsFileBackedUp = true;
                    }

                    // On a full backup, every file that is not in the successful list is also
                    // marked as not backed up, so the flags describe exactly this run. An
                    // incremental backup leaves the flags of the other files as they were.
                    if (backupOperator.IsFullBackup)
                    {
                        foreach (var file in medialibrary.Entities.File.Where(file => !fileKeys.Contains(file.PKFile)))
                        {
                            file.IsFileBackedUp = false;
                        }
                    }

                    // Insert-or-update of the BackupAndRestore.BackupId configuration row. An
                    // existing row gets the new value; otherwise a new row is added to the context
                    // and written on Save.
                    var config = medialibrary.Entities.Configuration.Where(item => item.Key == "BackupAndRestore.BackupId").FirstOrDefault();
                    if (config != null)
                    {
                        config.Value = backupId.ToString();
                    }
                    else
                    {
                        config = Configuration.CreateConfiguration("BackupAndRestore.BackupId", backupId.ToString());
                        medialibrary.Entities.AddToConfiguration(config);
                    }

                    // Files that carry the Windows Offline attribute or the recall-on-data-access
                    // attribute are deleted from the backup database. Both flags are tested with a
                    // bitwise AND, so either one is enough for a file to be deleted.
                    foreach (var file in medialibrary.Entities.File.Where(file => ((file.FileAttributes & (int)System.IO.FileAttributes.Offline) == (int)System.IO.FileAttributes.Offline) || ((file.FileAttributes & FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS) == FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS)))
                    {
                        medialibrary.Entities.DeleteObject(file);
                    }

                    // One Save commits the flag updates, the configuration row and the deletions
                    // together; the Backup* tables were already written by the SQL batches.
                    medialibrary.Save();
                }, DispatcherPriority.Normal);
            BackupTrace.Instance.TraceInformation("End update database for backup.");
        }

        /// <summary>
        /// Restores the changes.
        /// </summary>
        /// <param name="restorePath">The restore path.</param>
        /// <param name="restoreOperator">The restore operator.</param>
        public void RestoreChanges(string restorePath, RestoreOperator restoreOperator)
        {
            BackupTrace.Instance.TraceInformation("Start update database for restore.");
            // With an empty restore path or no restore operator, the method logs its start and
            // returns at once without changing any database.
            if (restorePath.IsNullOrEmpty() || restoreOperator == null)
            {
                return;
            }

            // collect the restored folders for gmds update
            List<RestoreGmdsFolder> restoreGmdsFolder = new List<RestoreGmdsFolder>();
            // Set only after the first Save below succeeds. It decides whether UpdateGmds runs
            // once the Invoke call returns.
            bool isLibraryRenamed = false;
            // All restore work runs against the local library through Invoke. restoreGmdsFolder
            // and isLibraryRenamed are captured by the lambda so that results come back out of it.
            MediaLibraries.LocalLibrary.Invoke(
                (medialibrary) =>
                {
                    try
                    {
                        // StoreWins reloads File, Folder and Drive from the database and drops
                        // cached values, so the renames below start from the stored state.
                        medialibrary.Entities.Refresh(RefreshMode.StoreWins, medialibrary.Entities.File);
                        medialibrary.Entities.Refresh(RefreshMode.StoreWins, medialibrary.Entities.Folder);
                        medialibrary.Entities.Refresh(RefreshMode.StoreWins, medialibrary.Entities.Drive);

                        // Update file table.
                        BackupTrace.Instance.TraceInformation("update file table.");
                        var backupFiles = restoreOperator.BackedUpFiles;
                        // allFiles is a query, not a list. Each FirstOrDefault in the loop runs
                        // its own lookup by primary key, and restored files with no matching row
                        // are skipped.
                        var allFiles = medialibrary.Entities.File.Select(file => file);
                        foreach (var newFile in backupFiles)
                        {
                            var foundFile = allFiles.FirstOrDefault(item => item.PKFile == newFile.Key);
                            if (foundFile != null)
                            {
                                foundFile.FileName = newFile.Value;
                            }
                        }

                        // Update Folder table.
                        BackupTrace.Instance.TraceInformation("update Folder table.");
                        // Only the first backup drive key is used. Drives are loaded into memory
                        // with ToList, and their keys are compared as strings. If no drive matches
                        // or the key list is empty, driveKey is null.
                        var driveKey = restoreOperator.BackupDriveKeys.Any() ? medialibrary.Entities.Drive.ToList().FirstOrDefault(drive => drive.PKDrive.ToString() == restoreOperator.BackupDriveKeys.ElementAt(0)) : null;
                        // 0 means no single drive was found, and the later checks then leave the
                        // FKDrive values as they are.
                        long backupDriveKey = driveKey != null ? driveKey.PKDrive : 0;
                        var restoreFolders = restoreOperator.RestoreFolders;
                        // Folders are loaded into a list once. The same tracked objects are
                        // renamed below and are read again in the tag pass, where they already
                        // carry their new names.
                        var allFolders = medialibrary.Entities.Folder.Select(folder => folder).ToList();
                        // Maps each renamed folder to its old last path segment, the old
                        // folder-name tag. Only folders whose last segment actually changes are
                        // added.
                        Dictionary<Folder, string> mediafileToUpdate = new Dictionary<Folder, string>();
                        foreach (var newFolder in restoreFolders)
                        {
                            var foundFolder = allFolders.FirstOrDefault(item => item.PKFolder == newFolder.Key);
                            if (foundFolder != null)
                            {
                                // The last path segment is taken after trailing backslashes are
                                // removed; for example, \Photos\Trip\ becomes \Photos\Trip and
                                // then Trip. A name with no backslash is kept whole, because
                                // LastIndexOf returns -1 and Substring starts at 0.
                                var oldTag = foundFolder.FolderName.TrimEnd('\\');
                                oldTag = oldTag.Substring(oldTag.LastIndexOf('\\') + 1);
                                var newTag = newFolder.Value.TrimEnd('\\');
                                newTag = newTag.Substring(newTag.LastIndexOf('\\') + 1);

                                if (newTag != oldTag)
                                {
                                    mediafileToUpdate[foundFolder] = oldTag;
                                }

                                // The gmds record is built before FolderName is overwritten,
                                // because OldFolderPath and OldDrive have to hold the pre-restore
                                // values that UpdateGmds looks up.
                                restoreGmdsFolder.Add(
                                    new RestoreGmdsFolder
                                    {
                                        MediaObjectFolderId = foundFolder.MediaObjectFolderId,
                                        OldDrive = foundFolder.Drive.DriveName,
                                        OldFolderPath = foundFolder.FolderName,
                                        NewFolderPath = newFolder.Value
                                    });

                                foundFolder.FolderName = newFolder.Value;

                                // Only one drive was backuped.
                                if (backupDriveKey > 0)
                                {
                                    // When one backup drive was found, every restored folder is
                                    // moved onto that drive row. That row is renamed and kept
                                    // below, while the other listed drives are deleted.
                                    foundFolder.FKDrive = backupDriveKey;
                                }
                            }
                        }

                        // Update FolderConfiguration table.
                        BackupTrace.Instance.TraceInformation("update FolderConfiguration table.");
                        // Watch folders are renamed through IndexedFolders rather than raw SQL,
                        // and all their changes are saved with a single SaveChanges once the loop
                        // ends.
                        var indexFolders = medialibrary.IndexedFolders;
                        if (indexFolders != null)
                        {
                            foreach (var indexedFolder in indexFolders)
                            {
                                // Watch folders are matched by primary key. Watch folders that
                                // were not part of the backup stay untouched.
                                FolderConfigurationInfo backedUpFolder = restoreOperator.RestoreWatchFolders.FirstOrDefault(item => item.PKFolderConfiguration == indexedFolder.PKFolderConfiguration);
                                if (backedUpFolder != null)
                                {
                                    // Only one drive was backuped.
                                    if (backupDriveKey > 0)
                                    {
                                        indexedFolder.FKDrive = backupDriveKey;
                                    }

                                    // The whole collection is passed to Rename together with the
                                    // new name. The drive key is set before the rename so both
                                    // changes are saved together.
                                    indexedFolder.Rename(indexFolders, backedUpFolder.NewFolderName);
                                }
                            }

                            indexFolders.SaveChanges();
                        }

                        // Update Drive table.
                        BackupTrace.Instance.TraceInformation("update drive table.");
                        if (driveKey != null)
                        {
                            // The kept drive gets the letter of the restore path; for example, a
                            // restore path of E:\Restore gives DriveName E:. Its VolumeId is
                            // rebuilt from that drive name.
                            var targetDriveName = BROperatorBase.GetDriveLetter(restorePath);
                            driveKey.DriveName = targetDriveName + ":";
                            var volumeDescriptor = VolumeDescriptor.TryFromDriveName(driveKey.DriveName);
                            driveKey.VolumeId = volumeDescriptor.Serialize();
                        }

                        // Delete BackupFile table, BackupFolder table and BackupFolderConfiguration table.
                        BackupTrace.Instance.TraceInformation("delete tables.");
                        // The three Backup* tables are dropped, because their content has now been
                        // applied to the local library.
                        var sqlCommands = new List<string>()
                                              {
                                                  "Drop table BackupFile", 
                                                  "Drop table BackupFolder",
                                                  "Drop table BackupFolderConfiguration"
                                              };
                        medialibrary.RunSqlCommand(sqlCommands);

                        // This Save commits all renames before any drive is deleted. Only after it
                        // succeeds is isLibraryRenamed set, so a failure up to here skips the gmds
                        // update.
                        medialibrary.Save();
                        isLibraryRenamed = true;

                        // Remove unnecessary drives.
                        foreach (var drive in medialibrary.Entities.Drive)
                        {
                            // A drive is deleted when its key is in the backup list and is not the
                            // drive that was kept. With keys 3 and 5 and drive 3 kept, only drive
                            // 5 is removed.
                            if (restoreOperator.BackupDriveKeys.Any(key => key == drive.PKDrive.ToString() && key != backupDriveKey.ToString()))
                            {
                                medialibrary.Entities.Drive.DeleteObject(drive);
                            }
                        }

                        // Commits the drive deletions separately, so the renames saved above
                        // remain even if this step fails.
                        medialibrary.Save();

                        // Update tags
                        if (mediafileToUpdate.Any())
                        {
                            // First tag pass: for each renamed folder, its media files get the new
                            // folder name as a tag. Movies get it as Location and photos as
                            // GeographicalLocation.
                            foreach (var item in mediafileToUpdate)
                            {
                                var backupFolder = item.Key;

                                if (backupFolder != null)
                                {
                                    // Each folder has its own try, so a failure while tagging one
                                    // folder is logged and the loop goes on with the next one.
                                    try
                                    {
                                        // FolderName already holds the restored name here, so
                                        // singleTag is the new last path segment, not the old one.
                                        var singleTag = backupFolder.FolderName.TrimEnd('\\');
                                        singleTag = singleTag.Substring(singleTag.LastIndexOf('\\') + 1);

                                        // Only files whose MediaKindString is one of the two
                                        // MediaKindStrings entries are tagged; every other kind of
                                        // file is left out.
                                        var filtered = backupFolder.Files.Where(
                                            f =>
                                            MediaKindStrings.Contains(f.MediaKindString));

                                        // Movies update
                                        var moviefilesToUpdate = filtered.Where(
                                            file =>
                                            (int)file.MediaKind == (int)MediaKind.Movie);
                                        if (moviefilesToUpdate.Any())
                                        {
                                            Tag.AddTagsToFiles(medialibrary, moviefilesToUpdate, new List<string> { singleTag }, TagTypeValue.Location);
                                        }

                                        // Image file update
                                        var imagefilesToUpdate = filtered.Where(
                                            file =>
                                            (int)file.MediaKind == (int)MediaKind.Photo);
                                        if (imagefilesToUpdate.Any())
                                        {
                                            Tag.AddTagsToFiles(medialibrary, imagefilesToUpdate, new List<string> { singleTag }, TagTypeValue.GeographicalLocation);
                                        }

                                        // Mark the folder tags of these files as parsed.
                                        var fileKeys = filtered.Select(f => f.PKFile);
                                        // FileTag2 rows with KeyType 0 whose key is one of these
                                        // files are marked IsFolderTagParsed, so their folder tags
                                        // count as already parsed.
                                        medialibrary.Entities.FileTag2.Where(fileTag => fileTag.KeyType == 0 && fileKeys.Contains(fileTag.PrimaryKey)).ToList().ForEach(t =>
                                            {
                                                t.IsFolderTagParsed = true;
                                            });
                                    }
                                    catch (Exception ex)
                                    {
                                        MHStackTrace.Instance.Trace(ex);
                                    }
                                }
                            }

                            // Second tag pass: the old folder-name tag is removed from every file
                            // that carries it. It is then added again only to files in folders
                            // whose current last segment still equals that name, so other folders
                            // with the same name keep their tag.
                            foreach (var item in mediafileToUpdate)
                            {
                                try
                                {
                                    var oldTag = item.Value;
                                    // Only Location and GeographicalLocation tags with exactly the
                                    // old name are matched. The file keys are then taken from the
                                    // first match alone.
                                    var tag = medialibrary.Entities.Tag.Where(t => (t.TagType == (int)TagTypeValue.Location || t.TagType == (int)TagTypeValue.GeographicalLocation) && t.TagName.Equals(oldTag)).ToList();
                                    if (tag != null)
                                    {
                                        var allFileKeys = FileTag2.GetAllFileKeysOfTag(medialibrary.Entities, tag.First().PKTag);
                                        if (!allFileKeys.IsNullOrEmpty())
                                        {
                                            // Keys equal to -1 are dropped and the rest are turned
                                            // into long, so they can be compared with PKFile.
                                            var fileKeysl = allFileKeys.Where(key => key != -1).Select(key => (long)key).ToList();
                                            var filesToUpdate = medialibrary.Entities.File.Where(f => fileKeysl.Contains(f.PKFile)).ToList();
                                            Tag.DeleteTagsFromFiles(medialibrary, filesToUpdate, tag);

                                            // allFolders holds the renamed objects, so a folder
                                            // restored under a new name no longer matches oldTag
                                            // and does not get the old tag back.
                                            foreach (var backupfolder in allFolders)
                                            {
                                                var singleTag = backupfolder.FolderName.TrimEnd('\\');
                                                singleTag = singleTag.Substring(singleTag.LastIndexOf('\\') + 1);

                                                if (singleTag == oldTag)
                                                {
                                                    var filtered = backupfolder.Files.Where(
                                                        f =>
                                                        MediaKindStrings.Contains(f.MediaKindString));

                                                    // Movies update
                                                    var moviefilesToUpdate = filtered.Where(
                                                        file =>
                                                        (int)file.MediaKind == (int)MediaKind.Movie);
                                                    if (moviefilesToUpdate.Any())
                                                    {
                                                        Tag.AddTagsToFiles(medialibrary, moviefilesToUpdate, new List<string> { singleTag }, TagTypeValue.Location);
                                                    }

                                                    // Image file update
                                                    var imagefilesToUpdate = filtered.Where(
                                                        file =>
                                                        (int)file.MediaKind == (int)MediaKind.Photo);
                                                    if (imagefilesToUpdate.Any())
                                                    {
                                                        Tag.AddTagsToFiles(medialibrary, imagefilesToUpdate, new List<string> { singleTag }, TagTypeValue.GeographicalLocation);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MHStackTrace.Instance.Trace(ex);
                                }
                            }
                        }

                        // A failure anywhere in this block is only logged. The GMDS update below
                        // runs only when the renames above were saved.
                        medialibrary.Save();
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the block is logged to both traces. When it happens
                        // before the first Save, isLibraryRenamed stays false.
                        MHStackTrace.Instance.Trace(ex);
                        BackupTrace.Instance.TraceInformation(ex.Message);
                    }
                }, DispatcherPriority.Normal);

            // The path mapper and metadata store are changed only after the library renames were
            // committed, so the two stores are not moved while the library keeps its old names.
            if (!isLibraryRenamed)
            {
                BackupTrace.Instance.TraceInformation("Library update failed, gmds not updated.");
                return;
            }

            BackupTrace.Instance.TraceInformation("Start update gmds.");
            // Runs after Invoke has returned, using the folder records that were filled in inside
            // the lambda.
            this.UpdateGmds(restorePath, restoreOperator, restoreGmdsFolder);
            BackupTrace.Instance.TraceInformation("End update gmds.");

            BackupTrace.Instance.TraceInformation("End update database for restore.");
        }

        /// <summary>
        /// The drives to delete
        /// </summary>
        private List<IVolumeDescriptor> deleteDrive = new List<IVolumeDescriptor>();

        /// <summary>
        /// Updates the GMDS.
        /// </summary>
        /// <param name="restorePath">The restore path.</param>
        /// <param name="restoreOperator">The restore operator.</param>
        /// <param name="restoreGmdsFolder">The restore GMDS folder.</param>
        public void UpdateGmds(string restorePath, RestoreOperator restoreOperator, List<RestoreGmdsFolder> restoreGmdsFolder)
        {
            // The path mapper database lives in the shared data directory. The volume list is
            // cleared on each call, so it only holds volumes from this restore.
            var pathMapperPath = Path.Combine(DefaultSettings.BaseDirectoryForSharedData, PathMapperDB);
            this.deleteDrive.Clear();
            try
            {
                // The path mapper stays open for the whole method, including the metadata store
                // step, and is disposed by the using block.
                using (var pathMapper = new PathMapper(pathMapperPath, null))
                {
                    // The drive root of the restore path; for example, E:\Restore gives E:\. Every
                    // moved folder is placed on this volume.
                    var restorePathDrive = BROperatorBase.GetDriveLetter(restorePath) + ":\\";

                    // At the end we need to empty the recovery path directory so that we can
                    // start a new inventory. All media objects from that directory will be deleted.
                    List<string> movedFolders = new List<string>();
                    foreach (var folder in restoreGmdsFolder)
                    {
                        // the path mapper can reoccur some folderid
                        if (movedFolders.Any(item => (folder.OldDrive + folder.OldFolderPath).Contains(item)))
                        {
                            continue;
                        }

                        // Each folder move has its own try, so one failure is logged and the
                        // remaining folders are still moved.
                        try
                        {
                            // The restore volume is resolved again on every pass, from the same
                            // drive root.
                            var restoreVolumeDescriptor = VolumeDescriptor.FromDriveName(restorePathDrive);

                            // change the path of all media objects in path mapper
                            var oldPath = pathMapper.GetPathToObject(new MediaObjectId(folder.MediaObjectFolderId, string.Empty));

                            // The new path is the restored folder path placed on the restore
                            // volume.
                            var newPath = MediaPath.CreateFromWindowsPath(restoreVolumeDescriptor, folder.NewFolderPath);

                            // The path mapper entry is moved first, and the old full path is
                            // recorded only when the move succeeds.
                            pathMapper.MoveFolder(oldPath, newPath);
                            movedFolders.Add(folder.OldDrive + folder.OldFolderPath);

                            // Volumes are compared by their serialized form. An old volume that
                            // differs from the restore volume is recorded once for deletion at the
                            // end.
                            if (oldPath.Volume.Serialize() != newPath.Volume.Serialize())
                            {
                                if (!this.deleteDrive.Any(volume => volume.Serialize() == oldPath.Volume.Serialize()))
                                {
                                    this.deleteDrive.Add(oldPath.Volume);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            MHStackTrace.Instance.Trace(e);
                            BackupTrace.Instance.TraceInformation(e.Message);
                        }
                    }

                    // The global metadata store is opened from the same shared data directory and
                    // disposed once all changes are applied.
                    using (var globalMetadataStore = new GlobalMetadataStoreCore(Path.Combine(DefaultSettings.BaseDirectoryForSharedData, SMMGmdsDB), null))
                    {
                        // rename device relocated in smmgmds, so linked metadatas would keep with new devices.
                        var restoreFileNames = restoreOperator.OldFileToRestoreFile;
                        var volumeChanges = new List<IMediaObjectIdChange>();
                        foreach (var file in restoreFileNames)
                        {
                            // For each restored file, the folder part of its old path and of its
                            // new path are both looked up on the drive of the new file. This gives
                            // the old and new object ids of the folder.
                            string oldDevicePath = LibraryPathHelper.GetFolderNamePart(new Uri(file.Key)).TrimEnd('\\');
                            string newDeviceDrive = BROperatorBase.GetDriveLetter(file.Value) + ":";
                            string newDevicePath = LibraryPathHelper.GetFolderNamePart(new Uri(file.Value)).TrimEnd('\\');
                            var oldObjectId = pathMapper.GetObjectId(MediaPath.CreateFromWindowsPath(VolumeDescriptor.FromDriveName(newDeviceDrive), oldDevicePath, false));
                            var newObjectId = pathMapper.GetObjectId(MediaPath.CreateFromWindowsPath(VolumeDescriptor.FromDriveName(newDeviceDrive), newDevicePath, false));
                            // Each change pairs the old and new object id and is stamped with the
                            // current UTC time.
                            var volumeChange = new MediaObjectIdChange { OldValue = oldObjectId, NewValue = newObjectId, Timestamp = DateTime.UtcNow };
                            volumeChanges.Add(volumeChange);
                        }

                        // All changes are applied to the metadata store in one call, after the
                        // loop has built the full list.
                        globalMetadataStore.ApplyChanges(volumeChanges);
                    }

                    // remove previous backuped drives
                    foreach (var volume in this.deleteDrive)
                    {
                        // Each old volume is deleted from the root, and only after the moves and
                        // the metadata changes are done. The list is cleared at the start of each
                        // call, so only volumes from this restore are deleted.
                        var oldPath = MediaPath.CreateFromWindowsPath(volume, "\\");
                        pathMapper.DeleteVolume(oldPath);
                    }
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                BackupTrace.Instance.TraceInformation(e.Message);
            }
        }

        /// <summary>
        /// Gets the backed up informations.
        /// </summary>
        /// <param name="databasePath">The database path.</param>
        /// <param name="drive">The drive.</param>
        /// <param name="backedUpWatchFolders">The backed up watch folders.</param>
        /// <param name="backedUpFolders">The backed up folders.</param>
        /// <param name="backedUpFiles">The backed up files.</param>
        /// <param name="isUpdateDrives">if set to <c>true</c> [is update drives].</param>
        public void GetBackedUpInformations(string databasePath, string drive, out List<FolderConfigurationInfo> backedUpWatchFolders, out List<FolderInfo> backedUpFolders, out Dictionary<long, string> backedUpFiles, bool isUpdateDrives)
        {
            // The backup library is opened for databasePath before the three queries and shut down
            // after them, because each query runs through MediaLibraries.BackupLibrary.
            this.InitializeBackupLibrary(databasePath, isUpdateDrives);
            // The drive argument is the prefix for the new full paths of watch folders; the files
            // query does not use it.
            backedUpWatchFolders = this.GetBackedUpWatchFolders(databasePath, drive);
            backedUpFolders = this.GetBackedUpFolders(databasePath, drive);
            backedUpFiles = this.GetBackedUpFiles(databasePath);
            ShutdownBackupLibrary();
        }

        /// <summary>
        /// Gets the backed up watch folders.
        /// </summary>
        /// <param name="databasePath">The database path.</param>
        /// <param name="drive">The drive.</param>
        /// <returns>
        /// All watch folders which are backed up.
        /// </returns>
        public List<FolderConfigurationInfo> GetBackedUpWatchFolders(string databasePath, string drive)
        {
            // Any exception is caught and logged, and the caller gets the list built so far, which
            // may be empty.
            BackupTrace.Instance.TraceInformation("Start query backup watch folders.");
            List<FolderConfigurationInfo> watchFolderInfoCollection = new List<FolderConfigurationInfo>();
            IList<string> results = new List<string>();
            try
            {
                MediaLibraries.BackupLibrary.Invoke(
                    (medialibrary) =>
                    {
                        var sqlCommand = new List<string>();
                        // Joins each recorded watch folder to its FolderConfiguration row and that
                        // row's drive, so every result row has the key, drive name, old folder
                        // name and new folder name.
                        string query = "select FKFolderConfiguration, DriveName, FolderName, NewFolderName from FolderConfiguration, BackupFolderConfiguration, Drive where FolderConfiguration.PKFolderConfiguration =  BackupFolderConfiguration.FKFolderConfiguration and FolderConfiguration.FKDrive = Drive.PKDrive";
                        sqlCommand.Add(query);

                        // The results are read once Invoke returns; the list assigned inside the
                        // lambda replaces the empty list declared above.
                        results = medialibrary.QuerySqlCommand(sqlCommand);
                    }, DispatcherPriority.Normal);

                if (!results.IsNullOrEmpty())
                {
                    foreach (string result in results)
                    {
                        if (!result.IsNullOrEmpty())
                        {
                            var info = result.Split('|');
                            // Rows are split on '|'. A row with any count other than four fields,
                            // such as a name that itself contains '|', is skipped.
                            if (info.Count() == 4)
                            {
                                // A key that is not a number makes long.Parse throw. The catch
                                // below then logs it, and the rows after it are not read.
                                var key = long.Parse(info.ElementAt(0));
                                // The full paths join the drive with the folder name; for example,
                                // C: and \Videos\ give C:\Videos\. The new path uses the drive
                                // argument instead of the stored drive name.
                                var fullPath = info.ElementAt(1) + info.ElementAt(2);
                                var newFullPath = drive + info.ElementAt(3);
                                watchFolderInfoCollection.Add(new FolderConfigurationInfo { PKFolderConfiguration = key, FolderName = info.ElementAt(2), FullPath = fullPath, NewFolderName = info.ElementAt(3), NewFullPath = newFullPath });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                BackupTrace.Instance.TraceInformation(ex.Message);
            }

            BackupTrace.Instance.TraceInformation("End query backup watch folders.");
            return watchFolderInfoCollection;
        }

        /// <summary>
        /// Gets the backed up folders.
        /// </summary>
        /// <param name="databasePath">The database path.</param>
        /// <param name="drive">The drive.</param>
        /// <returns>
        /// All folders which are backed up.
        /// </returns>
        public List<FolderInfo> GetBackedUpFolders(string databasePath, string drive)
        {
            BackupTrace.Instance.TraceInformation("Start query backup folders.");
            List<FolderInfo> folderCollection = new List<FolderInfo>();
            IList<string> results = new List<string>();
            try
            {
                MediaLibraries.BackupLibrary.Invoke(
                    (medialibrary) =>
                    {
                        var sqlCommand = new List<string>();
                        // Same join as for watch folders, through BackupFolder and Folder, giving
                        // key, drive name, old name and new name.
                        string query = "select PKFolder, DriveName, FolderName, NewFolderName from Folder, BackupFolder, Drive where Folder.PKFolder =  BackupFolder.FKFolder and Folder.FKDrive = Drive.PKDrive";
                        sqlCommand.Add(query);

                        results = medialibrary.QuerySqlCommand(sqlCommand);
                    }, DispatcherPriority.Normal);

                if (!results.IsNullOrEmpty())
                {
                    foreach (string result in results)
                    {
                        if (!result.IsNullOrEmpty())
                        {
                            var info = result.Split('|');
                            // Rows without exactly four '|'-separated fields are skipped. The
                            // drive argument is not used when building FolderInfo.
                            if (info.Count() == 4)
                            {
                                var key = long.Parse(info.ElementAt(0));
                                var driveName = info.ElementAt(1);
                                var folderName = info.ElementAt(2);
                                var newFolderName = info.ElementAt(3);
                                folderCollection.Add(new FolderInfo { PKFolder = key, DriveName = driveName, FolderName = folderName, NewFolderName = newFolderName });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                BackupTrace.Instance.TraceInformation(ex.Message);
            }

            BackupTrace.Instance.TraceInformation("End query backup folders.");
            return folderCollection;
        }

        /// <summary>
        /// Gets the backed up files.
        /// </summary>
        /// <param name="databasePath">The database path.</param>
        /// <returns>
        /// All files which is backed up.
        /// </returns>
        public Dictionary<long, string> GetBackedUpFiles(string databasePath)
        {
            BackupTrace.Instance.TraceInformation("Start query backup files.");
            Dictionary<long, string> backupFiles = new Dictionary<long, string>();
            IList<string> results = new List<string>();
            try
            {
                MediaLibraries.BackupLibrary.Invoke(
                    (medialibrary) =>
                    {
                        var sqlCommand = new List<string>();
                        // Only the key and new name are read. The rows are not joined to File, so
                        // a row whose file was deleted is still returned.
                        string query = "select FKFile, NewFileName from BackupFile ";
                        sqlCommand.Add(query);

                        results = medialibrary.QuerySqlCommand(sqlCommand);
                    }, DispatcherPriority.Normal);

                if (!results.IsNullOrEmpty())
                {
                    foreach (string result in results)
                    {
                        if (!result.IsNullOrEmpty())
                        {
                            var info = result.Split('|');
                            // Each valid row has exactly two fields. A file name that contains '|'
                            // gives more fields, and that row is skipped.
                            if (info.Count() == 2)
                            {
                                var key = long.Parse(info.ElementAt(0));
                                var newFileName = info.ElementAt(1);

                                // Dictionary.Add throws on a repeated key. The catch then logs it
                                // and returns the entries read before that row.
                                backupFiles.Add(key, newFileName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                BackupTrace.Instance.TraceInformation(ex.Message);
            }

            BackupTrace.Instance.TraceInformation("End query backup files.");
            return backupFiles;
        }

        /// <summary>
        /// The string forms of the Movie and Photo kinds. RestoreChanges compares them with
        /// MediaKindString to choose which files get folder-name tags.
        /// </summary>
        private static readonly string[] MediaKindStrings = new[] { MediaKind.Movie.ToString(), MediaKind.Photo.ToString() };
    }
}
