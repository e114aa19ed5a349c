/*
 * Applies a movie format to a media category in the background: the category's sample video and
 * image files are swapped for those of the new format, and the Graphics and Background categories
 * are refilled with that format's graphic objects. Requests are merged into one pending slot
 * (_next) guarded by _stateLocker; ApplyVideoFormatToCategory fills the slot and starts the
 * BackgroundWorker if it is idle. The worker drains the slot in a loop, and the completed handler
 * restarts it if a request came in after the loop ended. All changes to asset collections are
 * marshalled to the application dispatcher thread. HasApplied is false while work runs and true
 * once it is done, and each change is published as a MovieOptionApplyChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows;

using SelleVan.Assets;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using MediaFile = SelleVan.AssetsManager.FileAsset;
using SelleVan.MovieOption.Interface;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// VideoFormat adapter class.
    /// Raw data is in sample file provider.
    /// If current format is different with preious loaded, load sample file
    /// </summary>
    public sealed class VideoFormatAdapter : IDisposable
    {
        private const string staticBackgroundFolderName = "Backgrounds";
        private const string animatedBackgroundFolderName = "Videoloops";

        /// <summary>
        /// A category and format pair, used as a pending request and as the last processed one.
        /// </summary>
        private sealed class VideoFormatParameter
        {
            public MediaCategory Category { get; set; }

            public AssetFormat Format { get; set; }

            public VideoFormatParameter()
            {
            }

            /// <summary>
            /// Copy constructor; GetNextTask uses it to snapshot the pending request so later edits
            /// to _next do not change a task in progress.
            /// </summary>
            public VideoFormatParameter(VideoFormatParameter videoformatParameter)
            {
                if (videoformatParameter == null)
                {
                    throw new ArgumentNullException("videoformatParameter");
                }

                Category = videoformatParameter.Category;
                Format = videoformatParameter.Format;
            }

            public override bool Equals(object obj)
            {
                VideoFormatParameter param = obj as VideoFormatParameter;
                if (param == null)
                {
                    return false;
                }

                // Equal when the categories are equal by Equals and the formats match.
                if (Category.Equals(param.Category) && Format == param.Format)
                {
                    return true;
                }

                return false;
            }

            public static bool operator !=(VideoFormatParameter param1, VideoFormatParameter param2)
            {
                return !(param1 == param2);
            }

            /// <summary>
            /// Two nulls or the same instance are equal, and exactly one null is unequal; otherwise
            /// Equals decides. The != operator and the _previous check in DoWork rely on this.
            /// </summary>
            public static bool operator ==(VideoFormatParameter param1, VideoFormatParameter param2)
            {
                // If both are null, or both are same instance, return true.
                if (object.ReferenceEquals(param1, param2))
                {
                    return true;
                }

                // If one is null, but not both, return false.
                if (((object)param1 == null) || ((object)param2 == null))
                {
                    return false;
                }

                // Return true if the fields match:
                return param1.Equals(param2);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        /// <summary>
        /// The task last run in the current worker run; reset to null when the worker completes, so
        /// the first task of each run always reloads graphics.
        /// </summary>
        private VideoFormatParameter _previous;
        /// <summary>
        /// At most one pending request, shared by the calling thread and the worker and read or
        /// written only under _stateLocker.
        /// </summary>
        private VideoFormatParameter _next;
        private SampleFileProvider _sampleFileProvider;
        private GraphicObjectProvider _graphicObjectProvider;
        private bool _hasApplied = false;
        private BackgroundWorker _worker = new BackgroundWorker();
        private object _stateLocker = new object();
        /// <summary>
        /// Shared by all instances: sample assets that still had a positive ReferenceCount when a
        /// format change took them out of their group.
        /// </summary>
        internal static List<FileAsset> UsedSampleFiles = new List<FileAsset>();

        /// <summary>
        /// Initializes a new instance of the VideoFormatAdapter class.
        /// </summary>
        /// <param name="sampleFileProvider">The media sample manager.</param>
        /// <remarks>
        /// It's required to read sample media files by only one instance.
        /// </remarks>
        public VideoFormatAdapter(SampleFileProvider sampleFileProvider, GraphicObjectProvider graphicProvider)
        {
            // Both providers are required; a null for either throws ArgumentNullException.
            if (sampleFileProvider == null)
            {
                throw new ArgumentNullException("sampleFileProvider");
            }

            if (graphicProvider == null)
            {
                throw new ArgumentNullException("graphicProvider");
            }

            _sampleFileProvider = sampleFileProvider;
            _graphicObjectProvider = graphicProvider;
            //Adapter can only load one format sample and graphics
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += VideoFormatAdapter_DoWork;
            _worker.RunWorkerCompleted += VideoFormatAdapter_RunWorkerCompleted;
        }

        public bool HasApplied
        {
            get
            {
                return _hasApplied;
            }

            // Each assignment publishes the event, even if the value does not change.
            private set
            {
                _hasApplied = value;
                //here will apply the check mark on it
                SelleVan.Editing.EditingSolution.GetEvent<MovieOptionApplyChangedEvent>().Publish(new MovieOptionApplyChangedEventArgs(_hasApplied));
            }
        }

        /// <summary>
        /// Apply movie format to category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="movieSetting">The movie format.</param>
        public void ApplyMovieSettingToCategory(MediaCategory category, IMovieSetting movieSetting)
        {
            // A null category is ignored; otherwise the setting is converted to an AssetFormat and
            // queued.
            if (category == null)
            {
                return;
            }

            ApplyVideoFormatToCategory(category, FormatConverter.ConvertToAssetFormat(movieSetting));
        }

        private void VideoFormatAdapter_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Clearing _previous means a restarted run reloads graphics for its first task.
            _previous = null;
            lock (_stateLocker)
            {
                // A request set after DoWork's last GetNextTask would otherwise wait for the next
                // Apply call, so the worker is started again and HasApplied stays false.
                if (_next != null)
                {
                    _worker.RunWorkerAsync();
                    return;
                }
            }
            HasApplied = true;
        }

        private void VideoFormatAdapter_DoWork(object sender, DoWorkEventArgs e)
        {
            VideoFormatParameter task = null;
            // Runs until the pending slot is empty, so requests added during the run are handled
            // in the same run.
            while ((task = GetNextTask()) != null)
            {
                LoadSampleAssets(task.Category, task.Format);
                // Uses the overloaded operator, so graphics load only when category or format
                // differs from the task before: two tasks in a row with the same pair load
                // graphics once.
                if (_previous != task)
                {
                    LoadGraphics(task.Format);
                }
                _previous = task;
            }
        }

        /// <summary>
        /// Refills the Graphics and Background categories from the given list. Off the dispatcher
        /// thread it re-posts itself with BeginInvoke and returns at once, so the worker does not
        /// wait for it.
        /// </summary>
        private static void ReplaceGraphicAsset(IList<GraphicsAsset> graphics)
        {
            if (Application.Current == null)
            {
                return;
            }

            // Asset collections are changed only on the application dispatcher thread.
            if (Dispatcher.CurrentDispatcher == Application.Current.Dispatcher)
            {
                //clear all categories
                Category graphicCategory = CategoryManager.Instance.GetCategory(CategoryType.Graphics);
                Category backgroundCategory = CategoryManager.Instance.GetCategory(CategoryType.Background);

                if (graphicCategory == null || backgroundCategory == null)
                {
                    return;
                }

                // Every group in both categories is emptied before refilling, so graphics of the
                // old format do not remain.
                foreach (StaticGroup g in graphicCategory.Groups)
                {
                    g.Assets.Clear();
                }

                foreach (StaticGroup g in backgroundCategory.Groups)
                {
                    g.Assets.Clear();
                }

                //add new categories
                if (graphics == null)
                {
                    return;
                }

                IList<FavoriteData> bgFiles = FavoriteHelper.GetFavoriteFiles(FavoriteType.Backgrounds);
                IList<FavoriteData> cgFiles = FavoriteHelper.GetFavoriteFiles(FavoriteType.ClipArt);

                foreach (GraphicsAsset a in graphics)
                {
                    // An asset with no group name is filed under its graphic type name.
                    string subGroup = (string.IsNullOrEmpty(a.GroupName)) ? a.GraphicTypeName : a.GroupName;
                    string graphicsType = a.GraphicTypeName;

                    // Background category
                    //<remarks>"Backgrounds" and "Videoloops" are the two const value of foleder name</remarks>
                    if (graphicsType == staticBackgroundFolderName || graphicsType == animatedBackgroundFolderName)
                    {
                        StaticGroup subGroupItem = backgroundCategory.GetBackgroundGroupByName(subGroup);
                        // Each asset goes both into the shared "All" group and into its own
                        // subgroup.
                        backgroundCategory.GetBackgroundGroupByName(MotionTracker.MTResources.Strings.AssetsManagerGroupAll).Assets.Add(a);
                        subGroupItem.Assets.Add(a);

                        if (bgFiles != null)
                        {
                            // The asset is marked as a favorite when its saved ID matches a
                            // favorite background's ID.
                            foreach (FavoriteData d in bgFiles)
                            {
                                if (d.ID == a.GetDataForSave().ID)
                                {
                                    a.IsFavorite = true;
                                    break;
                                }
                            }
                        }
                    }
                    // Otherwise it is a clipart
                    else
                    {
                        StaticGroup subGroupItem = graphicCategory.GetGraphicGroupByName(subGroup);
                        graphicCategory.GetGraphicGroupByName(MotionTracker.MTResources.Strings.AssetsManagerGroupAll).Assets.Add(a);
                        subGroupItem.Assets.Add(a);

                        if (cgFiles != null)
                        {
                            // Same favorite matching, against the clip-art favorites.
                            foreach (FavoriteData d in cgFiles)
                            {
                                if (d.ID == a.GetDataForSave().ID)
                                {
                                    a.IsFavorite = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                        new Action(
                        delegate
                        {
                            ReplaceGraphicAsset(graphics);
                        }));
            }
        }

        private void LoadGraphics(SelleVan.Common.AssetFormat format)
        {
            // An Unknown format leaves the current graphics as they are.
            if (format == SelleVan.Common.AssetFormat.Unknown)
            {
                return;
            }

            ReplaceGraphicAsset(_graphicObjectProvider.GetGraphicObjects(format));
        }

        /// <summary>
        /// Replaces the sample files in a group while keeping the user's own files at their
        /// original positions. Unlike ReplaceGraphicAsset it marshals with synchronous Invoke, so
        /// the worker waits until the group is rebuilt.
        /// </summary>
        private static void ReplaceSampleFileAsset(EditableGroup group, IList<FileAsset> sampleFiles)
        {
            if (Application.Current == null)
            {
                return;
            }

            if (group == null)
            {
                return;
            }

            if (Dispatcher.CurrentDispatcher == Application.Current.Dispatcher)
            {
                List<FileAsset> removeSample = new List<FileAsset>();
                // indexCt holds the original positions of the non-sample assets, in order, which
                // is also their order in temp below.
                List<int> indexCt = new List<int>();
                int index = 0;
                foreach (FileAsset a in group.Assets)
                {
                    if (a.IsSampleFile)
                    {
                        // A sample still referenced elsewhere is remembered in UsedSampleFiles
                        // before it is taken out.
                        if (a.ReferenceCount > 0)
                        {
                            UsedSampleFiles.Add(a);
                        }

                        removeSample.Add(a);
                    }
                    else
                    {
                        indexCt.Add(index);
                    }
                    index++;
                }

                // Removal happens after the scan so the collection is not changed while being
                // enumerated.
                foreach (FileAsset a in removeSample)
                {
                    group.RemoveAsset(a, false);
                }

                if (sampleFiles != null)
                {
                    // temp snapshots the remaining user assets before the group is cleared for the
                    // rebuild.
                    List<FileAsset> temp = new List<FileAsset>(group.Assets.Count);
                    foreach (FileAsset a in group.Assets)
                    {
                        temp.Add(a);
                    }

                    group.RemoveAllAsset(false);

                    index = 0;
                    for (int i = 0; i < sampleFiles.Count; i++)
                    {
                        // A user asset goes back in when the group has grown to its original
                        // index. Example: old [S1,U1,S2,U2] gives indexCt [1,3]; new samples
                        // [N1,N2,N3] rebuild as [N1,U1,N2,U2,N3].
                        if (indexCt.Count > 0 && index < indexCt.Count && group.Count == indexCt[index])
                        {
                            group.AddAsset(temp[index], false);
                            index++;

                            // Because we stay the current item at its same index, we need reinsert the current file to make the next loop
                            // cover all the media files.
                            i--;
                        }
                        else
                        {
                            group.AddAsset(sampleFiles[i], false);
                        }
                    }

                    // User assets whose original positions lie past the end of the rebuilt list
                    // are appended in order.
                    for (int i = index; i < temp.Count; i++)
                    {
                        group.AddAsset(temp[i], false);
                    }
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                        new Action(
                        delegate
                        {
                            ReplaceSampleFileAsset(group, sampleFiles);
                        }));
            }
        }

        private void LoadSampleAssets(MediaCategory category, AssetFormat format)
        {
            // Nothing happens without a category or with an Unknown format.
            if (category == null || format == AssetFormat.Unknown)
            {
                return;
            }

            // A category already in this format is skipped, so repeating the same request costs
            // nothing.
            if (format == category.AssetFormat)
            {
                return;
            }

            // The format is stored before loading, so a later request for the same format is
            // skipped even while this one runs.
            category.AssetFormat = format;

            //Ensure sample file is load for raw asset format.
            _sampleFileProvider.PrepareSampleAssets(category.AssetFormat);
            EditableGroup groupVideo = category.GetMediaGroupByType(MediaTypes.Video) as EditableGroup;

            if (groupVideo != null)
            {
                // The group's current assets are passed to the provider only after the first load;
                // on the first load null is passed.
                IList<FileAsset> sampleFiles = _sampleFileProvider.GetSampleFiles(category.AssetFormat,
                                            MediaTypes.Video,
                                            category.IsSampleFileLoaded ? groupVideo.Assets : null);
                // An empty result leaves the group's current samples in place.
                if (sampleFiles.Count > 0)
                {
                    ReplaceSampleFileAsset(groupVideo, sampleFiles);
                }
            }

            EditableGroup groupImage = category.GetMediaGroupByType(MediaTypes.Image) as EditableGroup;
            if (groupImage != null)
            {
                IList<FileAsset> sampleFiles = _sampleFileProvider.GetSampleFiles(category.AssetFormat,
                                            MediaTypes.Image,
                                            category.IsSampleFileLoaded ? groupImage.Assets : null);
                if (sampleFiles.Count > 0)
                {
                    ReplaceSampleFileAsset(groupImage, sampleFiles);
                }
            }
            // Set after both groups are handled, so later loads pass the current assets to
            // GetSampleFiles.
            category.IsSampleFileLoaded = true;
        }

        private void ApplyVideoFormatToCategory(MediaCategory category, AssetFormat format)
        {
            // The request is stored before the busy check, so a running worker or its completed
            // handler picks it up if the worker is already busy.
            SetNextTask(category, format);
            try
            {
                if (!_worker.IsBusy)
                {
                    // HasApplied is cleared, publishing its event, only when a new run starts.
                    HasApplied = false;
                    _worker.RunWorkerAsync();
                }
            }
            catch (InvalidOperationException ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        private void SetNextTask(MediaCategory category, AssetFormat format)
        {
            lock (_stateLocker)
            {
                // One pending object is reused and overwritten, so only the latest request
                // survives: with A, B and C sent during one busy run, B is replaced by C.
                if (_next == null)
                {
                    _next = new VideoFormatParameter();
                }

                _next.Category = category;
                _next.Format = format;
            }
        }

        private VideoFormatParameter GetNextTask()
        {
            lock (_stateLocker)
            {
                if (_next == null)
                {
                    return null;
                }

                // The request is copied and the slot cleared in one locked step, so a request is
                // neither lost nor taken twice.
                VideoFormatParameter parameter = new VideoFormatParameter(_next);
                _next = null;
                return parameter;
            }
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_worker != null)
                {
                    // A busy worker is asked to cancel before it is disposed.
                    if (_worker.IsBusy)
                    {
                        _worker.CancelAsync();
                    }
                    _worker.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
