/*
 * Opens one SQLite media database for each folder, prefix and layout major version, and holds the
 * Entity Framework context through which all queries and saves run. On first use it creates the
 * schema; a stored layout version it can't read is refused, and an older one is upgraded. The
 * thread that builds the library owns it: VerifyAccess checks against that thread's dispatcher,
 * and the Invoke methods bring work from other threads onto it. Settings are stored as text
 * key-value rows. The Report methods turn modification sets into events.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.EntityClient;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// The media library database: opens (and on first use creates) the SQLite file, owns the entity
    /// context and reports what each save changed. It is used on the thread that built it (the
    /// database dispatcher thread of its LibraryAdapter).
    /// </summary>
    public partial class MediaLibrary : IDisposable
    {
        #region Static members

        /// <summary>Version of the database layout that this code creates and reads.</summary>
        public static readonly Version DatabaseVersion = new Version(1, 0);

        /// <summary>
        /// These are the ToString forms of the media kinds. The picture and music names come from
        /// MediaKind.Image and MediaKind.Audio.
        /// </summary>
        public static readonly string MediaKindPictureString = MediaKind.Image.ToString();
        public static readonly string MediaKindVideoString = MediaKind.Video.ToString();
        public static readonly string MediaKindMusicString = MediaKind.Audio.ToString();

        /// <summary>
        /// ModelResource is the base name of the embedded csdl, ssdl and msl files named in the
        /// entity connection string. SchemaResource is the SQL script that a new database file
        /// runs.
        /// </summary>
        const string ModelResource = "Ellemex.Framework.MediaLibrary.Model.Model";
        const string SchemaResource = "Ellemex.Framework.MediaLibrary.Model.Schema.sql";

        /// <summary>
        /// ThreadStatic gives each thread its own value. OpenDatabase sets it only on the thread
        /// that builds the library, so code on any other thread sees null here.
        /// </summary>
        [ThreadStatic]
        static Entities activeContext;

        /// <summary>
        /// The context of the library open on this thread: entities built here belong to it.
        /// </summary>
        public static Entities ActiveContext
        {
            get { return activeContext; }
        }

        public static string DefaultLibraryFolder
        {
            get
            {
                // The folder is only named here. OpenDatabase creates whatever folder holds the
                // database file.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ellemex");
            }
        }

        /// <summary>
        /// These three providers are static and every constructor overwrites them, so the library
        /// built last decides the values that all libraries see.
        /// </summary>
        public static IGlobalMetadataProvider GlobalMetadataProvider { get; private set; }

        public static IGlobalStreamThumbnailProvider GlobalThumbnailProvider { get; private set; }

        public static IObjectIdPathMapper ObjectIdPathMapper { get; private set; }

        /// <summary>
        /// The database file of the current layout: &lt;folder&gt;\&lt;prefix&gt;.&lt;major version&gt;.db.
        /// </summary>
        public static string GetCurrentDatabaseFilePath(string libraryFolder, string fileNamePrefix)
        {
            if (libraryFolder == null) throw new ArgumentNullException("libraryFolder");
            if (string.IsNullOrEmpty(fileNamePrefix)) throw new ArgumentException("A file name prefix is required.", "fileNamePrefix");
            // With folder "C:\Lib" and prefix "Media" at layout 1.0, this gives
            // "C:\Lib\Media.1.db". Only the major number is part of the name, so a change of the
            // minor number keeps the same file and goes through CheckVersion's upgrade.
            return Path.Combine(libraryFolder, string.Format(CultureInfo.InvariantCulture, "{0}.{1}.db", fileNamePrefix, DatabaseVersion.Major));
        }

        public static string GenerateGuid()
        {
            // Format "N" gives 32 hex digits with no hyphens. BuildUniqueFilePath uses this as a
            // file name, and GetGuidFromPath reads it back.
            return Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The guid part of a stored item's file name (the name without its extension).
        /// </summary>
        public static string GetGuidFromPath(string path)
        {
            if (path == null) throw new ArgumentNullException("path");
            // Nothing checks that the name is a guid: "C:\x\photo.jpg" gives "photo".
            return Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// The value that recognises an imported file again: name, size and modification time.
        /// </summary>
        public static string GenerateFileHashValueForImport(string fileName, long fileSize, DateTime lastModificationTime)
        {
            // The name is upper-cased with the invariant culture, so "a.JPG" and "A.jpg" give the
            // same value, and a null name counts as empty. DateTime.Ticks ignores DateTimeKind, so
            // callers must always pass times of the same kind to recognise a file again.
            var text = string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}",
                (fileName ?? string.Empty).ToUpperInvariant(), fileSize, lastModificationTime.Ticks);
            using (var md5 = MD5.Create())
            {
                // BitConverter writes upper-case hex pairs joined by hyphens. Removing the hyphens
                // leaves 32 characters for the 16-byte MD5 digest.
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// This is the dispatcher of the constructing thread; every thread check and every Invoke
        /// or BeginInvoke goes through it.
        /// </summary>
        private readonly Dispatcher dispatcher;
        /// <summary>
        /// The caller's callback is wrapped in an EventHandler so that CheckVersion can call it
        /// with a sender. It stays null when no callback was given.
        /// </summary>
        private readonly EventHandler<MediaLibraryUpgradingEvent> upgrading;
        /// <summary>
        /// Listeners are held through weak references, keyed by the file's primary key. Registering
        /// a listener therefore doesn't keep it alive, and dead entries are pruned when that file
        /// is next notified.
        /// </summary>
        private readonly Dictionary<long, List<WeakReference>> fileChangedEventSinks = new Dictionary<long, List<WeakReference>>();
        private Entities entities;
        private IndexedFolderCollection indexedFolders;
        private FileScannerSettings fileScannerSettings;
        private FileEraser fileEraser;
        private MediaLibraryTracks tracks;
        private SharedIndexerSettingsSync sharedIndexerSettingsSync;
        private ChangeIndexSet changeIndexes;
        /// <summary>
        /// Changed only through Interlocked and read with Volatile, because any thread may begin or
        /// end a counted invocation.
        /// </summary>
        private int pendingAsyncInvokes;
        private bool disposed;

        #endregion

        public MediaLibrary(string libraryFolder, string fileNamePrefix, bool isReadOnly, LibraryFeatures supportedFeatures, ISimpleIpc ipc,
            IGlobalMetadataProvider globalMetadataProvider, IGlobalStreamThumbnailProvider globalThumbnailProvider, IObjectIdPathMapper objectIdPathMapper,
            ISharedIndexedFolderSettings sharedIndexerSettings, LibraryAdapter libraryAdapter, Action<MediaLibraryUpgradingEvent> upgrading,
            bool reportImmediately, bool needUpdateDrives)
        {
            // The arguments are checked before anything else, so a bad call leaves no file or
            // directory behind.
            if (libraryFolder == null) throw new ArgumentNullException("libraryFolder");
            if (string.IsNullOrEmpty(fileNamePrefix)) throw new ArgumentException("A file name prefix is required.", "fileNamePrefix");

            // The dispatcher and the other properties must be set before OpenDatabase.
            // CheckVersion may call Save, which checks this dispatcher, and the shared-settings
            // check reads IsReadOnly, SupportedFeatures and SharedIndexedFolderSettings.
            dispatcher = Dispatcher.CurrentDispatcher;
            IsReadOnly = isReadOnly;
            SupportedFeatures = supportedFeatures;
            SimpleIpc = ipc;
            SharedIndexedFolderSettings = sharedIndexerSettings;
            LibraryAdapter = libraryAdapter;
            ReportImmediately = reportImmediately;
            if (upgrading != null)
            {
                this.upgrading = (sender, e) => upgrading(e);
            }
            GlobalMetadataProvider = globalMetadataProvider;
            GlobalThumbnailProvider = globalThumbnailProvider;
            ObjectIdPathMapper = objectIdPathMapper;

            DatabaseFilePath = GetCurrentDatabaseFilePath(libraryFolder, fileNamePrefix);
            OpenDatabase();

            if (needUpdateDrives)
            {
                // A null list makes UpdateNetworkDrives test each drive's root on the file system.
                UpdateNetworkDrives(null);
            }
            LastUpdate = DateTime.Now;
        }

        #region Properties

        public string DatabaseFilePath { get; private set; }

        public bool IsReadOnly { get; private set; }

        public LibraryFeatures SupportedFeatures { get; private set; }

        public ISimpleIpc SimpleIpc { get; private set; }

        public ISharedIndexedFolderSettings SharedIndexedFolderSettings { get; private set; }

        public LibraryAdapter LibraryAdapter { get; private set; }

        public bool ReportImmediately { get; private set; }

        public DateTime LastUpdate { get; internal set; }

        public Entities Entities
        {
            get
            {
                // Only this public getter checks the thread; code inside this class uses the field
                // directly.
                VerifyAccess();
                return entities;
            }
        }

        public FileEraser FileEraser
        {
            get
            {
                if (fileEraser == null)
                {
                    fileEraser = new FileEraser(LibraryAdapter);
                    // When erasing completes, the report is handed to LibraryAdapter.Invoke, which
                    // calls ReportErasingCompleted on the library with the task id.
                    fileEraser.ErasingCompleted += (sender, e) => LibraryAdapter.Invoke(library => library.ReportErasingCompleted(e.TaskId));
                }
                return fileEraser;
            }
        }

        /// <summary>
        /// Queries over the tracks of the library's playlists.
        /// </summary>
        public MediaLibraryTracks Tracks
        {
            get
            {
                VerifyAccess();
                // Created on the first call and reused after that.
                return tracks ?? (tracks = new MediaLibraryTracks(this));
            }
        }

        /// <summary>
        /// The watched folders, loaded from the folder configurations on first use.
        /// </summary>
        public IndexedFolderCollection IndexedFolders
        {
            get
            {
                VerifyAccess();
                if (indexedFolders == null)
                {
                    var folders = new List<IndexedFolder>();
                    // The rows are loaded with ToList first, so building the folders doesn't run
                    // inside an open query.
                    foreach (var configuration in entities.FolderConfiguration.ToList())
                    {
                        try
                        {
                            folders.Add(new IndexedFolder(this, configuration));
                        }
                        catch (Exception ex)
                        {
                            // A configuration whose folder can't be built is traced and skipped,
                            // so one bad row doesn't stop the others from loading.
                            MHStackTrace.Instance.Trace(ex);
                        }
                    }
                    indexedFolders = new IndexedFolderCollection(this, folders);
                    if (sharedIndexerSettingsSync != null)
                    {
                        // The shared settings are synced once, right after the first load.
                        sharedIndexerSettingsSync.SyncIndexedFolders(indexedFolders);
                    }
                }
                return indexedFolders;
            }
        }

        /// <summary>
        /// The small-file limits of the scanner, stored in the Configuration table.
        /// </summary>
        public FileScannerSettings FileScannerSettings
        {
            get
            {
                if (fileScannerSettings == null)
                {
                    // A key that is missing or unreadable gives 0 or false. The result is cached,
                    // and later changes to the rows are not read again until the setter replaces
                    // the cache.
                    fileScannerSettings = new FileScannerSettings(
                        ReadConfigurationValue(Configuration.SmallImageSizeKey, 0),
                        ReadConfigurationValue(Configuration.SmallMusicSizeKey, 0),
                        ReadConfigurationValue(Configuration.SmallVideoSizeKey, 0),
                        ReadConfigurationValue(Configuration.IncludeWindowsLibrariesKey, false));
                }
                return fileScannerSettings;
            }
            set
            {
                // A null value throws before any row is written.
                if (value == null) throw new ArgumentNullException("value");
                WriteConfigurationValue(Configuration.SmallImageSizeKey, value.SmallImageSize);
                WriteConfigurationValue(Configuration.SmallMusicSizeKey, value.SmallMusicSize);
                WriteConfigurationValue(Configuration.SmallVideoSizeKey, value.SmallVideoSize);
                WriteConfigurationValue(Configuration.IncludeWindowsLibrariesKey, value.IncludeWindowsLibrary);
                Save(true);
                // The cache, the shared settings and the event are updated only after the save
                // returns, so a failing save leaves the old settings in the cache.
                fileScannerSettings = value;
                if (sharedIndexerSettingsSync != null)
                {
                    sharedIndexerSettingsSync.SyncFileScannerSettings();
                }
                Raise(FileScannerSettingsChanged, EventArgs.Empty);
            }
        }

        #endregion

        #region Opening the database

        private void OpenDatabase()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DatabaseFilePath));
            // A file that is missing or has zero length holds no schema, so both cases count as
            // new.
            bool isNew = !System.IO.File.Exists(DatabaseFilePath) || new FileInfo(DatabaseFilePath).Length == 0;
            // A read-only library still opens a new file writable, because the schema and the
            // version row have to be written. FailIfMissing false lets the open create the file,
            // and BinaryGUID false has the SQLite provider store guids as text.
            var providerConnectionString = new SQLiteConnectionStringBuilder
            {
                DataSource = DatabaseFilePath,
                ReadOnly = IsReadOnly && !isNew,
                FailIfMissing = false,
                BinaryGUID = false,
            }.ConnectionString;

            if (isNew)
            {
                CreateSchema(providerConnectionString);
            }

            var entityConnectionString = new EntityConnectionStringBuilder
            {
                Metadata = string.Format(CultureInfo.InvariantCulture, "res://{0}/{1}.csdl|res://{0}/{1}.ssdl|res://{0}/{1}.msl",
                    typeof(MediaLibrary).Assembly.GetName().Name, ModelResource),
                Provider = "System.Data.SQLite.EF6",
                ProviderConnectionString = providerConnectionString,
            }.ConnectionString;

            SQLiteDbConfiguration.Apply();
            entities = new Entities(entityConnectionString);
            entities.MediaLibrary = this;
            // The context is made active on this thread before CheckVersion reads or writes any
            // configuration entry through it.
            activeContext = entities;

            CheckVersion(isNew);
            // The sync is built only for a writable library whose features include either shared
            // flag and that was given shared settings. Otherwise it stays null and every sync call
            // below is skipped.
            if (!IsReadOnly && (SupportedFeatures & (LibraryFeatures.SharedFileScannerSettings | LibraryFeatures.SharedIndexedFolders)) != 0 && SharedIndexedFolderSettings != null)
            {
                sharedIndexerSettingsSync = new SharedIndexerSettingsSync(this);
            }
        }

        private static void CreateSchema(string providerConnectionString)
        {
            string script;
            using (var stream = typeof(MediaLibrary).Assembly.GetManifestResourceStream(SchemaResource))
            using (var reader = new StreamReader(stream))
            {
                script = reader.ReadToEnd();
            }
            using (var connection = new SQLiteConnection(providerConnectionString))
            {
                connection.Open();
                // The script and the version row run in one transaction, so either both are
                // committed or neither is. The version row is what CheckVersion looks for.
                using (var transaction = connection.BeginTransaction())
                using (var command = connection.CreateCommand())
                {
                    command.Transaction = transaction;
                    command.CommandText = script;
                    // The SQLite provider runs every statement of the script in a single
                    // ExecuteNonQuery.
                    command.ExecuteNonQuery();
                    command.CommandText = "INSERT INTO Configuration (Key, Value) VALUES (@key, @value)";
                    command.Parameters.AddWithValue("@key", Configuration.DatabaseVersionKey);
                    command.Parameters.AddWithValue("@value", DatabaseVersion.ToString());
                    command.ExecuteNonQuery();
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Refuses a database of a later layout; an older one is upgraded to this layout.
        /// </summary>
        private void CheckVersion(bool isNew)
        {
            // With the layout at 1.0, a stored "1.0" passes unchanged. "2.0" and "0.9" are refused
            // for their major number, and "1.3" is refused as later. Only the same major number
            // with a lower minor number is upgraded.
            var stored = ReadConfigurationValue(Configuration.DatabaseVersionKey, (string)null);
            Version storedVersion;
            if (!Version.TryParse(stored ?? string.Empty, out storedVersion))
            {
                // A missing, empty or unparsable value is refused.
                throw new InvalidDatabaseException("The media library database has no valid version.", DatabaseVersion, null);
            }
            if (storedVersion.Major != DatabaseVersion.Major || storedVersion > DatabaseVersion)
            {
                throw new InvalidDatabaseException("The media library database has another version.", DatabaseVersion, storedVersion);
            }
            // A new file has just been given the current version, so it never reaches the upgrade.
            if (!isNew && storedVersion < DatabaseVersion)
            {
                var handler = upgrading;
                if (handler != null)
                {
                    // The callback runs before the new version is written, while the stored
                    // version is still the old one.
                    handler(this, new MediaLibraryUpgradingEvent(storedVersion, DatabaseVersion));
                }
                WriteConfigurationValue(Configuration.DatabaseVersionKey, DatabaseVersion.ToString());
                // Save(false) persists the new version number without raising change reports.
                Save(false);
            }
        }

        #endregion

        #region Saving

        /// <summary>
        /// Saves the pending changes; with <paramref name="forceSave"/> the changes are also reported.
        /// </summary>
        public void Save(bool forceSave)
        {
            // A call with only a bool binds to this overload, not to the one with a default
            // StartWriteBack.
            VerifyAccess();
            entities.Save(forceSave);
        }

        /// <summary>
        /// Saves the pending changes and reports them; with <paramref name="performUnconditionally"/>
        /// false the changes are saved without a report.
        /// </summary>
        public void Save(bool performUnconditionally, StartWriteBack startWriteBack = StartWriteBack.No)
        {
            VerifyAccess();
            entities.Save(performUnconditionally, startWriteBack);
        }

        /// <summary>
        /// Saves the pending changes and reports them.
        /// </summary>
        public void Save()
        {
            Save(true);
        }

        public void SaveNotReport()
        {
            Save(false);
        }

        public void SaveAndStartWriteBack(StartWriteBack startWriteBack = StartWriteBack.OnlyForChangedFiles)
        {
            VerifyAccess();
            // This always passes true, unlike Save(bool, StartWriteBack), where the caller
            // chooses.
            entities.Save(true, startWriteBack);
        }

        #endregion

        #region Configuration values

        public T ReadConfigurationValue<T>(string key, T defaultValue)
        {
            var entry = Configuration.GetConfiguration(entities, key);
            // A missing row or a null value gives the default.
            if (entry == null || entry.Value == null)
            {
                return defaultValue;
            }
            try
            {
                // Conversion uses the invariant culture, so it reads the texts that
                // WriteConfigurationValue writes: "True" becomes a bool and "42" becomes an int.
                // An unreadable value such as "abc" for an int gives the default. An overflowing
                // one such as "3000000000" for an int raises OverflowException, which is not
                // caught here.
                return (T)Convert.ChangeType(entry.Value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
            catch (InvalidCastException)
            {
                return defaultValue;
            }
        }

        internal void WriteConfigurationValue<T>(string key, T value)
        {
            // The value is only staged in the context; it reaches the database with the next Save.
            var text = Convert.ToString(value, CultureInfo.InvariantCulture);
            var entry = Configuration.GetConfiguration(entities, key);
            if (entry == null)
            {
                entities.AddToConfiguration(Configuration.CreateConfiguration(key, text));
            }
            else if (entry.Value != text)
            {
                entry.Value = text;
            }
        }

        public void StoreLastPathmapperUpdateIndex(long index)
        {
            WriteConfigurationValue(Configuration.LastPathMapperUpdateIndexKey, index);
            // Save(false) persists the index without raising change reports.
            Save(false);
        }

        public void StoreLastMetadataUpdateIndex(long index)
        {
            WriteConfigurationValue(Configuration.LastMetadataUpdateIndexKey, index);
            Save(false);
        }

        /// <summary>
        /// The change indexes of the global metadata store that this library caused itself.
        /// </summary>
        internal ChangeIndexSet GetChangeIndexes()
        {
            if (changeIndexes == null)
            {
                changeIndexes = new ChangeIndexSet();
                var stored = ReadConfigurationValue(Configuration.ChangeIndexSetsCausedByMe, (string)null);
                if (!string.IsNullOrEmpty(stored))
                {
                    // The stored set is read only once; after that every change works on the
                    // cached set in memory.
                    changeIndexes.Deserialize(stored);
                }
            }
            return changeIndexes;
        }

        public void AddToGmdsChangeIndexSetsCausedByMe(IEnumerable<long> indexes)
        {
            if (indexes == null) throw new ArgumentNullException("indexes");
            var set = GetChangeIndexes();
            foreach (var index in indexes)
            {
                // Only the set in memory changes here. SaveChangeIndexes writes it back.
                set.Add(index);
            }
        }

        public void SaveChangeIndexes()
        {
            // This only stages the row; the next Save persists it.
            WriteConfigurationValue(Configuration.ChangeIndexSetsCausedByMe, GetChangeIndexes().Serialize());
        }

        #endregion

        #region Drives and folders

        /// <summary>
        /// The drive entry of a drive name, added (and saved) when there is none.
        /// </summary>
        public Drive ForceDrive(string driveName, IVolumeDescriptor volumeDescriptor)
        {
            if (driveName == null) throw new ArgumentNullException("driveName");
            // Rows are fetched by name first and the volume is tested in memory, calling Serialize
            // for each row. A row is taken when no descriptor is given, when it has no volume id,
            // or when its volume id matches. So with "E:" rows for volume A and volume B, a
            // descriptor of B picks the B row.
            var drive = entities.Drive.Where(item => item.DriveName == driveName).ToList()
                .FirstOrDefault(item => volumeDescriptor == null || item.VolumeId == null || item.VolumeId == volumeDescriptor.Serialize());
            if (drive == null)
            {
                // A new drive starts out connected exactly when its root can be found now.
                // Save(true) stores it and reports it before it is returned.
                drive = Drive.CreateDrive(0, driveName, DriveRootExists(driveName), false);
                drive.VolumeId = volumeDescriptor != null ? volumeDescriptor.Serialize() : null;
                entities.AddToDrive(drive);
                Save(true);
            }
            return drive;
        }

        /// <summary>
        /// The drive entry of a device's drive name, added (and saved) when there is none. The drive
        /// of a device that is no local path (a phone, camera or Wi-Fi device) can't be found on the
        /// file system: with isConnected the caller marks it connected; otherwise the file system
        /// tells, as for a local drive (a device's root address by the folder it is mounted at). A
        /// drive that is added gets the volume of its root, as a local drive does (none when the name
        /// holds no root).
        /// </summary>
        public Drive ForceDrive(string driveName, bool isConnected)
        {
            // The separator is appended so the volume is read from the drive's root: "E:" becomes
            // "E:\".
            var drive = ForceDrive(driveName, VolumeDescriptor.TryFromDriveName(driveName + Path.DirectorySeparatorChar));
            // This only ever sets a drive connected, never disconnected, and it saves only when
            // the state changes.
            if ((isConnected || DriveRootExists(driveName)) && !drive.IsConnected)
            {
                drive.IsConnected = true;
                Save(true);
            }
            return drive;
        }

        /// <summary>
        /// Whether the root of a drive is there: a lettered drive's ("E:\"), or the folder that a
        /// device's root address (usb://e/) is mounted at.
        /// </summary>
        private static bool DriveRootExists(string driveName)
        {
            Uri address;
            if (driveName.Length > 3 && Uri.TryCreate(driveName, UriKind.Absolute, out address) && !address.IsFile)
            {
                var fileUri = VolumeIdPathMapper.TranslateToFileUri(address);
                return fileUri != null && Directory.Exists(fileUri.LocalPath);
            }
            return Directory.Exists(driveName + Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The folder entry of a drive's folder, added (and saved) when there is none.
        /// </summary>
        public Folder ForceFolder(Drive drive, string folderName)
        {
            if (drive == null) throw new ArgumentNullException("drive");
            if (folderName == null) throw new ArgumentNullException("folderName");
            var folder = drive.GetFolder(folderName);
            if (folder == null)
            {
                // The new folder is tied to the drive's key, then stored and reported before it is
                // returned.
                folder = Folder.CreateFolder(0, drive.PKDrive, folderName, 0);
                entities.AddToFolder(folder);
                Save(true);
            }
            return folder;
        }

        /// <summary>
        /// The connected drive of a drive name, or null.
        /// </summary>
        public Drive FindConnectedDrive(string driveName)
        {
            // Returns null when no connected drive has this name, and the first match when several
            // do.
            return entities.Drive.FirstOrDefault(item => item.DriveName == driveName && item.IsConnected);
        }

        /// <summary>
        /// Marks the drives connected or not as they are found now; only a change is saved and
        /// reported.
        /// </summary>
        public void UpdateNetworkDrives(IEnumerable<string> connectedDriveNames)
        {
            // Names are compared ignoring case, so "e:" counts for a drive stored as "E:".
            var names = connectedDriveNames != null ? new HashSet<string>(connectedDriveNames, StringComparer.OrdinalIgnoreCase) : null;
            bool changed = false;
            foreach (var drive in entities.Drive.ToList())
            {
                bool connected = names != null ? names.Contains(drive.DriveName) : DriveRootExists(drive.DriveName);
                if (drive.IsConnected != connected)
                {
                    drive.IsConnected = connected;
                    changed = true;
                    // DeviceChanged is raised for each drive that changed, before anything is
                    // saved.
                    Raise(DeviceChanged, new MediaLibraryDeviceChangedEventArgs(drive, connected));
                }
            }
            // This is set even when nothing changed. A read-only library keeps the new states only
            // in memory, saves nothing and raises no DriveStateUpdated.
            IsDriveStateUpdated = true;
            if (changed && !IsReadOnly)
            {
                Save(true);
                Raise(DriveStateUpdated, EventArgs.Empty);
            }
        }

        #endregion

        #region File storage

        /// <summary>
        /// The folder beside the database that holds the files stored under a key.
        /// </summary>
        public string BuildFileStorageRootFolder(string key)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentException("A storage key is required.", "key");
            // With database "C:\Lib\Media.1.db" and key "Thumbs", this gives
            // "C:\Lib\Media.1.Storage\Thumbs". The folder is not created here.
            return Path.Combine(Path.GetDirectoryName(DatabaseFilePath),
                Path.GetFileNameWithoutExtension(DatabaseFilePath) + ".Storage", key);
        }

        public string BuildUniqueFilePath(string storageKey, string itemGuid, string extension)
        {
            // The extension is appended as given, dot included. A null guid gets a new one, giving
            // "...\Thumbs\<32 hex digits>.jpg" for ".jpg".
            return Path.Combine(BuildFileStorageRootFolder(storageKey), (itemGuid ?? GenerateGuid()) + extension);
        }

        #endregion

        #region Thread access

        public bool CheckAccess()
        {
            return dispatcher.CheckAccess();
        }

        public void VerifyAccess()
        {
            // After Dispose this throws ObjectDisposedException. On the wrong thread the
            // dispatcher throws InvalidOperationException.
            if (disposed)
            {
                throw new ObjectDisposedException("MediaLibrary");
            }
            dispatcher.VerifyAccess();
        }

        public void Invoke(Action<MediaLibrary> action)
        {
            if (action == null) throw new ArgumentNullException("action");
            // On the library's thread the action runs at once. On any other thread the caller
            // blocks until the dispatcher has run it, and exceptions reach the caller either way.
            if (CheckAccess())
            {
                action(this);
            }
            else
            {
                dispatcher.Invoke(new Action(() => action(this)));
            }
        }

        public void Invoke(Action action)
        {
            if (action == null) throw new ArgumentNullException("action");
            if (CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        public TResult Invoke<TResult>(Func<MediaLibrary, TResult> func)
        {
            if (func == null) throw new ArgumentNullException("func");
            // The dispatcher returns object, so the result is cast back to TResult.
            return CheckAccess() ? func(this) : (TResult)dispatcher.Invoke(new Func<TResult>(() => func(this)));
        }

        public DispatcherOperation BeginInvoke(Action action)
        {
            // The BeginInvoke methods always queue the work, even on the library's own thread, and
            // return without waiting.
            return dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }

        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Action action)
        {
            return dispatcher.BeginInvoke(priority, action);
        }

        public DispatcherOperation BeginInvoke(Action<MediaLibrary> action)
        {
            return dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => action(this)));
        }

        public DispatcherOperation BeginInvoke<TArgument>(TArgument arg, Action<MediaLibrary, TArgument> action)
        {
            // The argument is captured when BeginInvoke is called, not when the action runs.
            return dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => action(this, arg)));
        }

        public DispatcherOperation BeginInvoke<TArgument>(DispatcherPriority priority, TArgument arg, Action<MediaLibrary, TArgument> action)
        {
            return dispatcher.BeginInvoke(priority, new Action(() => action(this, arg)));
        }

        /// <summary>Counts work handed to the dispatcher that is not finished yet.</summary>
        public void BeginAysncInvoke()
        {
            // Every call must be matched by one EndAysncInvoke, or WaitAllAysncInvokeFinished
            // never returns.
            Interlocked.Increment(ref pendingAsyncInvokes);
        }

        public void EndAysncInvoke()
        {
            Interlocked.Decrement(ref pendingAsyncInvokes);
        }

        /// <summary>
        /// Runs the queued dispatcher work until every counted invocation has ended.
        /// </summary>
        public void WaitAllAysncInvokeFinished()
        {
            while (Volatile.Read(ref pendingAsyncInvokes) > 0)
            {
                if (CheckAccess())
                {
                    // On the library's thread this pushes a nested frame that ends when a
                    // Background item runs. Work queued at higher priority, such as Normal, runs
                    // first, and then the count is checked again.
                    var frame = new DispatcherFrame();
                    dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                    Dispatcher.PushFrame(frame);
                }
                else
                {
                    // Other threads can't pump this dispatcher, so they poll every 10 ms.
                    Thread.Sleep(10);
                }
            }
        }

        #endregion

        #region Change reports

        /// <summary>
        /// Handlers run synchronously inside the method that raises them. If one throws, the
        /// exception escapes to that method's caller and the handlers after it don't run.
        /// </summary>
        public event EventHandler<MediaLibraryDeviceChangedEventArgs> DeviceChanged;
        public event EventHandler<MediaLibraryFilesChangedEventArgs> FilesChanged;
        public event EventHandler<FolderRenameEventArgs> FolderRenamed;
        public event EventHandler<FolderChangedEventArgs> FolderChanged;
        public event EventHandler<PlaylistFileChangedEventArgs> PlaylistFileChanged;
        public event EventHandler<EventArgs> FileScannerSettingsChanged;
        public event EventHandler<IndexedFoldersChangedEventArgs> IndexedFoldersChanged;
        public event EventHandler<TagsChangedEventArgs> TagsChanged;
        public event EventHandler<TagKeyListChangedEventArgs> TagKeyListChanged;
        public event EventHandler<FaceChangedEventArgs> FaceChanged;
        public event EventHandler<PlaylistsChangedEventArgs> PlaylistsChanged;
        public event EventHandler<PersonChangedEventArgs> PersonChanged;
        public event EventHandler<ErasingCompletedEventArgs> ErasingCompleted;
        public event EventHandler<SmartAlbumTagsChangedEventArgs> SmartAlbumTagChanged;
        public event EventHandler<SmartAlbumsChangedEventArgs> SmartAlbumsChanged;
        public event EventHandler<EventArgs> DriveStateUpdated;
        public event EventHandler<PlaceChangedEventArgs> PlaceChanged;
        public event EventHandler<PlaceFileChangedEventArgs> PlaceFileChanged;
        public event EventHandler<ShareChangedEventArgs> ShareChanged;
        public event EventHandler<ShareFileChangedEventArgs> ShareFileChanged;
        public event EventHandler<MovieAndTVShowChangedEventArgs> MovieAndTVShowChanged;
        public event EventHandler<MovieAndTVShowFileChangedEventArgs> MovieAndTVShowFileChanged;
        public event EventHandler<TVShowEpisodeChangedEventArgs> TVShowEpisodeChanged;
        public event EventHandler<TVShowSeason.TVShowSeasonChangedEventArgs> TVShowSeasonChanged;
        public event EventHandler<Face2ChangedEventArgs> Face2Changed;
        public event EventHandler<Person2ChangedEventArgs> Person2Changed;

        private void Raise<T>(EventHandler<T> handler, T args)
        {
            // The handler arrives as a parameter value, so it can't turn null between the test and
            // the call.
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private static bool IsEmpty<T>(Modifications<T> mods) where T : class
        {
            // All four lists must be empty to count as no change.
            return mods.Added.Count == 0 && mods.Modified.Count == 0 && mods.Deleted.Count == 0 && mods.ModifiedWModifications.Count == 0;
        }

        private static IEnumerable<EntityWithModifications<T>> ModifiedWithChanges<T>(Modifications<T> mods) where T : class
        {
            // Only entries that carry recorded modifications are returned. Plain Modified entries
            // don't appear in the events built from this, although IsEmpty still counts them.
            return mods.ModifiedWModifications;
        }

        internal void ReportFilesChanged(Modifications<File> mods, DateTime timestamp)
        {
            if (IsEmpty(mods)) return;
            foreach (var file in mods.Modified)
            {
                // The reported changes are set on each file before the event is raised, so
                // handlers can read them: null for a plain modification, the recorded set
                // otherwise.
                file.SetReportedChanges(null);
            }
            foreach (var modified in mods.ModifiedWModifications)
            {
                modified.Entity.SetReportedChanges(modified.Modifications);
            }
            // The modified files combine both kinds of modification, and Union lists a file only
            // once.
            Raise(FilesChanged, new MediaLibraryFilesChangedEventArgs(mods.Added, mods.Modified.Union(mods.ModifiedWModifications.Select(m => m.Entity)), mods.Deleted, timestamp));
            // Only modified files reach the weak listeners; added and deleted files don't.
            foreach (var file in mods.Modified.Union(mods.ModifiedWModifications.Select(m => m.Entity)))
            {
                NotifyFileChangedEventSinks(file);
            }
        }

        internal void ReportFolderChanges(Modifications<Folder> mods)
        {
            foreach (var folder in mods.Added) Raise(FolderChanged, new FolderChangedEventArgs(folder, FolderChangedType.Added));
            foreach (var folder in mods.Modified.Union(mods.ModifiedWModifications.Select(m => m.Entity)))
            {
                // A rename is reported only when OldName is set and differs. It is cleared
                // afterwards so a later save doesn't report the same rename again. Modified
                // folders that weren't renamed raise nothing.
                if (folder.OldName != null && folder.OldName != folder.FolderName)
                {
                    Raise(FolderRenamed, new FolderRenameEventArgs(folder, folder.OldName, folder.FolderName));
                    folder.OldName = null;
                }
            }
            foreach (var folder in mods.Deleted) Raise(FolderChanged, new FolderChangedEventArgs(folder, FolderChangedType.Deleted));
        }

        internal void ReportDriveChanges(Modifications<Drive> mods)
        {
            // Added and modified drives are reported with false as the second argument, whatever
            // their state; deleted drives are not reported.
            foreach (var drive in mods.Added.Union(mods.Modified).Union(mods.ModifiedWModifications.Select(m => m.Entity)))
            {
                Raise(DeviceChanged, new MediaLibraryDeviceChangedEventArgs(drive, false));
            }
        }

        internal void ReportPlaylistFilesChanged(Modifications<PlaylistFile> mods)
        {
            if (IsEmpty(mods)) return;
            // The event carries only added and deleted entries, even when only modifications
            // caused it.
            Raise(PlaylistFileChanged, new PlaylistFileChangedEventArgs(mods.Added, mods.Deleted));
        }

        internal void ReportPlaylistsChanged(Modifications<Playlist> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(PlaylistsChanged, new PlaylistsChangedEventArgs(mods.Added, mods.Modified, mods.Deleted));
        }

        internal void ReportTagsChanged(Modifications<Tag> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(TagsChanged, new TagsChangedEventArgs(mods.Added, mods.Deleted, ModifiedWithChanges(mods)));
        }

        internal void ReportTagkeyListChanged(TagKeyListChangedEventArgs args)
        {
            Raise(TagKeyListChanged, args);
        }

        internal void ReportFaceChanged(Modifications<Face> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(FaceChanged, new FaceChangedEventArgs(mods.Added, ModifiedWithChanges(mods), mods.Deleted));
        }

        internal void ReportPersonChanged(Modifications<Person> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(PersonChanged, new PersonChangedEventArgs(mods.Added, ModifiedWithChanges(mods), mods.Deleted));
        }

        internal void ReportSmartAlbumTagsChanged(Modifications<SmartAlbumTag> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(SmartAlbumTagChanged, new SmartAlbumTagsChangedEventArgs(mods.Added, mods.Deleted));
        }

        internal void ReportSmartAlbumsChanged(Modifications<SmartAlbum> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(SmartAlbumsChanged, new SmartAlbumsChangedEventArgs(mods.Added, mods.Modified, mods.Deleted));
        }

        internal void ReportPlaceChanged(Modifications<Place> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(PlaceChanged, new PlaceChangedEventArgs(mods.Added, ModifiedWithChanges(mods), mods.Deleted));
        }

        internal void ReportPlaceFileChanged(Modifications<PlaceFile> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(PlaceFileChanged, new PlaceFileChangedEventArgs(mods.Added, ModifiedWithChanges(mods), mods.Deleted));
        }

        internal void ReportShareChanged(Modifications<Share> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(ShareChanged, new ShareChangedEventArgs(mods.Added, ModifiedWithChanges(mods), mods.Deleted));
        }

        internal void ReportShareFileChanged(Modifications<ShareFile> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(ShareFileChanged, new ShareFileChangedEventArgs(mods.Added, ModifiedWithChanges(mods), mods.Deleted));
        }

        internal void ReportMovieAndTVShowChanged(Modifications<MovieAndTVShow> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(MovieAndTVShowChanged, new MovieAndTVShowChangedEventArgs(mods.Added, ModifiedWithChanges(mods), mods.Deleted));
        }

        internal void ReportMovieAndTVShowFileChanged(Modifications<MovieAndTVShowFile> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(MovieAndTVShowFileChanged, new MovieAndTVShowFileChangedEventArgs(mods.Added, ModifiedWithChanges(mods), mods.Deleted));
        }

        internal void ReportTVShowEpisodeChanged(Modifications<TVShowEpisode> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(TVShowEpisodeChanged, new TVShowEpisodeChangedEventArgs(mods.Added, ModifiedWithChanges(mods), mods.Deleted));
        }

        internal void ReportTVShowSeasonChanged(Modifications<TVShowSeason> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(TVShowSeasonChanged, new TVShowSeason.TVShowSeasonChangedEventArgs(mods.Added, ModifiedWithChanges(mods), mods.Deleted));
        }

        internal void ReportFace2Changed(Modifications<Face2> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(Face2Changed, new Face2ChangedEventArgs(mods.Added, ModifiedWithChanges(mods), mods.Deleted));
        }

        internal void ReportPerson2Changed(Modifications<Person2> mods)
        {
            if (IsEmpty(mods)) return;
            Raise(Person2Changed, new Person2ChangedEventArgs(mods.Added, ModifiedWithChanges(mods), mods.Deleted));
        }

        internal void ReportIndexedFoldersChanged(IndexedFoldersChangedEventArgs args)
        {
            Raise(IndexedFoldersChanged, args);
            if (sharedIndexerSettingsSync != null)
            {
                // The changed folders are also pushed to the shared folder list when a sync
                // exists.
                sharedIndexerSettingsSync.UpdateSharedFolderListFromInternalList(args.Result.ChangedFolders);
            }
        }

        internal void ReportErasingCompleted(int taskId)
        {
            Raise(ErasingCompleted, new ErasingCompletedEventArgs(taskId));
        }

        /// <summary>
        /// Registers a weak listener that hears of every saved change of one file.
        /// </summary>
        public void AddFileChangedEventSink(long primaryKey, IWeakEventListener eventSink)
        {
            if (eventSink == null) throw new ArgumentNullException("eventSink");
            List<WeakReference> sinks;
            if (!fileChangedEventSinks.TryGetValue(primaryKey, out sinks))
            {
                fileChangedEventSinks[primaryKey] = sinks = new List<WeakReference>();
            }
            // Registering the same listener twice stores two references, so it is notified twice.
            sinks.Add(new WeakReference(eventSink));
        }

        private void NotifyFileChangedEventSinks(File file)
        {
            List<WeakReference> sinks;
            if (!fileChangedEventSinks.TryGetValue(file.PKFile, out sinks))
            {
                return;
            }
            // Dead references are pruned first. A target that is collected in between comes back
            // null and is dropped by OfType.
            sinks.RemoveAll(reference => !reference.IsAlive);
            // ToList takes a snapshot, so a listener that registers more listeners while handling
            // the notice doesn't break this loop.
            foreach (var sink in sinks.Select(reference => reference.Target).OfType<IWeakEventListener>().ToList())
            {
                sink.ReceiveWeakEvent(typeof(MediaLibrary), file, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// True once the connection state of the drives was checked (UpdateNetworkDrives ran).
        /// </summary>
        public bool IsDriveStateUpdated { get; private set; }

        /// <summary>
        /// The person of the key, or null.
        /// </summary>
        public Person2 GetPerson(long personKey)
        {
            VerifyAccess();
            return Person2.GetPerson(entities, personKey);
        }

        /// <summary>
        /// Runs the SQL commands on the database, in order, in one transaction.
        /// </summary>
        public void RunSqlCommand(IEnumerable<string> sqlCommands)
        {
            if (sqlCommands == null) throw new ArgumentNullException("sqlCommands");
            VerifyAccess();
            // Both methods use the store connection beneath the entity connection. They open it
            // only when it is closed, and close it only when they opened it, so a connection the
            // context already holds stays open.
            var connection = ((EntityConnection)entities.Connection).StoreConnection;
            bool opened = OpenStoreConnection(connection);
            try
            {
                // All commands run in one transaction. If any command throws, the transaction is
                // disposed without a commit and none of the commands take effect; an empty list
                // commits nothing.
                using (var transaction = connection.BeginTransaction())
                {
                    foreach (var sql in sqlCommands)
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = sql;
                            command.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                }
            }
            finally
            {
                if (opened) connection.Close();
            }
        }

        /// <summary>
        /// Runs the SQL queries; each row of their results is one text, its columns joined by '|'.
        /// </summary>
        public IList<string> QuerySqlCommand(IEnumerable<string> sqlQueries)
        {
            if (sqlQueries == null) throw new ArgumentNullException("sqlQueries");
            VerifyAccess();
            var rows = new List<string>();
            var connection = ((EntityConnection)entities.Connection).StoreConnection;
            bool opened = OpenStoreConnection(connection);
            try
            {
                // The queries run without a transaction, and rows from every query go into one
                // list with no marker between them.
                foreach (var sql in sqlQueries)
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = sql;
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var values = new string[reader.FieldCount];
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    // Null columns become empty texts, so the row (1, null, "x")
                                    // gives "1||x".
                                    values[i] = reader.IsDBNull(i) ? string.Empty : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
                                }
                                rows.Add(string.Join("|", values));
                            }
                        }
                    }
                }
            }
            finally
            {
                if (opened) connection.Close();
            }
            return rows;
        }

        static bool OpenStoreConnection(System.Data.Common.DbConnection connection)
        {
            if (connection.State == System.Data.ConnectionState.Open) return false;
            connection.Open();
            return true;
        }

        #region Watched folders and tags of scanned files

        /// <summary>
        /// The watched folder that holds the path: the innermost indexed folder of the drive's
        /// volume, or the whole drive for a device; null when no watched folder holds it.
        /// </summary>
        public IIndexedFolder TryGetWatchedFolder(IMediaPath mediaPath, Drive drive)
        {
            if (mediaPath == null) throw new ArgumentNullException("mediaPath");
            VerifyAccess();
            // A drive that is neither local nor a "\\" share stands as one watched folder for the
            // whole drive. A null drive goes on to the folder search.
            if (drive != null && !drive.IsLocalDrive && !drive.DriveName.StartsWith(@"\\", StringComparison.Ordinal))
            {
                return new DeviceIndexedFolder(drive);
            }
            // The longest folder path wins, so when both "D:\Media" and "D:\Media\Trips" hold
            // "D:\Media\Trips\a.jpg", the second is chosen. Hidden folders never match.
            return IndexedFolders
                .Where(folder => !folder.IsHidden && folder.HoldsPath(mediaPath))
                .OrderByDescending(folder => folder.FolderPath.Length)
                .FirstOrDefault();
        }

        /// <summary>
        /// Tags newly scanned files with the tags read from their metadata and with the name of
        /// their folder.
        /// </summary>
        public void AddTagsToFiles(IEnumerable<KeyValuePair<File, MetadataProvider>> filesWithMetadata)
        {
            if (filesWithMetadata == null) throw new ArgumentNullException("filesWithMetadata");
            VerifyAccess();
            // Null files are dropped, and the rest are kept in a list because they are walked
            // twice. A null metadata entry gives no user tags, but the file still gets its folder
            // tag.
            var items = filesWithMetadata.Where(item => item.Key != null).ToList();
            foreach (var item in items)
            {
                AddUserTags(item.Key, item.Value != null ? item.Value.Tags : null);
            }
            AddFolderTagToFiles(items.Select(item => item.Key));
        }

        /// <summary>
        /// Tags the files with the tags stored in their metadata.
        /// </summary>
        public void AddUserMetaTagsToFiles(IEnumerable<KeyValuePair<File, IObjectMetadata>> filesWithMetadata)
        {
            if (filesWithMetadata == null) throw new ArgumentNullException("filesWithMetadata");
            VerifyAccess();
            var tagsKey = PropertyKeyFactory.Create(PredefinedPropertyKey.Tags);
            foreach (var item in filesWithMetadata.Where(item => item.Key != null && item.Value != null && item.Value.GeneralMetadata != null))
            {
                // When the stored value doesn't convert to a sequence of names, the cast gives
                // null and AddUserTags adds nothing.
                var tagNames = new TagNamesConvert().Convert(item.Value.GeneralMetadata.TryGetObject(tagsKey)) as IEnumerable<string>;
                AddUserTags(item.Key, tagNames);
            }
        }

        /// <summary>
        /// Tags each file with the name of its folder ("Trips" for "\Media\Trips\").
        /// </summary>
        public void AddFolderTagToFiles(IEnumerable<File> files)
        {
            if (files == null) throw new ArgumentNullException("files");
            VerifyAccess();
            // Files are grouped by tag name and tag type, so each distinct folder tag needs one
            // AddTagsToFiles call. Files without a folder, and folders whose name gives no tag,
            // are skipped.
            foreach (var group in files.Where(file => file != null && file.Folder != null)
                                       .GroupBy(file => new { Name = GetFolderTagName(file.Folder.FolderName), Type = GetFolderTagType(file) })
                                       .Where(group => !string.IsNullOrEmpty(group.Key.Name)))
            {
                Tag.AddTagsToFiles(this, group.ToList(), new[] { group.Key.Name }, group.Key.Type);
            }
        }

        /// <summary>
        /// Takes the folder tags of the given names from the files.
        /// </summary>
        public void DeleteFilesFolderTag(IEnumerable<File> files, IEnumerable<string> folderTagNames)
        {
            if (files == null) throw new ArgumentNullException("files");
            if (folderTagNames == null) throw new ArgumentNullException("folderTagNames");
            VerifyAccess();
            var names = folderTagNames.ToList();
            var folderTypes = new[] { (long)TagTypeValue.FolderTag, (long)TagTypeValue.PhotoFolderTag, (long)TagTypeValue.VideoFolderTag };
            // A name matches in any of the three folder tag types. When no tag matches, the files
            // are left untouched.
            var tags = entities.Tag.Where(tag => names.Contains(tag.TagName) && folderTypes.Contains(tag.TagType)).ToList();
            if (tags.Count > 0)
            {
                Tag.DeleteTagsFromFiles(this, files.ToList(), tags);
            }
        }

        void AddUserTags(File file, IEnumerable<string> tagNames)
        {
            // Only names that Tag.IsTagNameValid accepts are kept. Photos get the photo type, and
            // every other kind gets the video type.
            var names = tagNames == null ? new List<string>() : tagNames.Where(Tag.IsTagNameValid).ToList();
            if (names.Count > 0)
            {
                var type = file.MediaKind == MediaKind.Photo ? TagTypeValue.UserPhotoTag : TagTypeValue.UserVideoTag;
                Tag.AddTagsToFiles(this, new[] { file }, names, type);
            }
        }

        internal static TagTypeValue GetFolderTagType(File file)
        {
            return file.MediaKind == MediaKind.Photo ? TagTypeValue.PhotoFolderTag : TagTypeValue.VideoFolderTag;
        }

        internal static string GetFolderTagName(string folderName)
        {
            if (string.IsNullOrEmpty(folderName)) return null;
            // "\Media\Trips\" becomes "\Media\Trips" and then "Trips". A name without separators
            // is returned as it is, and "\" gives an empty name, which AddFolderTagToFiles skips.
            var trimmed = folderName.TrimEnd('\\', '/');
            var index = trimmed.LastIndexOfAny(new[] { '\\', '/' });
            return index >= 0 ? trimmed.Substring(index + 1) : trimmed;
        }

        #endregion

        public void Dispose()
        {
            // A second call does nothing.
            if (disposed)
            {
                return;
            }
            if (sharedIndexerSettingsSync != null)
            {
                // The sync is disposed before the context it works with.
                sharedIndexerSettingsSync.Dispose();
                sharedIndexerSettingsSync = null;
            }
            if (entities != null)
            {
                entities.Dispose();
            }
            // activeContext is per thread, so this clears only the calling thread's value, and
            // only when that value is this library's context.
            if (ReferenceEquals(activeContext, entities))
            {
                activeContext = null;
            }
            // From now on VerifyAccess throws ObjectDisposedException, which blocks every member
            // that checks it.
            disposed = true;
        }
    }
}
