/*
 * Serves as the base view model for a media library options dialog. It holds editable copies of
 * the auto-watch and movie/TV information settings, a lazily built watched-folder collection, and
 * a flag telling whether soft-deleted files can be restored. OnActive loads values from
 * CommonSettings, Apply writes them back and then persists folder edits, and Revert discards
 * folder edits. Folder adds and removes only accumulate isWatchedFolderChanged until Apply or
 * Revert clears it, except RemoveDrive, which applies at once. Library events and queued adapter
 * queries keep CanRestoreRemoved current while the dialog is open.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.License;
using Elnolin.Sdk.Resources;
using Ellemex.MediaLibrary;
using System.Data.Entity.Core.Objects;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Properties;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// 提供媒体库选项视图模型的基类（选项对话框）。
    /// </summary>
    public abstract class LibraryOptionsViewModelBase : ViewModelBase, IOptionsDialog
    {
        /// <summary>
        /// Used as a bit mask on StateInternal, so other bits are ignored: a value of 65 gives 65
        /// &amp; 64 = 64, which is non-zero, so that file counts as soft-deleted.
        /// </summary>
        private const int SoftDeletedState = 64;

        /// <summary>
        /// Created on first access to WatchedFolders, and set back to null by OnActive when a
        /// refresh is requested so that the next access rebuilds it.
        /// </summary>
        private IndexedFolderCollectionViewModel watchedFolders;
        private CollectionViewSource watchedFoldersViewSource;
        /// <summary>
        /// Set by successful adds and by removals, and cleared only by Apply and Revert; Apply
        /// saves folders only when this or IsAnyKindChanged is true.
        /// </summary>
        private bool isWatchedFolderChanged;
        /// <summary>
        /// Lets the non-forced CheckCanRestoreRemoved query the library only once per instance.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// All event subscriptions, queued queries and folder collections in this class go through
        /// this single adapter.
        /// </summary>
        private readonly Ellemex.Framework.MediaLibrary.LibraryAdapter libraryAdapter = Ellemex.MediaLibrary.MediaLibraries.LocalLibrary;

        #region "媒体库文件夹过滤器"
        /// <summary>
        /// 当前监视文件夹的过滤器已发生更改。
        /// </summary>
        public const string MediaHomeFolderChanged = "MH_FOLDER";

        /// <summary>
        /// 当前监视文件夹的过滤器已发生更改
        /// </summary>
        public const string MediaBrowserFolderChanged = "MB_FOLDER";
        #endregion

        /// <summary>
        /// 获取一个值，指示当前选项页是否属于 MiniHub 。
        /// </summary>
        public abstract bool IsMiniHub { get; }

        /// <summary>
        /// Subscribes to three sources so that file changes, external library updates and settings
        /// edits reach this instance for as long as those sources hold it.
        /// </summary>
        protected LibraryOptionsViewModelBase()
        {
            libraryAdapter.FilesChanged += libraryAdapter_FilesChanged;
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += SmmNotificationHandler_ExternalMediaLibraryUpdate;
            CommonSettings.Instance.PropertyChanged += CommonSettings_PropertyChanged;
        }

        private void CommonSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnCommonSettingsChanged(e.PropertyName);
        }

        /// <summary>
        /// Updates CanRestoreRemoved cheaply where it can. If the flag is false and a modified
        /// file's removed state changed, the flag comes from the modified items alone. If the flag
        /// is already true, or files were deleted, the whole File table is queried again, because a
        /// restore or deletion may have cleared the last soft-deleted file.
        /// </summary>
        void libraryAdapter_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (e is null || e.Modified is null)
            {
                return;
            }

            var checkStateInternal = true;
            if (e.Modified.Any(item => item.ChangedProperties.Contains("StateInternal") && item.IsRemovedChanged))
            {
                if (this.CanRestoreRemoved)
                {
                    // The flag is true and an item's removed state changed, possibly back to not
                    // removed, so only a full query can say whether any removed files remain.
                    checkStateInternal = false;
                }
                else
                {
                    // Example: the flag is false and one modified file now has IsRemoved true, so
                    // the flag becomes true without querying the table.
                    this.CanRestoreRemoved = e.Modified.Any(item => item.IsRemoved);
                }
            }

            if (!checkStateInternal || e.Deleted.Any())
            {
                if (this.CanRestoreRemoved)
                {
                    // The query is queued through the adapter, so the flag changes later, from
                    // inside that callback.
                    libraryAdapter.BeginInvoke(mediaLibrary =>
                    {
                        this.CanRestoreRemoved = mediaLibrary.Entities.File.Any(item => (item.StateInternal & SoftDeletedState) != 0);
                    });
                }
            }
        }

        /// <summary>
        /// An external update can change any file, so the restore check is forced even if it has
        /// already run.
        /// </summary>
        void SmmNotificationHandler_ExternalMediaLibraryUpdate(object sender, EventArgs e)
        {
            CheckCanRestoreRemoved(true);
        }

        /// <summary>
        /// 在CommonSettings发生改变时发生。
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnCommonSettingsChanged(string propertyName)
        {

        }

        #region "property"
        /// <summary>
        /// 获取一个值，指示当前是否为试用版本 。
        /// </summary>
        public bool IsTrialVersion => !LicenseHelper.GetLimitation(LicenseLimitationId.MediaLibraryViewer, GetLimitation_Flag.GL_Ok);

        /// <summary>
        /// 获取监视的文件夹集合。
        /// </summary>
        public IndexedFolderCollectionViewModel WatchedFolders => watchedFolders ?? (watchedFolders = new IndexedFolderCollectionViewModel(this.libraryAdapter));

        /// <summary>
        /// 获取监视的文件夹视图。
        /// </summary>
        public ICollectionView WatchedFoldersView => (watchedFoldersViewSource ?? (watchedFoldersViewSource = new CollectionViewSource { Source = WatchedFolders })).View;

        /// <summary>
        /// 获取或设置一个值，指示是否需要刷新 WatchedFoldersView 。
        /// </summary>
        public bool IsRefreshWatchedFolders { get; set; }

        /// <summary>
        /// 获取或设置一个值，指示是否允许自动更新监视的文件夹。
        /// </summary>
        public bool IsAutoWatchFolder
        {
            // The getter returns the dialog's pending value, which Apply later writes to
            // CommonSettings.
            get { return isAutoWatchFolder; }
            set
            {
                if (isAutoWatchFolder != value)
                {
                    // 启用AutoWatchFolder 需要许可证
                    if (!isAutoWatchFolder) 
                    {
                        var isLimited = false;
                        try
                        {
                            using (var session = Ellemex.Library.AdvertisingSessionWrapper.Create())
                            {
                                // Monitor runs the lambda, which sets isLimited when the
                                // limited-license check fails.
                                session.PrepareOnRetry(null).Monitor(() => isLimited = !LicenseHelper.GetLimitation(LicenseLimitationId.MediaLibraryViewer, GetLimitation_Flag.GL_Limited));
                            }
                        }
                        catch (TimeoutException ex)
                        {
                            // After a timeout isLimited is still false, so the option is still
                            // turned on.
                            Trace.TraceWarning(@"Timeout in AdvertisingSessionWrapper: {0}", ex.ToString());
                        }

                        // When limited, the value stays off and no change notification is raised,
                        // so bound controls fall back to the unchanged value.
                        if (!isLimited)
                        {
                            isAutoWatchFolder = value;
                            ReportPropertyChanged("IsAutoWatchFolder");
                        }
                    }
                    else
                    {
                        isAutoWatchFolder = value;
                        ReportPropertyChanged("IsAutoWatchFolder");
                    }
                }
            }
        }

        /// <summary>
        /// Apply reads this field directly instead of going through the property.
        /// </summary>
        private bool isAutoWatchFolder;

        /// <summary>
        /// 获取或设置一个值，指示是否获取电影信息。
        /// </summary>
        public bool IsGetMovieInformation
        {
            get { return isGetMovieInformation; }
            set
            {
                if (isGetMovieInformation != value)
                {
                    isGetMovieInformation = value;
                    ReportPropertyChanged("IsGetMovieInformation");
                }
            }
        }
        /// <summary>
        /// Stays true until OnActive loads the stored setting.
        /// </summary>
        private bool isGetMovieInformation = true;

        /// <summary>
        /// 获取或设置一个值，指示是否获取电视节目信息。
        /// </summary>
        public bool IsGetTVShowInformation
        {
            get { return isGetTVShowInformation; }
            set
            {
                if (isGetTVShowInformation != value)
                {
                    isGetTVShowInformation = value;
                    ReportPropertyChanged("IsGetTVShowInformation");
                }
            }
        }
        private bool isGetTVShowInformation = true;

        /// <summary>
        ///  获取一个值，指示是否可以恢复已经删除的媒体文件。
        /// </summary>
        public bool CanRestoreRemoved
         {
            // Set by the event handlers, the queued queries and RestoreRemoved; a notification is
            // raised only on an actual change.
            get { return this.canRestoreRemoved; }
            set
            {
                if (this.canRestoreRemoved != value)
                {
                    this.canRestoreRemoved = value;
                    ReportPropertyChanged("CanRestoreRemoved");
                }
            }
        }
        bool canRestoreRemoved;
        #endregion

        /// <summary>
        /// 获取或设置默认的选项媒体类型。
        /// </summary>
        public string DefaultOptionMediaType { get; set; }

        /// <summary>
        /// 获取一个绑定到从文件夹集合中删除文件夹操作的 ICommand 。
        /// </summary>
        public ICommand DeleteCommand => new GenericCommand
                                         {
                                             ExecuteCallback = parameter =>
                                                               {
                                                                   var viewModel = parameter as IndexedFolderViewModel;
                                                                   if (viewModel != null)
                                                                   {
                                                                       RemoveFolder(viewModel);
                                                                   }
                                                               }
                                         };

        /// <summary>
        /// 获取一个绑定到打开文件夹媒体类型对话框操作的 ICommand 。
        /// </summary>
        public ICommand MoreCommand => new GenericCommand
                                       {
                                           ExecuteCallback = parameter =>
                                                             {
                                                                 var viewModel = parameter as IndexedFolderViewModel;
                                                                 if (viewModel != null)
                                                                 {
                                                                     var dialog = new MediaTypeDialog(viewModel);
                                                                     dialog.Owner = Application.Current.MainWindow;
                                                                     dialog.ShowDialog();
                                                                 }
                                                             }
                                       };

        /// <summary>
        /// 尝试添加文件夹
        /// </summary>
        /// <param name="folderData">文件夹数据，必须包含 "path" 键。</param>
        /// <returns></returns>
        public bool TryAddFolder(Dictionary<string, string> folderData)
        {
            // A null dictionary returns false without touching the change flag.
            if (folderData == null)
            {
                return false;
            }

            // The dictionary indexer throws KeyNotFoundException when "path" is missing. Because
            // of &&, TryAdd is skipped when the path check fails. Because of |=, the result is the
            // accumulated flag: if an earlier add succeeded and this one fails, it still returns
            // true.
            isWatchedFolderChanged |= CheckFolderPathBeforeAdding(folderData[@"path"]) && WatchedFolders.TryAdd(folderData);

            return isWatchedFolderChanged;
        }

        /// <summary>
        /// 尝试添加文件夹
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public bool TryAddFolder(string folderPath)
        {
            // Same accumulation as the dictionary overload, so the return value means "some folder
            // change is pending", not "this path was added".
            isWatchedFolderChanged |= CheckFolderPathBeforeAdding(folderPath) && WatchedFolders.TryAdd(folderPath);

            return isWatchedFolderChanged;
        }

        /// <summary>
        /// 之前进行的对文件夹路径的检查。可以重写此方法以修改行为。
        /// 默认是不受限制的。
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        protected virtual bool CheckFolderPathBeforeAdding(string folderPath)
        {
            // The base class accepts every path; derived dialogs narrow this.
            return true;
        }

        ///<param name="viewModel"></param>
        public static IReadOnlyFolderStatistics QueryFolderStats(IndexedFolderViewModel viewModel) =>
            Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Invoke(mediaLibrary => viewModel.IndexedFolder.GetFolderStatistics(mediaLibrary), DispatcherPriority.Normal);

        ///<param name="entity"></param>
        public IEnumerable<IReadOnlyFolderStatistics> QueryDriveStats(File entity) => WatchedFolders.GetDriveStatistics(entity);

        /// <summary>
        /// Only updates the in-memory collection and the view binding; the library sees the removal
        /// when Apply calls SaveChanges.
        /// </summary>
        void RemoveFolderInternal(IndexedFolderViewModel indexedFolder)
        {
            isWatchedFolderChanged = true;
            WatchedFolders.Remove(indexedFolder);
            ReportPropertyChanged("WatchedFoldersView");
        }

        ///<param name="entity"></param>
        public void RemoveDrive(File entity)
        {
            // Unlike RemoveFolder, this asks for no confirmation and calls Apply at once, which
            // also writes the pending settings to CommonSettings.
            isWatchedFolderChanged = true;
            WatchedFolders.RemoveDrive(entity);
            ReportPropertyChanged("WatchedFoldersView");
            this.Apply();
        }

        ///<param name="indexedFolder"></param>
        public void RemoveFolder(IndexedFolderViewModel indexedFolder)
        {
            if (indexedFolder == null)
            {
                return;
            }

            // A wait cursor is shown because the statistics query below is synchronous.
            Ellemex.Library.Helper.WaitCursor.Start();
            var folderStatistics = QueryFolderStats(indexedFolder);

            // A folder with no media is removed without asking.
            if (folderStatistics.MediaCount > 0)
            {
                // Builds the confirmation text: the question, a blank line, the folder name, one
                // line for each non-zero media count, then each warning after a blank line. For
                // example, 3 pictures, 0 music and 2 videos yield only photo and video lines.
                var sb = new StringBuilder(500);
                sb.Append(Strings.IDS_LIBRARY_FOLDER_REMOVEDLG_QUESTION);
                sb.Append("\n\n");
                sb.Append(Strings.IDS_LIBRARY_FOLDER_REMOVEDLG_FOLDER_HEADER);
                sb.Append(" ");
                sb.Append(indexedFolder.DisplayName);
                if (folderStatistics.PictureCount > 0)
                {
                    sb.Append("\n");
                    sb.Append(Strings.IDS_LIBRARY_FOLDER_REMOVEDLG_PHOTO_HEADER);
                    sb.Append(" ");
                    sb.Append(folderStatistics.PictureCount);
                }

                if (folderStatistics.MusicCount > 0)
                {
                    sb.Append("\n");
                    sb.Append(Strings.IDS_LIBRARY_FOLDER_REMOVEDLG_MUSIC_HEADER);
                    sb.Append(" ");
                    sb.Append(folderStatistics.MusicCount);
                }

                if (folderStatistics.VideoCount > 0)
                {
                    sb.Append("\n");
                    sb.Append(Strings.IDS_LIBRARY_FOLDER_REMOVEDLG_VIDEO_HEADER);
                    sb.Append(" ");
                    sb.Append(folderStatistics.VideoCount);
                }

                if (folderStatistics.HasEditedPictures)
                {
                    sb.Append("\n\n");
                    sb.Append(Strings.IDS_LIBRARY_FOLDER_REMOVEDLG_EDIT_WARNING);
                }

                if (folderStatistics.IsUsedByPlaylist)
                {
                    sb.Append("\n\n");
                    sb.Append(Strings.IDS_LIBRARY_FOLDER_REMOVEDLG_PLAYLIST_WARNING);
                }

                if (folderStatistics.IsUsedBySlideshow)
                {
                    sb.Append("\n\n");
                    sb.Append(Strings.IDS_LIBRARY_FOLDER_REMOVEDLG_SLIDESHOW_WARNING);
                }

                // Any answer other than Yes leaves the folder in the collection and the change
                // flag untouched.
                if (UXMessageBox.Show(sb.ToString(), Strings.IDS_LIBRARY_FOLDER_REMOVEDLG_TITLE, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            RemoveFolderInternal(indexedFolder);
        }

        /// <summary>
        /// 恢复所有标记为已删除的媒体文件
        /// </summary>
        public void RestoreRemoved()
        {
            // Queued through the adapter, so it runs after this method returns.
            libraryAdapter.BeginInvoke(mediaLibrary =>
            {
                // StoreWins reloads the File entities from the database, so stale cached states do
                // not decide which files get restored.
                mediaLibrary.Entities.Refresh(RefreshMode.StoreWins, mediaLibrary.Entities.File);
                foreach (var item in mediaLibrary.Entities.File.Where(item => (item.StateInternal & SoftDeletedState) != 0))
                {
                    item.IsRemoved = false;
                }

                // Persists the cleared removed flags in one save.
                mediaLibrary.Save(true);
            });
            // Cleared right away, without waiting for the queued restore; later file-change events
            // can set it again.
            this.CanRestoreRemoved = false;
        }

        /// <summary>
        /// A non-forced call queries only the first time; a forced call always requeries and also
        /// marks the check as done.
        /// </summary>
        private void CheckCanRestoreRemoved(bool force)
        {
            if (isInitialized && !force)
            {
                return;
            }

            isInitialized = true;
            libraryAdapter.BeginInvoke(mediaLibrary =>
            {
                this.CanRestoreRemoved = mediaLibrary.Entities.File.Any(item => (item.StateInternal & SoftDeletedState) != 0);
            });
        }

        /// <summary>
        /// 在保存监视文件夹更改之前保存当前对话框的设置。
        /// </summary>
        protected virtual void PreferentialSaveSettings()
        {

        }

        #region "IOptionsDialog Members"
        /// <summary>
        /// Called each time the page becomes active, and reloads the pending values from
        /// CommonSettings.
        /// </summary>
        public virtual void OnActive()
        {
            if (IsRefreshWatchedFolders)
            {
                IsRefreshWatchedFolders = false;
                // Dropping both cached objects makes the next WatchedFoldersView read rebuild the
                // collection from the adapter.
                watchedFolders = null;
                watchedFoldersViewSource = null;
                ReportPropertyChanged("WatchedFoldersView");
            }
            // Goes through the setter, so a stored true value is subject to the same license check
            // and may stay false.
            IsAutoWatchFolder = CommonSettings.Instance.IsAutoWatchFolder;
            IsGetMovieInformation = CommonSettings.Instance.IsGetMovieInformation;
            IsGetTVShowInformation = CommonSettings.Instance.IsGetTVShowInformation;

            // Non-forced, so the library is queried only the first time the page is activated.
            CheckCanRestoreRemoved(false);
        }

        public bool CanApply()
        {
            return true;
        }

        /// <summary>
        /// Writes settings first, then persists folder edits inside a profiling sample, then clears
        /// the pending flags.
        /// </summary>
        public void Apply()
        {
            // Reading WatchedFolders here creates the collection if needed, so the later direct
            // use of the field has an object to work with.
            bool isAnyKindChanged = WatchedFolders.IsAnyKindChanged;
            if (isAnyKindChanged)
            {
                // Records which kind of dialog changed folder media kinds; when nothing changed,
                // the marker is cleared.
                CommonSettings.Instance.AppFolderFiltering = IsMiniHub ? MediaBrowserFolderChanged : MediaHomeFolderChanged;
            }
            else
            {
                CommonSettings.Instance.AppFolderFiltering = string.Empty;
            }

            // Written without comparison, unlike the two values below.
            CommonSettings.Instance.IsAutoWatchFolder = isAutoWatchFolder;

            if (CommonSettings.Instance.IsGetMovieInformation != IsGetMovieInformation)
            {
                CommonSettings.Instance.IsGetMovieInformation = IsGetMovieInformation;
            }

            if (CommonSettings.Instance.IsGetTVShowInformation != IsGetTVShowInformation)
            {
                CommonSettings.Instance.IsGetTVShowInformation = IsGetTVShowInformation;
            }

            CommonSettings.Instance.Save();

            using (Profiler.CreateSample("LibraryOption.Apply"))
            {
                // Derived settings are saved before the folder collection, as the hook's contract
                // requires.
                PreferentialSaveSettings();
                if (isWatchedFolderChanged || isAnyKindChanged)
                {
                    WatchedFolders.SaveChanges();
                }
            }

            isWatchedFolderChanged = false;
            watchedFolders.IsAnyKindChanged = false;
            // The default media type is reset after each apply.
            this.DefaultOptionMediaType = "";
        }

        /// <summary>
        /// Discards folder edits and clears the filtering marker. The watch and information values
        /// are left as they are; OnActive reloads them from CommonSettings.
        /// </summary>
        public void Revert()
        {
            CommonSettings.Instance.AppFolderFiltering = string.Empty;
            CommonSettings.Instance.Save();

            isWatchedFolderChanged = false;
            WatchedFolders.IsAnyKindChanged = false;

            using (Profiler.CreateSample("LibraryOption.Revert"))
            {
                WatchedFolders.RevertChanges();
                // Non-forced, so this queries the library only if no check has run yet.
                CheckCanRestoreRemoved(false);
            }
            this.DefaultOptionMediaType = "";
        }
        #endregion
    }
}
