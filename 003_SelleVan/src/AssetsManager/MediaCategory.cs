/*
 * Keeps a media library category of four editable groups (video, picture, audio/music, and an
 * all-types group used for movie-wizard items) and fills them from three sources. The sources are
 * asynchronous file-add requests sent to MediaAssetManager, saved group lists restored by a
 * BackgroundWorker, and favorite records read through FavoriteHelper. Group changes that start off
 * the UI thread are marshalled to the application dispatcher, where AddMediaAsset sends each asset
 * to the group keyed by its media type. Restore requests wait in a DeserializeMediaTaskManager
 * queue that the worker drains, restarting itself on completion if tasks remain. Library-loaded,
 * music-loaded and file-change subscriptions are made in the constructor and released in Dispose.
 */
using MotionTracker.MTResources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using SelleVan;
using SelleVan.AssetsManager.Serialization;
using SelleVan.Assets;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Editing.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Category of kind MediaFile whose groups record changes in the undo history of the editing
    /// item identified by editId.
    /// </summary>
    public class MediaCategory : Category, IDisposable
    {
        #region Fields

        /// <summary>
        /// Drains the _deserializeManager queue off the UI thread and reports each restored
        /// FileAsset as the progress user state.
        /// </summary>
        private BackgroundWorker _deserializeMediaFiles;
        /// <summary>
        /// The three per-type group keys, in the order used by visible lookups, CopyAssets and
        /// SyncFavorites; the all-types group is not in this list. Audio | Music equals the key of
        /// the group built with Music | Audio, since bitwise OR does not depend on order.
        /// </summary>
        private MediaTypes[] _mediaTypes = new MediaTypes[] { MediaTypes.Video, MediaTypes.Image, MediaTypes.Audio | MediaTypes.Music }; 
        private bool _isSampleFileLoaded;
        /// <summary>
        /// Passed into every restore task and every add notification so listeners can tell which
        /// library a result belongs to.
        /// </summary>
        private LibraryId _libraryId;
        /// <summary>
        /// Key for EditingSolution.GetEditingItem; both UndoHistory and AddSampleFiles look the
        /// item up again on each use.
        /// </summary>
        private int _editId;
        /// <summary>
        /// Holds queued restore tasks; DoWork takes them with GetFirstTask and the progress handler
        /// reports each one finished with NotifyCurrentTaskDone.
        /// </summary>
        private DeserializeMediaTaskManager _deserializeManager;
        /// <summary>
        /// Relays add progress and completion for requests started by this category, tagged with
        /// _libraryId and the request id.
        /// </summary>
        private AddMediaTaskNotifier _addMediaTaskNotifier;
        #endregion

        #region Override

        #region Property

        /// <summary>
        /// Evaluated on every access; the constructor hands each group the History object returned
        /// at that moment.
        /// </summary>
        public History UndoHistory { get { return EditingSolution.GetEditingItem(_editId).History; } }
        internal AssetFormat AssetFormat { get; set; }
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Groups are added in the order video, picture, audio, all types; GetMediaGroupByType
        /// finds them by the type key given here, so a key used elsewhere must match one of these
        /// exactly.
        /// </summary>
        public MediaCategory(LibraryId libraryId, int editId)
            : base(Strings.AssetsManagerMediaFileCategoryName, CategoryType.MediaFile)
        {
            _editId = editId;

            EditableGroup group;
            group = new EditableGroup(Strings.AssetsManagerVideoGroupName, MediaTypes.Video);
            group.UndoHistory = UndoHistory;
            Groups.Add(group);

            group = new EditableGroup(Strings.AssetsManagerPictureGroupName, MediaTypes.Image);
            group.UndoHistory = UndoHistory;
            Groups.Add(group);

            group = new EditableGroup(Strings.AssetsManagerAudioGroupName, MediaTypes.Music | MediaTypes.Audio);
            group.UndoHistory = UndoHistory;
            Groups.Add(group);

            // Initialize the media group which includes all media types.
            group = new EditableGroup(Strings.AssetsManagerGroupAll, MediaTypes.Video | MediaTypes.Image | MediaTypes.Music | MediaTypes.Audio);
            group.UndoHistory = UndoHistory;
            Groups.Add(group);

            _libraryId = libraryId;

            _deserializeManager = new DeserializeMediaTaskManager();
            _addMediaTaskNotifier = new AddMediaTaskNotifier();
            // Both helpers start out loaded only if the CategoryManager is already initialized;
            // otherwise HandleContentLoaded switches them when LibraryLoadedEvent fires.
            _deserializeManager.ContentLoaded = _addMediaTaskNotifier.ContentLoaded = CategoryManager.Instance.IsInitialized;

            _deserializeMediaFiles = new BackgroundWorker();
            _deserializeMediaFiles.RunWorkerCompleted += deserializeMediaFiles_RunWorkerCompleted;
            _deserializeMediaFiles.DoWork += deserializeMediaFiles_DoWork;
            _deserializeMediaFiles.ProgressChanged += deserializeMediaFiles_ProgressChanged;
            // Must be true, because BackgroundWorker.ReportProgress throws
            // InvalidOperationException when progress reporting is off, and DoWork relies on it.
            _deserializeMediaFiles.WorkerReportsProgress = true;
            EditingSolution.GetEvent<LibraryLoadedEvent>().Subscribe(HandleContentLoaded);
            EditingSolution.GetEvent<MusicLoadedEvent>().Subscribe(HandleMusicLoaded);

            // File-change events can arrive on any thread; OnMediaFileChanged moves them onto
            // ModelDispatcher before groups see them.
            FileWatcher.Instance.FileChanged += OnMediaFileChanged;
        }

        #endregion

        #region Properties

        public bool IsSampleFileLoaded
        {
            get { return _isSampleFileLoaded; }
            set { _isSampleFileLoaded = value; }
        }

        #endregion

        #region Operations
        /// <summary>
        /// With canUndo set and a history present, the add is wrapped in one "Add Asset"
        /// transaction between Start and Commit; otherwise the asset is added with no transaction.
        /// </summary>
        private void AddMediaAsset(FileAsset asset, bool canUndo)
        {
            if (canUndo && UndoHistory != null)
            {
                UndoHistory.Start(@"Add Asset");
                AddMediaAsset(asset);               
                UndoHistory.Commit();
            }
            else
            {
                AddMediaAsset(asset);
            }
        }

        #endregion

        #region Operation
        /// <summary>
        /// Bundles one add request for MediaAssetManager. The caller's handlers are attached before
        /// this category's own, so for each event they run first. RequestSource lets the handlers
        /// below recognise units that belong to this category.
        /// </summary>
        private void AddMediaFiles(Guid id, IDictionary<string, AddAVInfo> filesToAdd, bool canUndo, ProgressChangedEventHandler progressChanged, RunWorkerCompletedEventHandler progressCompleted)
        {
            MediaFilesAddingUnit unit = new MediaFilesAddingUnit();
            unit.ID = id;
            unit.FilesToAdd = filesToAdd;
            unit.RequestCompleted = false;
            unit.CanUndo = canUndo;
            unit.RequestSource = this;
            if (progressChanged != null)
            {
                unit.OnProgressChanged += progressChanged;
            }
            if (progressCompleted != null)
            {
                unit.OnAddCompleted += progressCompleted;
            }
            unit.OnProgressChanged += AddMediaFiles_OnProgressChanged;
            unit.OnAddCompleted += AddMediaFiles_OnAddCompleted;

            MediaAssetManager.Instant.AddMediaFilesAsync(unit);
        }

        /// <summary>
        /// Each path becomes a key with no AddAVInfo; a path listed twice makes Dictionary.Add
        /// throw ArgumentException before any request is sent.
        /// </summary>
        private void AddMediaFiles(Guid id, IList<string> fileList, bool canUndo, ProgressChangedEventHandler progressChanged, RunWorkerCompletedEventHandler progressCompleted)
        {
            Dictionary<string, AddAVInfo> toAdd = new Dictionary<string, AddAVInfo>();
            foreach (string file in fileList)
            {
                toAdd.Add(file, null);
            }

            AddMediaFiles(id, toAdd, canUndo, progressChanged, progressCompleted);
        }

        /// <summary>
        /// Runs when LibraryLoadedEvent is published and tells both helpers that library content is
        /// now available.
        /// </summary>
        private void HandleContentLoaded(LibraryLoadedEventArgs args)
        {
            _deserializeManager.NotifyContentLoaded();
            _addMediaTaskNotifier.NotifyContentLoaded();
        }

        private void HandleMusicLoaded(MusicLoadedEventArgs args)
        {
            AddSampleMusics();
        }

        /// <summary>
        /// Each sample is cloned so the group holds its own copy. The adds run later on the
        /// dispatcher and pass false as AddAsset's second argument, where AddMediaAsset passes
        /// true.
        /// </summary>
        private void AddSampleMusics()
        {
            IList<Asset> musicList = CategoryManager.Instance.SampleMusicProvider.MusicList;
            if (musicList != null && musicList.Count > 0)
            {
                EditableGroup staticGroup = GetMediaGroupByType(MediaTypes.Music | MediaTypes.Audio) as EditableGroup;
                Application.Current.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                        {
                            foreach (Asset item in musicList)
                            {
                                staticGroup.AddAsset(item.Clone() as Asset, false);
                            }
            }));
            }
        }

        /// <summary>
        /// Applies the editing item's movie setting to this category through the VideoFormatAdapter
        /// when the item exists; the sample music is added either way.
        /// </summary>
        private void AddSampleFiles()
        {
            IEditItem item = EditingSolution.GetEditingItem(_editId);
            if (item != null)
            {
                CategoryManager.Instance.VideoFormatAdapter.ApplyMovieSettingToCategory(this, item.Setting);
            }
            

            // add music to audio group
            AddSampleMusics();
        }

        /// <summary>
        /// Maps an asset's media type to the key of the group that holds it. Video and Image map to
        /// themselves; Audio or Music alone map to Music | Audio, so a Music asset lands in the
        /// audio group. Any other value, including a combined flag, is returned unchanged.
        /// </summary>
        private MediaTypes AssetTypeToGroupType(MediaTypes type)
        {
            switch (type)
            {
                case MediaTypes.Video:
                case MediaTypes.Image:
                    return type;
                case MediaTypes.Audio:
                case MediaTypes.Music:
                    return MediaTypes.Music | MediaTypes.Audio;
                default:
                    break;
            }

            return type;
        }

        /// <summary>
        /// Linear search that matches a top-level asset first and then, for an AVFile, its inner
        /// clip and each sub-clip, returning the first hit or null; null entries are skipped.
        /// </summary>
        private Asset GetAssetFromGroup(StaticGroup group, AssetId assetId)
        {
            foreach (var asset in group.Assets)
            {
                if (asset == null) continue;

                if (asset.AssetID == assetId) return asset;

                if (asset is AVFile)
                {
                    AVFile av = asset as AVFile;
                    if (av.InnerClip.AssetID == assetId) return av.InnerClip;
                    foreach (SubClip subClip in av.SubClips)
                    {
                        if (subClip.AssetID == assetId) return subClip;
                    }
                }
            }

            return null;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Does nothing until the CategoryManager is initialized; when it is, sample content is
        /// added before favorites are queued.
        /// </summary>
        public void Initialize()
        {
            if (CategoryManager.Instance.IsInitialized)
            {
                AddSampleFiles();
                AddFavoriteFiles();
            }
        }

        /// <summary>
        /// Queued asynchronously on the dispatcher, so this returns before any favorite is added;
        /// video, audio and picture favorites are then applied in that order.
        /// </summary>
        public void AddFavoriteFiles()
        {
            Application.Current.Dispatcher.BeginInvoke(
                   (Action)(() =>
                   {
                       AddFavoriteVideoGroupFiles();
                       AddFavoriteAudioGroupFiles();
                       AddFavoritePictureGroupFiles();
                   }));
        
        }

        /// <summary>
        /// A null or empty dictionary returns without sending a request or raising any callback.
        /// </summary>
        public void AddMediaFiles(Guid id, IDictionary<string, AddAVInfo> filesToAdd, bool canUndo)
        {
            if (filesToAdd == null || filesToAdd.Count == 0) return;
            AddMediaFiles(id, filesToAdd, canUndo, null, null);
        }

        /// <summary>
        /// Sends the request with Guid.Empty as its id and has no empty check of its own, so an
        /// empty list is still passed on to MediaAssetManager.
        /// </summary>
        public void AddMediaFiles(IList<string> fileList, ProgressChangedEventHandler progressChanged, RunWorkerCompletedEventHandler progressCompleted, bool canUndo)
        {
            AddMediaFiles(Guid.Empty, fileList, canUndo, progressChanged, progressCompleted);
        }

        /// <summary>
        /// A null or empty list returns without sending a request.
        /// </summary>
        public void AddMediaFiles(Guid id, IList<string> fileList, bool canUndo)
        {
            if (fileList == null || fileList.Count == 0) return;
            AddMediaFiles(id, fileList, canUndo, null, null);
        }

        /// <summary>
        /// The group is chosen through AssetTypeToGroupType; if no editable group has that key, the
        /// asset is not added anywhere.
        /// </summary>
        public void AddMediaAsset(FileAsset asset)
        {
            if (asset != null)
            {
                StaticGroup staticGroup = GetMediaGroupByType(AssetTypeToGroupType(asset.MediaType));
                EditableGroup editableGroup = staticGroup as EditableGroup;
                if (editableGroup != null)
                {
                    editableGroup.AddAsset(asset, true);
                }
            }
        }

        /// <summary>
        /// Adds to the all-types group, whose key combines all four media flags, rather than the
        /// group for the asset's own type.
        /// </summary>
        public void AddMovieWizardAsset(FileAsset asset)
        {
            if (asset == null) return;

            StaticGroup movieWizardGroup = GetMediaGroupByType(MediaTypes.Video | MediaTypes.Image | MediaTypes.Music | MediaTypes.Audio);
            EditableGroup editableGroup = movieWizardGroup as EditableGroup;
            if (editableGroup != null)
            {
                editableGroup.AddAsset(asset, true);
            }
        }

        /// <summary>
        /// Is asset existed in categories.
        /// </summary>
        /// <param name="fullName"></param>
        /// <param name="isIncludeMovieWizard">Do not take effect when fullName is null or empty.</param>
        /// <returns></returns>
        public bool IsAssetExisted(string fullName, bool isIncludeMovieWizard)
        {
            // A null or empty name gives false whatever the flag. With the flag set every editable
            // group is searched, the all-types group included; without it only the three per-type
            // groups are.
            if (string.IsNullOrEmpty(fullName)) return false;

            if (isIncludeMovieWizard)
            {
                return GetMediaFileAssetSearchAll(fullName) != null;
            }
            else
            {
                return GetMediaFileAssetSearchVisible(fullName) != null;
            }

        }

        /// <summary>
        /// Empties every group, the all-types group included, through the dispatcher so it can be
        /// called from the restore worker thread.
        /// </summary>
        public void ClearMediaFiles()
        {
            Common.DispatcherExtension.TryInvoke(Application.Current.Dispatcher, System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                foreach (StaticGroup group in this.Groups)
                {
                    group.Assets.Clear();
                }
            }));
        }

        /// <summary>
        /// Searches the video, picture and audio groups in that order and returns the first match.
        /// </summary>
        public FileAsset GetMediaFileAssetSearchVisible(string fullName)
        {
            if (string.IsNullOrEmpty(fullName)) return null;

            foreach (var mediaType in _mediaTypes)
            {
                FileAsset fileAsset = GetMediaFileAssetSearchVisible(fullName, mediaType);
                if (fileAsset != null) return fileAsset;
            }

            return null;
        }

        /// <summary>
        /// Walks Groups in construction order, so a match in a per-type group is returned before
        /// one in the all-types group, which comes last.
        /// </summary>
        public FileAsset GetMediaFileAssetSearchAll(string fullName)
        {
            if (string.IsNullOrEmpty(fullName)) return null;

            foreach (StaticGroup staticGroup in Groups)
            {
                EditableGroup editableGroup = staticGroup as EditableGroup;
                if (editableGroup != null)
                {
                    FileAsset fileAsset = editableGroup.GetFileAsset(fullName);
                    if (fileAsset != null)
                    {
                        return fileAsset;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Writes one record per non-empty group, keeping its type key so the all-types group can
        /// be told apart when restoring. A group is added to the result before its assets are
        /// filtered, so a group whose assets are all skipped by PackageManager is still written
        /// with an empty asset list.
        /// </summary>
        public List<AssetsManager.Serialization.Group> SerializeMediaFiles()
        {
            List<AssetsManager.Serialization.Group> groups = new List<AssetsManager.Serialization.Group>();

            foreach (StaticGroup staticGroup in Groups)
            {
                if (staticGroup != null
                    && staticGroup.Assets != null && staticGroup.Assets.Count > 0)
                {
                    AssetsManager.Serialization.Group group = new AssetsManager.Serialization.Group();
                    group.Type = staticGroup.Type;
                    group.Assets = new List<AssetsManager.Serialization.MediaFile>();
                    groups.Add(group);

                    foreach (Asset asset in staticGroup.Assets)
                    {
                        if (!SingletonObject<PackageManager>.Instance.IsNeedRemoveFromMediaLibrary(asset.AssetID.MediaAsset.FullName))
                        {
                        AssetsManager.Serialization.MediaFile file = (asset as FileAsset).CloneToXMLFile();
                        group.Assets.Add(file);
                    }
                }
            }
            }

            return groups;
        }

        public void DeserializeMediaFilesAsync(Guid id, IList<AssetsManager.Serialization.Group> mediaFileGroups)
        {
            // A worker that is already busy picks the new task up through GetFirstTask; the
            // completion handler covers the case where it has just stopped looking.
            _deserializeManager.AddTask(new DeserializeMediaTask(id, _libraryId, mediaFileGroups));
            if (!_deserializeMediaFiles.IsBusy)
            {
                _deserializeMediaFiles.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Replaces this category's contents with copies of another category's assets. Per-type
        /// groups are copied first, then the source's all-types group goes into this one's
        /// all-types group, so each copy ends up in the same kind of group it came from.
        /// </summary>
        public void CopyAssets(MediaCategory category)
        {
            if (category == null) return;

            ClearMediaFiles();

            foreach (MediaTypes type in _mediaTypes)
            {
                StaticGroup sourceGroup = category.GetMediaGroupByType(type);
                if (sourceGroup != null)
                {
                    foreach (Asset asset in sourceGroup.Assets)
                    {
                        FileAsset newAsset = (asset as FileAsset).Clone() as FileAsset;
                        if (newAsset != null)
                        {
                            // Thumbnails are loaded only for clones that have none; one that is
                            // already set is reused.
                            if (newAsset.ThumbnailSource == null)
                            {
                                newAsset.LoadThumbnail();
                            }

                            AddMediaAsset(newAsset);
                        }
                    }
                }
            }

            EditableGroup movieWizardGroup = category.GetMediaGroupByType(MediaTypes.Video | MediaTypes.Image | MediaTypes.Music | MediaTypes.Audio) as EditableGroup;
            if (movieWizardGroup != null)
            {
                foreach (FileAsset asset in movieWizardGroup.Assets)
                {
                    FileAsset newAsset = asset.Clone() as FileAsset;
                    if (newAsset != null)
                        AddMovieWizardAsset(newAsset);
                }
            }
        }

        /// <summary>
        /// Synchronizes the favorite flags of the media files with the favorite database.
        /// </summary>
        public void SyncFavorites()
        {
            // Brings each asset's favorite flag, and for video and audio each sub-clip's flag,
            // into line with FavoriteHelper's database. The flag is written only when it differs
            // from the stored answer.
            foreach (MediaTypes mediaType in _mediaTypes)
            {
                StaticGroup group = GetMediaGroupByType(mediaType);

                if (group != null)
                {
                    if (group.Assets.Count == 0) continue;

                    // Pictures have no sub-clips to check; for the other groups the AVFile cast
                    // below also skips assets that are not AVFile.
                    bool checkSubclip = mediaType != MediaTypes.Image;
                    bool isFavorite = false;

                    foreach (FileAsset asset in group.Assets)
                    {
                        if (checkSubclip)
                        {
                            AVFile av = asset as AVFile;
                            if (av != null && av.SubClips != null)
                            {
                                foreach (SubClip subClip in av.SubClips)
                                {
                                    isFavorite = FavoriteHelper.IsExistInDatabase(subClip.GetDataForSave());
                                    if (subClip.IsFavorite != isFavorite)
                                    {
                                        subClip.SetFavoriteInternal(isFavorite);
                                    }
                                }
                            }
                        }

                        isFavorite = FavoriteHelper.IsExistInDatabase(asset.GetDataForSave());
                        if (asset.IsFavorite != isFavorite)
                        {
                            asset.SetFavoriteInternal(isFavorite);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up an asset in three stages: the group for its type, then the all-types group,
        /// then, for video ids only, the pictures inside slide-show videos in the all-types group.
        /// For example, an id of type Music is searched first in the Music | Audio group. If the
        /// first group is missing, null is returned without trying the other two stages.
        /// </summary>
        public Asset GetMediaByID(AssetId assetId)
        {
            // The id's asset-type value is reinterpreted as a MediaTypes value to choose the
            // group.
            MediaTypes type = (MediaTypes)assetId.Type;

            // Get asset in the media group.
            StaticGroup staticGroup = GetMediaGroupByType(AssetTypeToGroupType(type));
            if (staticGroup == null)
                return null;

            Asset asset = GetAssetFromGroup(staticGroup, assetId);
            if (asset != null)
                return asset;

            // If not found, get asset in the 'all' media group.
            type = MediaTypes.Video | MediaTypes.Image | MediaTypes.Music | MediaTypes.Audio;
            staticGroup = GetMediaGroupByType(type);

            asset = GetAssetFromGroup(staticGroup, assetId);
            if (asset != null)
                return asset;

            // if still not found and the assetId is a asset type, get asset in slide show
            if (assetId.Type == SelleVan.Assets.Interface.AssetType.Video)
            {
                // staticGroup here is still the all-types group found above, so only slide shows
                // held there are searched.
                foreach (var slideShow in staticGroup.Assets)
                {
                    VideoFile video = slideShow as VideoFile;
                    if (video != null && video.IsSlideShow)
                    {
                        foreach (var picture in video.SlidePictureFileList)
                        {
                            if (picture.AssetID == assetId)
                            {
                                return picture;
                            }
                        }
                    }
                }


            }

            return null;
        }
        #endregion

        #region Private

        /// <summary>
        /// Counts assets across all groups, treating a null group or a null asset list as zero.
        /// </summary>
        private bool IsEmptyCategory()
        {
            int count = 0;
            foreach (StaticGroup group in Groups)
            {
                if (group != null && group.Assets != null)
                {
                    count += group.Assets.Count;
                }
            }

            return count == 0;
        }

        private bool CheckFavorite(MediaTypes mediaType, Asset asset)
        {
            return false;
        }

        /// <summary>
        /// Applies FavoriteHelper's stored favorites of one kind to the matching group. The picture
        /// branch handles whole files only. The other branch also restores sub-clips: it first
        /// clears every sub-clip's favorite flag and then rebuilds the flags from the stored
        /// records. A record's ID is also used as a file path, so a record that matches nothing is
        /// loaded from disk when that file exists.
        /// </summary>
        private void AddFavoriteGroupFiles(MediaTypes mediaType, FavoriteType favoriteType)
        {
            if (mediaType == MediaTypes.Image && favoriteType == FavoriteType.Picture)
            {
                IList<FavoriteData> fileList = FavoriteHelper.GetFavoriteFiles(FavoriteType.Picture);
                if (fileList != null)
                {
                    StaticGroup group = GetMediaGroupByType(MediaTypes.Image);

                    foreach (FavoriteData file in fileList)
                    {
                        bool favoriteExit = false;
                        foreach (FileAsset asset in group.Assets)
                        {
                            // Only assets not yet marked favorite are matched, so each stored
                            // record marks at most one existing picture.
                            if (!file.IsSubClip && !asset.IsFavorite && asset.GetDataForSave().ID == file.ID)
                            {
                                asset.SetFavoriteInternal(true);
                                favoriteExit = true;
                                break;
                            }
                        }
                        if (!favoriteExit && File.Exists(file.ID))
                        {
                            FileAsset item = MediaAssetManager.Instant.TryGetMediaAsset(file.ID);
                            if (item != null)
                            {
                                item.SetFavoriteInternal(true);
                                AddMediaAsset(item);
                            }
                        }
                    }
                }
            }
            else
            {
                // Taken before any asset is added here, so files loaded below can tell whether the
                // whole category started out empty.
                bool oldEmpty = IsEmptyCategory();

                StaticGroup group = GetMediaGroupByType(mediaType);
                foreach (AVFile avFile in group.Assets)
                {
                    if (avFile.SubClips != null)
                    {
                        foreach (SubClip clip in avFile.SubClips)
                        {
                            clip.SetFavoriteInternal(false);
                        }
                    }
                }

                IList<FavoriteData> fileList = FavoriteHelper.GetFavoriteFiles(favoriteType);
                if (fileList != null)
                {
                    foreach (FavoriteData file in fileList)
                    {
                        bool favoriteExit = false;
                        foreach (AVFile asset in group.Assets)
                        {
                            // A whole-file record marks the first matching non-favorite asset and
                            // copies the record's mark-in and mark-out onto its inner clip.
                            if (!file.IsSubClip)
                            {
                                if (!asset.IsFavorite && asset.GetDataForSave().ID == file.ID)
                                {
                                    asset.SetFavoriteInternal(true);
                                    SetMarkInMarkOut(asset, file.MarkIn, file.MarkOut);
                                    favoriteExit = true;
                                    break;
                                }
                            }
                            else if (asset.SubClips != null)
                            {
                                foreach (SubClip subClip in asset.SubClips)
                                {
                                    FavoriteData clipSaveData = subClip.GetDataForSave();
                                    // A sub-clip record matches only on the same ID, mark-in and
                                    // mark-out. For example, a record for 100 to 200 does not
                                    // match an existing 0 to 50 sub-clip of that file, so a new
                                    // 100 to 200 sub-clip is added below and marked.
                                    if (clipSaveData.ID == file.ID && clipSaveData.MarkIn == file.MarkIn
                                        && clipSaveData.MarkOut == file.MarkOut)
                                    {
                                        subClip.SetFavoriteInternal(true);
                                        if (!asset.IsFavorite)
                                        {
                                            // The parent file is flagged favorite through its
                                            // IsFavorite property here, not through
                                            // SetFavoriteInternal.
                                            asset.IsFavorite = true;
                                        }
                                        favoriteExit = true;
                                        break;
                                    }
                                }
                                if (!favoriteExit && asset.GetDataForSave().ID == file.ID)
                                {
                                    asset.AddSubClip(file.MarkIn, file.MarkOut);
                                    // AddSubClip is expected to append, so the new sub-clip is the
                                    // last entry and is the one marked.
                                    asset.SubClips[asset.SubClips.Count - 1].SetFavoriteInternal(true);
                                    favoriteExit = true;
                                    break;
                                }
                            }

                            // Leaves the asset loop once a record has been applied, so no record
                            // touches a second asset.
                            if (favoriteExit) break;
                        }
                        if (!favoriteExit && File.Exists(file.ID))
                        {
                            AVFile item = MediaAssetManager.Instant.TryGetMediaAsset(file.ID) as AVFile;
                            if (item != null)
                            {
                                // When the category held nothing before this call, sub-clips on
                                // the freshly loaded file are cleared before it is marked and
                                // added.
                                if (oldEmpty)
                                {
                                    item.SubClips.Clear();
                                }
                                item.SetFavoriteInternal(true);
                                // Sub-clip records also reach this path, in which case their marks
                                // are applied to the loaded file's inner clip.
                                SetMarkInMarkOut(item, file.MarkIn, file.MarkOut);
                                AddMediaAsset(item);
                            }
                        }
                    }
                }
            }
        }

        private void AddFavoriteVideoGroupFiles()
        {
            AddFavoriteGroupFiles(MediaTypes.Video, FavoriteType.Video);
        }

        private void AddFavoriteAudioGroupFiles()
        {
            // Uses the combined Music | Audio key so the audio group is found, with
            // FavoriteType.Audio records.
            AddFavoriteGroupFiles(MediaTypes.Music | MediaTypes.Audio, FavoriteType.Audio);
        }

        private void AddFavoritePictureGroupFiles()
        {
            // Image with FavoriteType.Picture is the only pairing that takes the whole-file
            // picture branch.
            AddFavoriteGroupFiles(MediaTypes.Image, FavoriteType.Picture);
        }

        /// <summary>
        /// Applies only to AVFile assets; any other asset is left unchanged.
        /// </summary>
        private void SetMarkInMarkOut(Asset asset, long markIn, long markOut)
        {
            AVFile file = asset as AVFile;
            if (file != null)
            {
                file.InnerClip.MarkIn = markIn;
                file.InnerClip.MarkOut = markOut;
            }
        }

        /// <summary>
        /// Looks only in the group whose key equals type exactly, so callers map asset types
        /// through AssetTypeToGroupType first.
        /// </summary>
        private FileAsset GetMediaFileAssetSearchVisible(string fullName, MediaTypes type)
        {
            if (string.IsNullOrEmpty(fullName)) return null;

            EditableGroup editableGroup = GetMediaGroupByType(type) as EditableGroup;
            if (editableGroup != null)
            {
                FileAsset fileAsset = editableGroup.GetFileAsset(fullName);

                if (fileAsset != null)
                    return fileAsset;
            }

            return null;
        }
        #endregion
        #region Events and handlers

        /// <summary>
        /// Forwards completion for this library and the unit's request id through the notifier.
        /// </summary>
        private void AddMediaFiles_OnAddCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            MediaFilesAddingUnit unit = sender as MediaFilesAddingUnit;

            // 处理两个category中的相同媒体库中的文件问题。
            // 就是category中启动asynchronous process，这个任务是其他的，就没必要处理。
            if (unit.RequestSource != this) return;

            _addMediaTaskNotifier.NofityCompleted(_libraryId, unit.ID);
        }

        /// <summary>
        /// Ignores progress while EditingSolution.CurrentStatus is IsOutEditing. When the file is
        /// already in its visible group, the existing instance is reported and nothing is added.
        /// Otherwise the new asset is reported and then added through the dispatcher, with or
        /// without undo as the request asked.
        /// </summary>
        private void AddMediaFiles_OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            MediaFilesAddingUnit originalRequest = sender as MediaFilesAddingUnit;

            // 处理两个category中的相同媒体库中的文件问题。
            // 就是category中启动asynchronous process，这个任务是其他的，就没必要处理。
            if (originalRequest.RequestSource != this || EditingSolution.CurrentStatus == EditingStatus.IsOutEditing)
            {
                return;
            }

            // The manager's user state is expected to be an AssetAdderProgressChangedArgs carrying
            // either the created asset or the file name and error code.
            AssetAdderProgressChangedArgs args = e.UserState as AssetAdderProgressChangedArgs;

            FileAsset asset = args.FileAsset;
            if (asset != null)
            {
                FileAsset tmp = GetMediaFileAssetSearchVisible(asset.FullName, AssetTypeToGroupType(asset.MediaType));
                if (tmp != null)
                {
                    asset = tmp;
                }

                // The notification is sent before the add is queued, so listeners get the asset id
                // before the asset appears in its group.
                _addMediaTaskNotifier.NofityProgressChanged(asset.FullName, args.ErrCode, asset.AssetID, _libraryId, originalRequest.ID);

                if (tmp == null)
                {
                    Common.DispatcherExtension.TryBeginInvoke(Application.Current.Dispatcher, System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                        {
                            AddMediaAsset(asset, originalRequest.CanUndo);
                        }));
                }
            }
            else
            {
                // With no asset, only the file name and error code are reported, with no asset id.
                _addMediaTaskNotifier.NofityProgressChanged(args.FileName, args.ErrCode, null, _libraryId, originalRequest.ID);
            }
        }

        /// <summary>
        /// Each restored asset is added on the dispatcher. A report of 100 marks the current task
        /// finished, queued after that asset's add so the add happens first.
        /// </summary>
        private void deserializeMediaFiles_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            FileAsset asset = e.UserState as FileAsset;

            if (asset != null)
            {
                Application.Current.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        AddMediaAsset(asset);
                        if (e.ProgressPercentage == 100)
                        {
                            _deserializeManager.NotifyCurrentTaskDone();
                        }
                    }));
            }
            else if (e.ProgressPercentage == 100)
            {
                Application.Current.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        _deserializeManager.NotifyCurrentTaskDone();
                    }));
        }

        }

        /// <summary>
        /// Processes queued restore tasks until GetFirstTask returns null. Each task starts by
        /// clearing all groups, then re-creates its files through MediaAssetManager and applies the
        /// saved state. Progress percentages count files across all groups of the task, and the
        /// report carrying 100 is what tells the progress handler to finish the task.
        /// </summary>
        private void deserializeMediaFiles_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = false;
            BackgroundWorker worker = (sender as BackgroundWorker);
            if (worker == null) return;


            DeserializeMediaTask task = null;

            while ((task = _deserializeManager.GetFirstTask()) != null)
            {
                IList<AssetsManager.Serialization.Group> groups = task.MediaFileGroups;
                // A task without groups is marked done at once and the loop moves to the next one.
                if (groups == null)
                {
                    _deserializeManager.NotifyCurrentTaskDone();
                    continue;
                }

                ClearMediaFiles();

                int fileIDIndex = 0;
                int count = 0;
                foreach (AssetsManager.Serialization.Group group in groups)
                {
                    if (group == null) continue;

                    count += group.Assets.Count;
                }

                // A task whose groups hold no files is marked done here, since no progress report
                // of 100 would be sent for it.
                if (count == 0)
                {
                    e.Result = true;
                    _deserializeManager.NotifyCurrentTaskDone();
                    continue;
                }

                foreach (AssetsManager.Serialization.Group group in groups)
                {
                    if (group == null)
                    {
                        continue;
                    }
                    else if (group.Type == (MediaTypes.Video | MediaTypes.Image | MediaTypes.Music | MediaTypes.Audio))
                    {
                        foreach (AssetsManager.Serialization.MediaFile file in group.Assets)
                        {
                            fileIDIndex++;

                            FileAsset fileAsset = MediaAssetManager.Instant.TryGetMediaAsset(file.FullName);
                            if (fileAsset != null)
                            {
                                fileAsset.CloneFromXMLFile(file);

                                Application.Current.Dispatcher.BeginInvoke(
                                    System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                    {
                                        AddMovieWizardAsset(fileAsset);
                                    }));
                            }
                        }

                        // Only when this group held the task's last file is a report of 100
                        // without an asset sent, so the task is still finished.
                        if (fileIDIndex == count)
                        {
                            worker.ReportProgress(100);
                        }
                    }
                    else
                    {
                        foreach (AssetsManager.Serialization.MediaFile file in group.Assets)
                        {
                            fileIDIndex++;

                            FileAsset fileAsset = MediaAssetManager.Instant.TryGetMediaAsset(file.FullName);
                            if (fileAsset != null)
                            {
                        fileAsset.CloneFromXMLFile(file);
                        // The percentage is the running file index over the task's total, for
                        // example 3 * 100 / 4 = 75; only the last file reaches 100.
                        worker.ReportProgress(fileIDIndex * 100 / count, fileAsset);
                    }
                            else if (fileIDIndex == count)
                            {
                                worker.ReportProgress(100);
            }
                        }
                    }
                }
            }

            e.Result = true;
        }

        private void deserializeMediaFiles_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Favorites are reapplied after every run because each restore task cleared all groups
            // before refilling them.
            AddFavoriteFiles();
            // A task queued after the loop found none, while the worker was still busy, starts it
            // again.
            if (_deserializeManager.HasTasks && !_deserializeMediaFiles.IsBusy)
            {
                _deserializeMediaFiles.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs group updates on ModelDispatcher, either directly when already on its thread or
        /// queued through BeginInvoke otherwise.
        /// </summary>
        private void OnMediaFileChanged(object sender, FileChangedEventArgs e)
        {
            if (ModelDispatcher.CheckAccess())
            {
                NotifyFileChanged(e);
            }
            else
            {
                ModelDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new NotifyFileChangedDelegate(NotifyFileChanged), e);
            }
        }

        /// <summary>
        /// Every group receives the change, the all-types group included.
        /// </summary>
        private void NotifyFileChanged(FileChangedEventArgs e)
        {
            foreach (StaticGroup group in this.Groups)
            {
                group.OnFileChanged(e);
            }
        }
        #endregion



        #region IDispose
        /// <summary>
        /// Detaches the worker handlers, both editing-event subscriptions and the file watcher
        /// before disposing the worker; nothing happens when called with disposing false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {

                _deserializeMediaFiles.RunWorkerCompleted -= deserializeMediaFiles_RunWorkerCompleted;
                _deserializeMediaFiles.DoWork -= deserializeMediaFiles_DoWork;
                _deserializeMediaFiles.ProgressChanged -= deserializeMediaFiles_ProgressChanged;
                EditingSolution.GetEvent<LibraryLoadedEvent>().Unsubscribe(HandleContentLoaded);
                EditingSolution.GetEvent<MusicLoadedEvent>().Unsubscribe(HandleMusicLoaded);
                FileWatcher.Instance.FileChanged -= OnMediaFileChanged;
                _deserializeMediaFiles.Dispose();
            }

        }
        /// <summary>
        /// Standard dispose pattern; finalization is suppressed since all cleanup happens in
        /// Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
