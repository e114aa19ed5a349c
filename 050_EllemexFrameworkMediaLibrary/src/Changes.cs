/*
 * Turns Entity Framework state entries into change reports for each media library entity type, and
 * defines the event-argument and helper types that carry those changes. ModificationsCollection
 * builds one Modifications<T> per entity type from a lookup of ObjectStateEntry grouped by type
 * and registers each in a dictionary keyed by its underlying type. Callers can withdraw single
 * objects with Remove, then fire every report callback through ReportChanges. After reporting, it
 * broadcasts a library-updated IPC message and, when file modifications exist, starts the metadata
 * write-back task. PlaylistFileEntry keeps a PlaylistFile, File, Folder and Drive linked to one
 * another whatever order they are assigned in.
 */
namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using System.Data.Entity.Core.Objects;
    using System.Data.Entity;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Framework.MCube.Model;

    /// <summary>
    /// Holds one Modifications instance per entity type. The typed fields give direct access to a
    /// given type, while allModiDictionary holds the same instances for type-based lookup and bulk
    /// reporting.
    /// </summary>
    internal class ModificationsCollection
    {
        /// <summary>
        /// The only typed field read outside the constructor: it decides whether write-back runs
        /// and is handed to the write-back task.
        /// </summary>
        private Modifications< File> fileMods;
        private Modifications<Folder> folderMods;
        private Modifications<PlaylistFile> playlistFileMods;
        private Modifications<Playlist> playlistMods;
        private Modifications<Tag> tagMods;
        private Modifications<Drive> driveMods;
        private Modifications<Face> faceMods;
        private Modifications<Person> personMods;
        private Modifications<SmartAlbumTag> smartAlbumTagMods;
        private Modifications<SmartAlbum> smartAlbumMods;
        private Modifications<Place> placeMods;
        private Modifications<PlaceFile> placeFileMods;
        private Modifications<Share> shareMods;
        private Modifications<ShareFile> shareFileMods;
        private Modifications<MovieAndTVShow> movieAndTVShowMods;
        private Modifications<MovieAndTVShowFile> movieAndTVShowFileMods;
        private Modifications<TVShowEpisode> tvShowEpisodeMods;
        private Modifications<TVShowSeason> tvShowSeasonMods;
        private Modifications<Face2> face2Mods;
        private Modifications<Person2> person2Mods;

        private MediaLibrary mediaLibrary;
        /// <summary>
        /// Keyed by each instance's UnderlyingType. Both CreateAndAdd overloads assign through the
        /// indexer, so a second instance with the same underlying type replaces the first.
        /// </summary>
        private Dictionary<Type, IModifications> allModiDictionary = new Dictionary<Type, IModifications>();

        /// <summary>
        /// reportImmediately only affects the File entry: null yields a plain
        /// Modifications&lt;File&gt;, and any value yields FileModifications carrying that flag.
        /// Every other type goes through the generic overload, which defaults to
        /// ModificationType.All unless another kind is passed.
        /// </summary>
        public ModificationsCollection(ILookup<Type, ObjectStateEntry> stateEntriesByType,
                                       MediaLibrary mediaLibrary, bool? reportImmediately)
        {
            // Both checks run before any Modifications is built, so a null argument leaves no
            // partly filled dictionary behind.
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            if (stateEntriesByType == null)
                throw new ArgumentNullException("stateEntriesByType");

            this.mediaLibrary = mediaLibrary;

            // Files, tags, faces, persons, places, shares and the movie and TV types track
            // AllWithModifications; folders, playlists, playlist files, drives and smart albums
            // use the default All.
            CreateAndAdd(out fileMods, stateEntriesByType, reportImmediately, mediaLibrary.ReportFilesChanged,
                         ModificationType.AllWithModifications);

            CreateAndAdd(out folderMods, stateEntriesByType, mediaLibrary.ReportFolderChanges);

            CreateAndAdd(out playlistFileMods, stateEntriesByType, mediaLibrary.ReportPlaylistFilesChanged);

            CreateAndAdd(out playlistMods, stateEntriesByType, mediaLibrary.ReportPlaylistsChanged);

            CreateAndAdd(out tagMods, stateEntriesByType, mediaLibrary.ReportTagsChanged,
                         ModificationType.AllWithModifications);

            CreateAndAdd(out driveMods, stateEntriesByType, mediaLibrary.ReportDriveChanges);

            CreateAndAdd(out faceMods, stateEntriesByType, mediaLibrary.ReportFaceChanged,
                         ModificationType.AllWithModifications);

            CreateAndAdd(out personMods, stateEntriesByType, mediaLibrary.ReportPersonChanged,
                         ModificationType.AllWithModifications);

            // Smart album tags are the one type limited to additions and deletions.
            CreateAndAdd(out smartAlbumTagMods, stateEntriesByType, mediaLibrary.ReportSmartAlbumTagsChanged,
                         ModificationType.AddedDeleted);

            CreateAndAdd(out smartAlbumMods, stateEntriesByType, mediaLibrary.ReportSmartAlbumsChanged);

            CreateAndAdd(out placeMods, stateEntriesByType, mediaLibrary.ReportPlaceChanged,
                         ModificationType.AllWithModifications);

            CreateAndAdd(out placeFileMods, stateEntriesByType, mediaLibrary.ReportPlaceFileChanged,
                         ModificationType.AllWithModifications);

            CreateAndAdd(out shareMods, stateEntriesByType, mediaLibrary.ReportShareChanged,
                         ModificationType.AllWithModifications);

            CreateAndAdd(out shareFileMods, stateEntriesByType, mediaLibrary.ReportShareFileChanged,
                         ModificationType.AllWithModifications);

            CreateAndAdd(out movieAndTVShowMods, stateEntriesByType, mediaLibrary.ReportMovieAndTVShowChanged,
                         ModificationType.AllWithModifications);

            CreateAndAdd(out movieAndTVShowFileMods, stateEntriesByType, mediaLibrary.ReportMovieAndTVShowFileChanged,
                         ModificationType.AllWithModifications);

            CreateAndAdd(out tvShowEpisodeMods, stateEntriesByType, mediaLibrary.ReportTVShowEpisodeChanged,
                         ModificationType.AllWithModifications);

            CreateAndAdd(out tvShowSeasonMods, stateEntriesByType, mediaLibrary.ReportTVShowSeasonChanged,
                             ModificationType.AllWithModifications);

            CreateAndAdd(out face2Mods, stateEntriesByType, mediaLibrary.ReportFace2Changed,
                         ModificationType.AllWithModifications);

            CreateAndAdd(out person2Mods, stateEntriesByType, mediaLibrary.ReportPerson2Changed,
                         ModificationType.AllWithModifications);
        }

        /// <summary>
        /// Withdraws a single object from its type's pending changes with the given state. Null
        /// objects and objects of unregistered types are ignored without error.
        /// </summary>
        public void Remove(object o, EntityState state)
        {
            if (o == null)
                return;

            // The runtime type is used, so a type derived from a registered entity type still
            // resolves through the base-class search in GetModificationsOfType.
            var type = o.GetType();
            var mods = GetModificationsOfType(type);
            if (mods != null)
                mods.Remove(o, state);
        }

        /// <summary>
        /// The order of steps matters. The write-back decision is captured first, then every
        /// registered Modifications reports with lastUpdateOfMediaLibrary, then the IPC broadcast
        /// goes out, and write-back starts last.
        /// </summary>
        public void ReportChanges(DateTime lastUpdateOfMediaLibrary, StartWriteBack startWriteBack)
        {
            // Read before the report loop, so the decision reflects file modifications as they
            // stood before any ReportChanges call ran.
            var hasModificationsToWriteBack = HasModsToWriteBack;

            foreach (var mod in allModiDictionary.Values)
                mod.ReportChanges(lastUpdateOfMediaLibrary);

            // Without a SimpleIpc instance the broadcast is skipped, but write-back still
            // proceeds.
            var simpleIpc = mediaLibrary.SimpleIpc;
            if (simpleIpc != null)
            {
                simpleIpc.Broadcast(SimpleIpcMessage.MediaLibraryUpdated);
            }
            //==============================================
            // writeback of change count should only
            // happen when there are actual modifications
            // in the db, because user activity itself
            // already makes for two change counter incs
            //==============================================
            if (hasModificationsToWriteBack)
            {
                // OnlyForChangedFiles and ForAll both start the same task with fileMods; any other
                // StartWriteBack value starts nothing.
                switch (startWriteBack)
                {
                    case StartWriteBack.OnlyForChangedFiles:
                    case StartWriteBack.ForAll:
                        WriteBackMetadataTask.StartTask(mediaLibrary, mediaLibrary.LibraryAdapter.TaskScheduler, fileMods);
                        break;
                }
            }
        }

        /// <summary>
        /// Only file modifications count here. Changes to tags, playlists or other types alone
        /// never trigger write-back.
        /// </summary>
        private bool HasModsToWriteBack
        {
            get
            {
                return fileMods.Any;
            }
        }

        /// <summary>
        /// Registration path for every non-file type. Its report callback takes only the
        /// Modifications instance, with no DateTime.
        /// </summary>
        private void CreateAndAdd< T>(out Modifications<T> mods, ILookup<Type, ObjectStateEntry> stateEntriesByType, Action<Modifications<T>> reportAction, ModificationType modi = ModificationType.All)
            where T: class
        {
            mods = new Modifications<T>(stateEntriesByType, reportAction, modi);
            allModiDictionary[mods.UnderlyingType] = mods;
        }

        /// <summary>
        /// File-specific overload, whose report callback also takes a DateTime.
        /// </summary>
        private void CreateAndAdd(out Modifications< File> mods, ILookup<Type, ObjectStateEntry> stateEntriesByType, bool? reportImmediately, Action<Modifications< File>, DateTime> reportAction, ModificationType modi = ModificationType.All)
        {
            // Example: a null reportImmediately gives a Modifications<File>, while true or false
            // gives a FileModifications carrying that value.
            mods = !reportImmediately.HasValue
                       ? new Modifications< File>(stateEntriesByType, reportAction, modi)
                       : new FileModifications(stateEntriesByType, reportAction, reportImmediately.Value, modi);
            allModiDictionary[mods.UnderlyingType] = mods;
        }

        /// <summary>
        /// Returns the instance registered for t; failing that, one registered for a base class of
        /// t; otherwise null.
        /// </summary>
        private IModifications GetModificationsOfType(Type t)
        {
            IModifications r;
            if (!allModiDictionary.TryGetValue(t, out r))
            {
                // The loop does not stop at the first match. If several registered keys are base
                // classes of t, the last one met in dictionary enumeration is returned.
                foreach (var pair in allModiDictionary)
                {
                    if (t.IsSubclassOf(pair.Key))
                        r = pair.Value;                        
                }
            }
            return r;
        }
    }

     
    /// <summary>
    /// Event arguments for <see cref="IMediaLibrary.PlaylistsChanged"/>
    /// </summary>
    public class PlaylistsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the three sequences by reference as given, with no null checks.
        /// </summary>
        internal PlaylistsChangedEventArgs(IEnumerable<Playlist> addedPlaylists, IEnumerable<Playlist> modifiedPlaylists, IEnumerable<Playlist> deletedPlaylists)
        {
            Added = addedPlaylists;
            Modified = modifiedPlaylists;
            Deleted = deletedPlaylists;
        }

        /// <summary>
        /// The collection of added playlists.
        ///</summary>
        public IEnumerable<Playlist> Added { get; private set; }

        /// <summary>
        /// The collection of modified playlists.
        ///</summary>
        public IEnumerable<Playlist> Modified { get; private set; }

        /// <summary>
        /// The collection of deleted playlists.
        ///</summary>
        public IEnumerable<Playlist> Deleted { get; private set; }
    }

    /// <summary>
    /// template class to be used while creating 
    /// a new playlist entry
    /// </summary>
    public class PlaylistFileEntry
    {
        /// <summary>
        /// gets the playlist file
        /// </summary>
        public PlaylistFile PlaylistFile
        {
            get { return playlistFile; }
            // Rejects null, then links any File already assigned. This lets File and PlaylistFile
            // be set in either order.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                playlistFile = value;
                if (file != null)
                {
                    playlistFile.File = file;
                }
            }
        }

        private PlaylistFile playlistFile;

        /// <summary>
        /// gets the file 
        /// </summary>
        public File File
        {
            get { return file; }
            // File sits in the middle of the chain: it attaches any known Folder to itself and
            // itself to any known PlaylistFile. Example: if Folder and PlaylistFile are set first,
            // setting File fills both file.Folder and playlistFile.File.
            set
            {
                if (value == null) throw new ArgumentNullException("value");

                file = value;
                if (folder != null)
                {
                    file.Folder = folder;
                }
                if (playlistFile != null)
                {
                    playlistFile.File = file;
                }
            }
        }
        private File file;

        /// <summary>
        /// gets the folder
        /// </summary>
        public Folder Folder
        {
            get { return folder; }
            // Links any known Drive into the folder and the folder into any known File, so Folder
            // may be set before or after its neighbours.
            set
            {
                if (value == null) throw new ArgumentNullException("value");

                folder = value;
                if (drive != null)
                {
                    folder.Drive = drive;
                }
                if (file != null)
                {
                    file.Folder = folder;
                }
            }
        }
        private Folder folder;

        /// <summary>
        /// gets the drive
        /// </summary>
        public Drive Drive
        {
            get { return drive; }
            // Unlike the other setters, Drive accepts null. If a folder is already set, that null
            // is written into folder.Drive.
            set
            {
                drive = value;
                if (folder != null)
                {
                    folder.Drive = drive;
                }
            }
        }
        private Drive drive;
    }

    /// <summary>
    /// encapsulates information about changes to
    /// the media library regarding it's playlist
    /// records (new items added, old ones deleted)
    /// </summary>
    public class PlaylistFileChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Event arguments constructor, passes
        /// added / deleted items to the event
        /// subscribers.
        /// </summary>
        /// <param name="addedItems"></param>
        /// <param name="deletedItems"></param>
        public PlaylistFileChangedEventArgs(IEnumerable<PlaylistFile> addedItems,
                                            IEnumerable<PlaylistFile> deletedItems)
        {
            // Both sequences are kept by reference and may be null, since no check is made.
            Deleted = deletedItems;
            Added = addedItems;
        }

        /// <summary>
        /// The collection of added playlistfile entries.
        ///</summary>
        public IEnumerable<PlaylistFile> Added { get; private set; }

        /// <summary>
        /// The collection of deleted playlistfile entries.
        ///</summary>
        public IEnumerable<PlaylistFile> Deleted { get; private set; }
    }
}
