/*
 * Keeps a view model's list of marked playlist items in step with the media library. Items load
 * through a MarkedItemsModel on the library's dispatcher, and a reset plus property notifications
 * are then posted back to this view model's dispatcher. Init runs on the first activation: it
 * subscribes to settings and device changes and queues InitializeItems. Later file, folder,
 * device, setting and external-library events either clear and reload the items or update them
 * along the same path. Subclasses supply the playlist through InitPlaylist and the sorted view
 * through CurrentCollectionView, and a DispatcherTimer started in the constructor runs a count
 * query that sets ItemsCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using Ellemex.DeviceManagerLibrary;
using Ellemex.DeviceMonitorLib;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels;

public abstract class MarkedViewModelBase : MainViewModelBase
{
    /// <summary>
    /// Taken from the composition container at construction; Init hooks its PropertyChanged and
    /// copies HideOfflineFiles from it.
    /// </summary>
    private readonly ICoreSettings coreSettings = CompositionHelper.Default.Container.GetExportedValue<ICoreSettings>();

    private readonly MarkedItemsModel markedItemsModel;

    /// <summary>
    /// A change to either of these File properties is enough for OnFilesChanged to pass a modified
    /// file on to UpdatePlaylist.
    /// </summary>
    private readonly string[] careFileProperties = new string[2] { "IsHidden", "IsFavorite" };

    /// <summary>
    /// Never null, because SetSelectedItems and Init fall back to the shared empty list.
    /// </summary>
    private IList<IUIMediaItem> selectedItems = MainViewModelBase.EmptyItemsList;

    private Playlist playlist;

    /// <summary>
    /// Non-null only from StartTimerForQueryCount until its first tick; QueryItemCount stops and
    /// drops it, so the next start builds a new timer.
    /// </summary>
    private DispatcherTimer countTimer;

    /// <summary>
    /// Makes InitializeItems subscribe to external library updates once, however many reloads
    /// follow.
    /// </summary>
    private bool externalUpdateSubscribed;

    /// <summary>
    /// Starts with an empty delegate so OnSelectionChanged and SetSelectedItems can raise it
    /// without a null check.
    /// </summary>
    private event EventHandler selectionChanged = delegate
    {
    };

    public abstract ICollectionView CurrentCollectionView { get; }

    protected CustomObservableCollection<PlaylistItemViewModel> MarkedItems => markedItemsModel.Items;

    protected Playlist Playlist
    {
        get
        {
            return playlist;
        }
        set
        {
            playlist = value;
        }
    }

    public IList<IUIMediaItem> SelectedItems => selectedItems;

    public bool IsInitialized { get; set; }

    public int ItemsCount { get; set; }

    /// <summary>
    /// The count query is scheduled 3 seconds out and folder changes are watched from construction,
    /// before Init has run.
    /// </summary>
    protected MarkedViewModelBase(params MediaKind[] mediaKinds)
    {
        markedItemsModel = new MarkedItemsModel(mediaKinds);
        StartTimerForQueryCount(3.0);
        LibraryAdapter.IndexedFoldersChanged += LibraryAdapter_IndexedFoldersChanged;
    }

    private void CoreSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Reloads only when the setting really differs from the cached copy, so a repeated
        // notification with the same value does nothing.
        if (e.PropertyName == "HideOfflineFiles" && HideOfflineFiles != coreSettings.HideOfflineFiles)
        {
            HideOfflineFiles = coreSettings.HideOfflineFiles;
            if (markedItemsModel != null && markedItemsModel.Items != null)
            {
                ((ICollection<PlaylistItemViewModel>)markedItemsModel.Items).Clear();
            }
            MediaLibraries.LocalLibrary.BeginInvoke(DispatcherPriority.Background, (Action<MediaLibrary>)InitializeItems);
        }
    }

    private void LibraryAdapter_IndexedFoldersChanged(object sender, IndexedFoldersChangedEventArgs e)
    {
        // Any changed folder triggers a reload, but added or removed folders do so only when they
        // scan the "video" kind.
        if (e.Result.ChangedFolders.Any() || e.Result.NewFolders.Any((IndexedFolder item) => item.ScannedMediaKindsStrings.Contains("video")) || e.Result.RemovedFolders.Any((IndexedFolder item) => item.ScannedMediaKindsStrings.Contains("video")))
        {
            App.Current.Dispatcher.BeginInvoke((Action)delegate
            {
                // Only VideoMarkedViewModel reloads here; the count query is rescheduled for 1
                // second later.
                if (this is VideoMarkedViewModel)
                {
                    if (markedItemsModel != null && markedItemsModel.Items != null)
                    {
                        ((ICollection<PlaylistItemViewModel>)markedItemsModel.Items).Clear();
                    }
                    MediaLibraries.LocalLibrary.BeginInvoke(DispatcherPriority.Background, (Action<MediaLibrary>)InitializeItems);
                    StartTimerForQueryCount(1.0);
                }
            });
        }
    }

    private void LibraryAdapter_DeviceChanged(object sender, MediaLibraryDeviceChangedEventArgs e)
    {
        // Device changes matter only while offline files are hidden, since the visible items then
        // depend on which devices are present.
        if (!HideOfflineFiles)
        {
            return;
        }
        // The clear is posted to this view model's dispatcher and the reload to the library, each
        // queued on its own.
        base.Dispatcher.BeginInvoke((Action)delegate
        {
            if (markedItemsModel != null && markedItemsModel.Items != null)
            {
                ((ICollection<PlaylistItemViewModel>)markedItemsModel.Items).Clear();
            }
        });
        MediaLibraries.LocalLibrary.BeginInvoke(DispatcherPriority.Background, (Action<MediaLibrary>)InitializeItems);
    }

    private void DeviceManager_DeviceChanged(object sender, Ellemex.DeviceMonitorLib.DeviceChangedEventArgs e)
    {
    }

    public event EventHandler SelectionChanged
    {
        add
        {
            selectionChanged += value;
        }
        remove
        {
            selectionChanged -= value;
        }
    }

    protected virtual void PostSorting()
    {
    }

    /// <summary>
    /// Rebuilds items for the current playlist field without calling InitPlaylist, then resets the
    /// view and lets the subclass re-sort through PostSorting.
    /// </summary>
    protected void HandleDeviceSelectionChanged()
    {
        LibraryAdapter.BeginInvoke(delegate(MediaLibrary mediaLibrary)
        {
            markedItemsModel.Initialize(mediaLibrary, playlist, HideOfflineFiles);
            base.Dispatcher.BeginInvoke((Action)delegate
            {
                markedItemsModel.Items.ReportReset();
                ReportPropertyChanged("MarkedCount");
                PostSorting();
            });
        });
    }

    protected override void OnActivated()
    {
        base.OnActivated();
        // The first activation does the full Init; later activations reload only when an external
        // library change was recorded.
        if (!IsInitialized)
        {
            Init();
        }
        else if (base.IsExternalMediaLibraryChanged)
        {
            // Cleared before the reload is queued, so one recorded change leads to one reload.
            base.IsExternalMediaLibraryChanged = false;
            LibraryAdapter.BeginInvoke(delegate(MediaLibrary mediaLibrary)
            {
                InitializeItems(mediaLibrary);
            });
        }
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
    }

    protected virtual void OnSelectionChanged()
    {
        selectionChanged(this, EventArgs.Empty);
        ReportPropertyChanged("SelectedItems");
    }

    protected override void OnExternalMediaLibraryChanged(object sender, EventArgs e)
    {
        base.OnExternalMediaLibraryChanged(sender, e);
        // When inactive nothing is queued here, and OnActivated checks
        // IsExternalMediaLibraryChanged later.
        if (base.IsActive)
        {
            base.IsExternalMediaLibraryChanged = false;
            LibraryAdapter.BeginInvoke(delegate(MediaLibrary mediaLibrary)
            {
                InitializeItems(mediaLibrary);
            });
        }
    }

    protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
    {
        if (e == null || sender == null)
        {
            return;
        }

        // Keeps a modified file only if IsHidden or IsFavorite changed, or StateInternal changed
        // together with IsRemovedChanged; null ChangedProperties drop it. For example {"Title"} is
        // dropped and {"IsFavorite","Title"} kept.
        List<File> modified = e.Modified.Where(delegate(File file)
        {
            string[] changedProperties = file.ChangedProperties;
            if (changedProperties == null)
            {
                return false;
            }

            var caredPropertyChanged = changedProperties.Intersect(this.careFileProperties).Any();
            return caredPropertyChanged || (changedProperties.Contains("StateInternal") && file.IsRemovedChanged);
        }).ToList();

        LibraryAdapter.BeginInvoke(modified, delegate(MediaLibrary mediaLibrary, List<File> modifiedFiles)
        {
            if (e.Added.Any() || modifiedFiles.Any() || e.Deleted.Any())
            {
                // Without a playlist, or before the first load has finished, a full reload runs
                // instead of an incremental update.
                if (playlist == null || !IsInitialized)
                {
                    InitializeItems(mediaLibrary);
                }
                else
                {
                    UpdatePlaylist(mediaLibrary, e.Added, modifiedFiles, e.Deleted);
                }
            }
        });
    }

    private void UpdatePlaylist(MediaLibrary mediaLibrary, IEnumerable<File> added, IEnumerable<File> modified, IEnumerable<File> deleted)
    {
        // Positions are renumbered and the view reset only when the model reports a change;
        // ItemsCount is then read from the item count.
        if (markedItemsModel.UpdatePlaylist(mediaLibrary, added, modified, deleted))
        {
            markedItemsModel.UpdatePositions(delegate
            {
                ItemsCount = ((ICollection<PlaylistItemViewModel>)markedItemsModel.Items).Count;
                markedItemsModel.Items.ReportReset();
                ReportPropertyChanged("MarkedCount");
            });
        }
    }

    /// <summary>
    /// Loads the given playlist rather than the playlist field, which stays unchanged, and
    /// refreshes the current view.
    /// </summary>
    public void UpdateAfterSyncing(Playlist marked)
    {
        MediaLibraries.LocalLibrary.BeginInvoke(delegate(MediaLibrary mediaLibrary)
        {
            markedItemsModel.Initialize(mediaLibrary, marked, HideOfflineFiles);
            base.Dispatcher.BeginInvoke((Action)delegate
            {
                markedItemsModel.Items.ReportReset();
                CurrentCollectionView.Refresh();
            });
        });
    }

    protected bool HideOfflineFiles { get; set; }

    public IEnumerable Items
    {
        get
        {
            // With a view, this returns a new list in the view's order; without one, it returns
            // the model's collection itself.
            if (CurrentCollectionView != null)
            {
                return GetSortedItems();
            }
            return markedItemsModel.Items;
        }
    }

    public virtual void SetSelectedItems(IList<IUIMediaItem> value)
    {
        // A null value becomes the empty list; here the property change is reported before the
        // event is raised, the reverse of OnSelectionChanged.
        selectedItems = value ?? MainViewModelBase.EmptyItemsList;
        ReportPropertyChanged("SelectedItems");
        selectionChanged(this, EventArgs.Empty);
    }

    protected void InitializeItems(MediaLibrary mediaLibrary)
    {
        InitPlaylist(mediaLibrary);
        markedItemsModel.Initialize(mediaLibrary, playlist, HideOfflineFiles);
        // Set on the library thread before the UI reset is posted, so later file changes can take
        // the incremental path in OnFilesChanged.
        IsInitialized = true;
        base.Dispatcher.BeginInvoke((Action)delegate
        {
            if (markedItemsModel.Items != null)
            {
                markedItemsModel.Items.ReportReset();
                ReportPropertyChanged(new string[2] { "MarkedCount", "IsInitialized" });
                PostSorting();
            }
        });
        // This handler is added only on the first call to InitializeItems, so reloads do not add
        // another subscription.
        if (externalUpdateSubscribed)
        {
            return;
        }
        externalUpdateSubscribed = true;
        SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate += delegate
        {
            MediaLibraries.LocalLibrary.BeginInvoke(delegate(MediaLibrary library)
            {
                markedItemsModel.UpdateFromExternal(library);
                base.Dispatcher.BeginInvoke((Action)delegate
                {
                    if (markedItemsModel.Items != null)
                    {
                        markedItemsModel.Items.ReportReset();
                        ReportPropertyChanged(new string[2] { "MarkedCount", "IsInitialized" });
                    }
                });
            });
        };
    }

    protected abstract void InitPlaylist(MediaLibrary mediaLibrary);

    /// <summary>
    /// Moves items to sit before the item that was at insertPosition. With view order [A,B,C,D,E],
    /// moving [B] to 4: B's index 1 is below 4, so the position becomes 3; after removal the order
    /// is [A,C,D,E], and inserting gives [A,C,D,B,E]. Moved items keep their enumeration order, and
    /// movedItems is enumerated twice.
    /// </summary>
    protected void BasicItemsRearrangement(IEnumerable<PlaylistItemViewModel> movedItems, int insertPosition)
    {
        if (movedItems == null)
        {
            throw new ArgumentNullException("movedItems");
        }

        // A copy of the view order, so edits do not reach the model until Replace.
        IList<PlaylistItemViewModel> sourceItems = GetSortedItems();
        foreach (PlaylistItemViewModel movedItem in movedItems)
        {
            if (sourceItems.IndexOf(movedItem) < insertPosition)
            {
                insertPosition--;
            }
            sourceItems.Remove(movedItem);
        }
        foreach (PlaylistItemViewModel movedItem2 in movedItems)
        {
            sourceItems.Insert(insertPosition++, movedItem2);
        }
        markedItemsModel.Items.Replace(sourceItems);
        // The positions are renumbered first, then the view is refreshed to match the new order.
        markedItemsModel.UpdatePositions(CurrentCollectionView.Refresh);
    }

    private IList<PlaylistItemViewModel> GetSortedItems()
    {
        return CurrentCollectionView.Cast<PlaylistItemViewModel>().ToList();
    }

    /// <summary>
    /// Each call adds the settings, device and library subscriptions, and then queues the first
    /// load at background priority.
    /// </summary>
    protected void Init()
    {
        selectedItems = MainViewModelBase.EmptyItemsList;
        ((INotifyPropertyChanged)coreSettings).PropertyChanged += CoreSettings_PropertyChanged;
        HideOfflineFiles = coreSettings.HideOfflineFiles;
        MediaLibraries.LocalLibrary.DeviceChanged += LibraryAdapter_DeviceChanged;
        MediaLibraries.LocalLibrary.BeginInvoke(DispatcherPriority.Background, (Action<MediaLibrary>)InitializeItems);
        DeviceManager.Instance.DeviceChanged += DeviceManager_DeviceChanged;
    }

    private void QueryItemCount(object sender, EventArgs e)
    {
        // Dropping the timer makes each start fire once, and lets StartTimerForQueryCount create a
        // fresh one.
        if (countTimer != null)
        {
            countTimer.Stop();
            countTimer = null;
        }

        // Hops to a pool thread and then to the library dispatcher, and skips the work entirely if
        // the application is closing.
        SimpleTaskThreadPool.QueueUserWorkItem(delegate
        {
            LibraryAdapter.BeginInvoke(delegate(MediaLibrary mediaLibrary)
            {
                if (!SimpleTaskThreadPool.IsApplicationClosing)
                {
                    InitPlaylist(mediaLibrary);
                    // InitPlaylist runs first so the count uses the current playlist; the result
                    // is applied on this view model's dispatcher.
                    var itemCount = markedItemsModel.CountQuery(mediaLibrary, playlist, HideOfflineFiles);
                    base.Dispatcher.BeginInvoke((Action)delegate
                    {
                        ItemsCount = itemCount;
                        ReportPropertyChanged(new string[2] { "MarkedCount", "ItemsCount" });
                    });
                }
            });
        });
    }

    protected void StartTimerForQueryCount(double tick)
    {
        // An existing, still-pending timer is reused with its original interval, so a later
        // 1-second request keeps the earlier 3 seconds. The timer is bound to the calling thread's
        // dispatcher, and tick is in seconds.
        if (countTimer == null)
        {
            countTimer = new DispatcherTimer(TimeSpan.FromSeconds(tick), DispatcherPriority.Background, QueryItemCount, Dispatcher.CurrentDispatcher);
        }
        countTimer.Restart();
    }
}
