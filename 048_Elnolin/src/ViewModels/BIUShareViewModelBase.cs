/*
 * Shows the local media library's shares of one kind for the signed-in account, and keeps that
 * list in step with the library and the online service; the subclass picks the kind through
 * GetShareKind. OnLoaded subscribes to library and account events, and once the user is
 * authenticated and a username is known, LoadShares queries the library and LoadItemsForShares
 * posts the resulting share view models to the dispatcher. On activation, SynchronizeShares pages
 * through the online share list and deletes local shares that the server no longer has; this is
 * put off until loading finishes. Selection state feeds the commands, the ISelectionProvider
 * members and drag support.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Entity;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.GroupingList;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Helper.BackItUp;
using Elnolin.Sdk.ViewModels;
using Application = System.Windows.Application;

#endregion

namespace Elnolin.ViewModels
{
    public abstract class BIUShareViewModelBase : MainViewModelBase, IBrowsingExtension, IBrowsingViewModel, ISelectionProvider, IItemInfoSupportingViewModel, IDragSource
    {
        #region Fields

        /// <summary>
        /// Backing list for CurrentCollectionView. In the code shown, it and the Items of its
        /// shares are changed only inside Dispatcher.BeginInvoke blocks.
        /// </summary>
        private ObservableCollection<ShareItemViewModel> biuShares = new ObservableCollection<ShareItemViewModel>();
        private ShareItemViewModel selectedShare;
        /// <summary>
        /// Starts true, so the share list shows first; false shows the items of SelectedShare.
        /// </summary>
        private bool overview = true;
        /// <summary>
        /// Never null: SetSelectedItems and SetSelectedGroups put EmptyItemsList in place of null.
        /// </summary>
        private IEnumerable selectedItems = EmptyItemsList;
        private IList<ShareItemViewModel> selectedGroups;
        /// <summary>
        /// Null means no online listing is under way. While a listing runs, this collects every
        /// page of online entries, and SynchronizeShares uses it as its busy flag.
        /// </summary>
        private List<Entry> onlineShares;
        private MainViewModel mainViewModel;
        /// <summary>
        /// Set when the account is authenticated but CallManager has no username yet;
        /// CallManager_PropertyChanged then starts loading when the username arrives.
        /// </summary>
        private bool pendingUsername;
        private BackItUpViewMode backItUpViewMode;
        /// <summary>
        /// Non-null only while the logon dialog is open, which disables LogonCommand.
        /// </summary>
        private BIUAccountDialog dialog;
        /// <summary>
        /// Both this flag and isZoomVisible are kept equal to "the share view is not empty" by
        /// CurrentCollectionView_PropertyChanged.
        /// </summary>
        private bool isItemInfoEnabled;
        private bool isItemInfoVisible;
        private bool isZoomVisible;
        private MediaItemDisplayMode mediaItemDisplayMode;

        /// <summary>
        ///     Occurs when [selection changed].
        /// </summary>
        private event EventHandler selectionChanged = delegate { };

        #endregion Fields

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="BIUShareViewModelBase" /> class.
        /// </summary>
        protected BIUShareViewModelBase()
        {
            // GetDefaultView hands back the same view for the same biuShares instance, so this one
            // subscription keeps tracking emptiness for the life of the object.
            var viewChangeListener = CurrentCollectionView as INotifyPropertyChanged;
            if (viewChangeListener != null)
            {
                viewChangeListener.PropertyChanged += CurrentCollectionView_PropertyChanged;
            }

            // The cast throws InvalidCastException if MainView is not a MainViewModel.
            mainViewModel = (MainViewModel)MainView;
        }

        #endregion Constructors and Destructors

        #region Event Handlers

        /// <summary>
        ///     Handles the PropertyChanged event of the CurrentCollectionView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void CurrentCollectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only emptiness matters here. For example, when the last share is removed IsEmpty
            // becomes true, and zoom and item info both turn off together.
            if (e.PropertyName.Equals("IsEmpty", StringComparison.OrdinalIgnoreCase))
            {
                isZoomVisible = !CurrentCollectionView.IsEmpty;
                isItemInfoEnabled = !CurrentCollectionView.IsEmpty;
                ReportPropertyChanged("IsZoomVisible", "IsItemInfoEnabled");
            }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            // Each handler is removed and then added again, so calling OnLoaded more than once
            // still leaves exactly one subscription per event.
            LibraryAdapter.ShareChanged -= LibraryAdapter_ShareChanged;
            LibraryAdapter.ShareFileChanged -= LibraryAdapter_ShareFileChanged;
            BIUAccountViewModel.Instance.PropertyChanged -= BIUAccountViewModel_PropertyChanged;
            CallManager.Instance.PropertyChanged -= CallManager_PropertyChanged;
            LibraryAdapter.ShareChanged += LibraryAdapter_ShareChanged;
            LibraryAdapter.ShareFileChanged += LibraryAdapter_ShareFileChanged;
            BIUAccountViewModel.Instance.PropertyChanged += BIUAccountViewModel_PropertyChanged;
            CallManager.Instance.PropertyChanged += CallManager_PropertyChanged;
            // Three cases: if authenticated, load at once or wait for the username; if a logon is
            // starting, show the empty mode as loading; otherwise leave the mode unchanged.
            if (BIUAccountViewModel.Instance.IsAuthenticated)
            {
                IsLoading = true;
                if (String.IsNullOrEmpty(CallManager.Instance.Username))
                {
                    pendingUsername = true;
                    BackItUpViewMode = BackItUpViewMode.Empty;
                }
                else
                {
                    pendingUsername = false;

                    BackItUpViewMode = BackItUpViewMode.Media;
                    // The adapter later calls LoadShares with its MediaLibrary, which then queries
                    // it.
                    LibraryAdapter.BeginInvoke(LoadShares);
                }
            }
            else if (BIUAccountViewModel.Instance.IsStartLogOn)
            {
                IsLoading = true;
                BackItUpViewMode = BackItUpViewMode.Empty;
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            // Each activation returns to the share list; if the view was in detail mode, the
            // Overview setter also clears the selection.
            Overview = true;
            if (CallManager.Instance.IsAuthorized)
            {
                // The flag is picked up at the end of LoadItemsForShares, which then runs
                // SynchronizeShares.
                if (IsLoading)
                {
                    // Synchronization (remove not actual shares from library)
                    // must not be started while main library model is still loading.
                    SynchronizingShares = true;
                }
                else
                {
                    SynchronizeShares();
                }
            }
        }

        protected void SynchronizeShares()
        {
            // A non-null onlineShares means a listing is already running, so a second call does
            // nothing until it ends or fails.
            if (onlineShares == null)
            {
                // The first page starts at offset 0; later pages are requested from OnListShares.
                var listCall = new ListSharesCall(0, -1);
                listCall.Callback = OnListShares;
                CallManager.Instance.RequestCall(listCall, true);
                // OnListShares appends each page to this list; if it finds the list null, it
                // stops.
                onlineShares = new List<Entry>();
            }
        }

        private void OnListShares(CloudCall call)
        {
            var sharesCall = call as ListSharesCall;
            // A wrong call type, a non-Ok result or a null list ends the listing. Resetting to
            // null lets a later SynchronizeShares start again from offset 0.
            if (sharesCall == null || sharesCall.Result != CallResult.Ok || onlineShares == null)
            {
                onlineShares = null;
                return;
            }
            // Collect the read shares. Online list is big and can grow between subsequent calls,
            // so just to be able to compare, better entire list is on hand first...
            if (sharesCall.Entries != null)
            {
                onlineShares.AddRange(sharesCall.Entries);
            }

            // Paging example: with Total 120 and 50 per page, the first page (offset 0) leads to a
            // request at offset 50 and then at 100. At offset 100 with count 20, 100+20 is not
            // below 120, so the comparison runs. The next offset is the number of entries
            // collected so far.
            if (sharesCall.Offset + sharesCall.Count < sharesCall.Total)
            {
                var nextCall = new ListSharesCall(onlineShares.Count, -1);
                nextCall.Callback = OnListShares;
                CallManager.Instance.RequestCall(nextCall, true);
            }
            else
            {
                // Attention: We assume now that there are no different shares with identical ids!
                LibraryAdapter.BeginInvoke(mediaLibrary =>
                {
                    // Share.ToList() loads every local share, so the filter below runs in memory.
                    // It keeps shares whose EMail is the current username and whose ShareId
                    // matches no online Id; shares from other accounts are left alone.
                    var deletedOnlineShares =
                        mediaLibrary.Entities.Share.ToList()
                            .Where(
                                local =>
                                    local.EMail == CallManager.Instance.Username &&
                                    !onlineShares.Any(online => online.Id == local.ShareId))
                            .ToList();
                    var shareIds = deletedOnlineShares.Select(share => share.PKShare).ToList();

                    // ShareFile rows that point at the doomed shares are deleted first, so no
                    // deleted share is left with file links.
                    foreach (var shareFile in
                        mediaLibrary.Entities.ShareFile.Where(shareFile => shareIds.Contains(shareFile.FKShare))
                            .ToList())
                    {
                        mediaLibrary.Entities.DeleteObject(shareFile);
                    }

                    foreach (var share in deletedOnlineShares)
                    {
                        mediaLibrary.Entities.DeleteObject(share);
                    }

                    // Nothing is deleted until Save. Clearing onlineShares afterwards lets the
                    // next activation sync again.
                    mediaLibrary.Save(true);
                    onlineShares = null;
                });
            }
        }

        /// <summary>
        /// Subclasses return the share kind this view shows; loading, event filtering, the resend
        /// message and zoom visibility all depend on it.
        /// </summary>
        protected abstract ShareKind GetShareKind();

        private void LibraryAdapter_ShareChanged(object sender, ShareChangedEventArgs e)
        {
            // Cast to int to match the ShareKind of the added and deleted share entries.
            var shareKind = (int)GetShareKind();

            if (!e.Added.IsNullOrEmpty())
            {
                // ignoreEmpty true appends without clearing and keeps new shares even when no
                // files are linked to them yet. The library comes from the first added entry, and
                // the kind filter is applied after that.
                LoadItemsForShares(e.Added.First().MediaLibrary, e.Added.Where(item => item.ShareKind == shareKind)
                    , true );
            }

            if (!e.Deleted.IsNullOrEmpty())
            {
                // Removal is posted to the dispatcher; displayed shares are matched by ShareKey
                // against the deleted PKShare values.
                App.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    var shareIds = e.Deleted.Where(item => item.ShareKind == shareKind).Select(share => share.PKShare)
                        .ToList();

                    foreach (var share in biuShares.Where(share => shareIds.Contains(share.ShareKey)).ToList())
                    {
                        biuShares.Remove(share);
                    }
                }));
            }
        }

        private void LibraryAdapter_ShareFileChanged(object sender, ShareFileChangedEventArgs e)
        {
            if (!e.Added.IsNullOrEmpty())
            {
                // Each group maps one share key to the FKFile values added for it; these groups
                // drive the dispatcher update below.
                var groups = e.Added.GroupBy(shareFile => shareFile.FKShare, shareFile => shareFile.FKFile).ToList();
                var mediaLibrary = e.Added.First().MediaLibrary;
                // FKFile means different things by share kind: for slideshow shares it holds a
                // PKSlideshow, for all others a PKFile. So the added links are split by which set
                // their FKShare falls in.
                var fileShareKeys =
                    new List<long>(
                        mediaLibrary.Entities.Share.Where(share => share.ShareKind != (long)ShareKind.Slideshows)
                            .Select(share => share.PKShare));
                var slideshowShareKeys =
                    new List<long>(
                        mediaLibrary.Entities.Share.Where(share => share.ShareKind == (long)ShareKind.Slideshows)
                            .Select(share => share.PKShare));
                var fileKeys =
                    e.Added.Where(shareFile => fileShareKeys.Contains(shareFile.FKShare)).Select(
                        shareFile => shareFile.FKFile).ToList();
                var slideshowKeys =
                    e.Added.Where(shareFile => slideshowShareKeys.Contains(shareFile.FKShare)).Select(
                        shareFile => shareFile.FKFile).ToList();
                // View models and slideshow item lists are built here, before the dispatcher call,
                // so the UI block only adds them to collections.
                var items = mediaLibrary.Entities.File.Where(file => fileKeys.Contains(file.PKFile)).ToList().Select(
                    file => new LibraryItemViewModel(file)).ToList();
                var slideshows =
                    mediaLibrary.Entities.Slideshow.Where(slideshow => slideshowKeys.Contains(slideshow.PKSlideshow)).
                        ToList();
                // Each slideshow's items are looked up once and keyed by PKSlideshow for the UI
                // block below.
                var slideshowItemsByKey = slideshows.ToDictionary(slideshow => slideshow.PKSlideshow,
                    slideshow => SlideshowViewModel.QueryItems(mediaLibrary, slideshow));

                App.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    foreach (var group in groups)
                    {
                        // Groups for shares not shown in this view, such as another kind or one
                        // filtered out as empty, find no match and are skipped.
                        var share = biuShares.FirstOrDefault(item => item.ShareKey == group.Key);
                        if (share != null)
                        {
                            // Add files
                            foreach (var file in items.Where(file => group.Contains(file.FileKey)).ToList())
                            {
                                share.Items.Add(file);
                            }

                            // Add slideshows
                            var shareAsSlideshow = share as ShareSlideshowItemViewModel;
                            if (shareAsSlideshow != null)
                            {
                                foreach (var slideshow in
                                    slideshows.Where(slideshow => group.Contains(slideshow.PKSlideshow)).ToList())
                                {
                                    // The key always exists, because the dictionary was built from
                                    // the same slideshows list filtered here.
                                    var slideshowItems = slideshowItemsByKey[slideshow.PKSlideshow];
                                    shareAsSlideshow.Slideshows.Add(new SlideshowViewModel(slideshowItems, slideshow));
                                }
                            }
                        }
                    }
                }));
            }

            if (!e.Deleted.IsNullOrEmpty())
            {
                // Deleted links are grouped by share in the same way as added ones.
                var groups = e.Deleted.GroupBy(shareFile => shareFile.FKShare, shareFile => shareFile.FKFile).ToList();

                App.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    foreach (var group in groups)
                    {
                        var share = biuShares.FirstOrDefault(item => item.ShareKey == group.Key);
                        if (share != null)
                        {
                            // Remove files
                            if (!share.Items.IsNullOrEmpty())
                            {
                                foreach (var file in share.Items.Where(item => group.Contains(item.FileKey)).ToList())
                                {
                                    share.Items.Remove(file);
                                }
                            }
                            else
                            {
                                // Remove slideshows
                                var shareAsSlideshow = share as ShareSlideshowItemViewModel;
                                if (shareAsSlideshow != null)
                                {
                                    foreach (var slideshowItems in
                                        shareAsSlideshow.Slideshows.Where(item => group.Contains(item.PKSlideshow))
                                            .ToList())
                                    {
                                        shareAsSlideshow.Slideshows.Remove(slideshowItems);
                                    }
                                }
                            }
                        }
                    }
                }));
            }
        }

        private void BIUAccountViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // On sign-in this follows OnLoaded but leaves IsLoading as it is; on sign-out it stops
            // loading and switches to the account mode.
            if (e.PropertyName.Equals("IsAuthenticated", StringComparison.OrdinalIgnoreCase))
            {
                if (BIUAccountViewModel.Instance.IsAuthenticated)
                {
                    if (String.IsNullOrEmpty(CallManager.Instance.Username))
                    {
                        pendingUsername = true;
                    }
                    else
                    {
                        pendingUsername = false;

                        BackItUpViewMode = BackItUpViewMode.Media;
                        LibraryAdapter.BeginInvoke(LoadShares);
                    }
                }
                else
                {
                    IsLoading = false;
                    BackItUpViewMode = BackItUpViewMode.Account;
                }
            }
        }

        private void CallManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Acts only while waiting. pendingUsername is cleared before the check, so this
            // handler starts loading at most once per wait.
            if (e.PropertyName.Equals("Username", StringComparison.OrdinalIgnoreCase) && pendingUsername)
            {
                pendingUsername = false;
                if (!String.IsNullOrEmpty(CallManager.Instance.Username))
                {
                    BackItUpViewMode = BackItUpViewMode.Media;
                    LibraryAdapter.BeginInvoke(LoadShares);
                }
            }
        }

        private void LoadShares(MediaLibrary mediaLibrary)
        {
            // Cast to long to compare with the entity's ShareKind column.
            var shareKind = (long)GetShareKind();
            // The username is read once, so the query uses one fixed value.
            string user = CallManager.Instance.Username;
            // The List materializes the query here; LoadItemsForShares enumerates the shares both
            // before and inside its dispatcher call.
            var shares =
                new List<Share>(mediaLibrary.Entities.Share.Where(share =>
                    share.ShareKind == shareKind &&
                    share.EMail == user));

            LoadItemsForShares(mediaLibrary, shares, false);
        }

        /// <summary>
        /// Joins File with ShareFile for the given shares and pairs a new LibraryItemViewModel with
        /// each share key. A file linked to two shares gets two view models. With ignoreEmpty false
        /// the list is rebuilt and shares with no files are dropped; with true shares are appended
        /// and kept even when empty.
        /// </summary>
        protected virtual void LoadItemsForShares(MediaLibrary mediaLibrary, IEnumerable<Share> shares, bool ignoreEmpty)
        {
            // A null library leaves the view unchanged, IsLoading included.
            if(mediaLibrary is null) return;

            // shares is enumerated here and again inside the dispatcher block.
            var shareIds = shares.Select(share => share.PKShare).ToList();
            var items =
                (from file in mediaLibrary.Entities.File
                 join shareFile in mediaLibrary.Entities.ShareFile on file.PKFile equals shareFile.FKFile
                 where shareIds.Contains(shareFile.FKShare)
                 select new FileToShare { File = file, ShareId = shareFile.FKShare }).ToList().Select(
                     @file => new KeyValuePair<LibraryItemViewModel, long>(new LibraryItemViewModel(@file.File), @file.ShareId))
                    .ToList();

            App.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                // A full load replaces the list; an incremental add from ShareChanged keeps the
                // shares already shown.
                if (!ignoreEmpty)
                {
                    biuShares.Clear();
                }

                foreach (var share in shares)
                {
                    ShareItemViewModel item = new ShareItemViewModel
                    {
                        ShareKey = share.PKShare,
                        ShareId = share.ShareId,
                        ShareLink = share.ShareLink,
                        ShareName = share.ShareDescription,
                        ShareFrom = share.EMail
                    };

                    // Example: with items paired to share keys 7, 7 and 9, the share with PKShare
                    // 7 gets two items.
                    foreach (var @file in items)
                    {
                        if (@file.Value == share.PKShare)
                        {
                            item.Items.Add(@file.Key);
                        }
                    }

                    if (item.Items.Count > 0 || ignoreEmpty)
                    {
                        biuShares.Add(item);
                    }
                }

                // Loading ends only after the list is filled; a sync deferred by OnActivated runs
                // now, so deletions never race the first load.
                ReportPropertyChanged("CurrentCollectionView");
                IsLoading = false;

                if (SynchronizingShares)
                {
                    SynchronizingShares = false;
                    SynchronizeShares();
                }
            }));
        }

        #endregion Event Handlers

        #region Properties

        /// <summary>Gets the current collection view.</summary>
        /// <value>The current collection view.</value>
        public ICollectionView CurrentCollectionView => CollectionViewSource.GetDefaultView(biuShares);

        /// <summary>
        ///     Gets the detail collection view.
        /// </summary>
        /// <value>
        ///     The detail collection view.
        /// </value>
        public virtual ICollectionView DetailCollectionView
        {
            // Null while no share is selected; otherwise the default view of that share's Items.
            get
            {
                return selectedShare == null
                    ? null
                    : CollectionViewSource.GetDefaultView(selectedShare.Items);
            }
        }
        /// <summary>
        /// </summary>
        public Size ThumbnailViewItemSize { get; protected set; }

        public ObservableCollection<ShareItemViewModel> BiuShares => biuShares;

        /// <summary>
        ///     Gets or sets the selected share.
        /// </summary>
        public ShareItemViewModel SelectedShare
        {
            get => selectedShare;
            set
            {
                // Compared by reference; assigning the same instance raises no notification.
                if (value != selectedShare)
                {
                    selectedShare = value;
                    ReportPropertyChanged("SelectedShare");
                }
            }
        }

        /// <summary>
        /// Set by OnActivated while loading, and cleared and acted on by LoadItemsForShares.
        /// </summary>
        public bool SynchronizingShares { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="OnlineShareViewModel" /> is overview.
        /// </summary>
        /// <value><c>true</c> if overview; otherwise, <c>false</c>.</value>
        public bool Overview
        {
            get => overview;
            set
            {
                // A real change clears the selection before Overview is reported, because the
                // selected items belong to the mode being left.
                if (overview != value)
                {
                    overview = value;
                    OnMediaItemViewModeChanged();
                    ReportPropertyChanged("Overview");
                }
            }
        }

        /// <summary>
        ///     Gets the go back button text.
        /// </summary>
        public string GoBackButtonText
        {
            get
            {
                // Joins the two resource strings with one space.
                return String.Format(CultureInfo.CurrentCulture, "{0} {1}",
                    Elnolin.Sdk.Resources.Strings.IDS_MEDIAITEM_FILTERBY_ALL,
                    Elnolin.Sdk.Resources.Strings.IDS_SEND_IT_SENT);
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is share visible.
        /// </summary>
        [PropertyDependency("Overview", "CurrentCollectionView")]
        public bool IsShareVisible
        {
            // True only in overview mode with at least one share shown.
            get { return Overview && !CurrentCollectionView.IsEmpty; }
        }

        public BackItUpViewMode BackItUpViewMode
        {
            get => backItUpViewMode;
            set
            {
                // Raises a notification only on a real change, so setting the same mode again from
                // several handlers costs nothing.
                if (backItUpViewMode != value)
                {
                    backItUpViewMode = value;
                    ReportPropertyChanged("BackItUpViewMode");
                }
            }
        }

        public string BIUShareEmptyMessage
        {
            get
            {
                string registerUrl = "https://accounts.example/register";
                // Puts a fixed text in place of the [WEBSITE_NAME] placeholder in the resource
                // message.
                return Strings.IDS_EMPTYSENTVIEW_MESSAGE21.Replace("[WEBSITE_NAME]", registerUrl);
            }
        }

        public override bool CanPlayTo => false;

        #endregion Properties

        #region Public Methods and Operators

        public void SwitchToDetailView()
        {
            Overview = false;
        }

        public void SwitchToOverview()
        {
            Overview = true;
        }

        protected virtual void CreateCollectionView(OrderedGroupDescription description, DateTime startDate)
        {
        }

        protected virtual void OnMediaItemViewModeChanged()
        {
            // The cast picks the IList<IUIMediaItem> overload; null becomes EmptyItemsList.
            SetSelectedItems((IList<IUIMediaItem>)null);
        }

        public virtual void DefaultAction()
        {
        }

        #endregion Public Methods and Operators

        #region ICommand

        /// <summary>
        ///     Gets the overview command.
        /// </summary>
        /// <value>The overview command.</value>
        public override ICommand OverviewCommand =>
            new GenericCommand
            {
                CanExecuteCallback = a => !Overview,
                ExecuteCallback = a => SwitchToOverview()
            };



        /// <summary>
        ///     Gets the overview command.
        /// </summary>
        /// <value>The overview command.</value>
        public ICommand SwitchToDetailViewCommand =>
            new GenericCommand
            {
                CanExecuteCallback = a => Overview,
                ExecuteCallback = a => SwitchToDetailView()
            };



        /// <summary>
        ///     Gets the default action command.
        /// </summary>
        public ICommand OpenCommand =>
            new GenericCommand
            {
                CanExecuteCallback = a => SelectedGroup != null,
                ExecuteCallback = a => DefaultAction()
            };

        /// <summary>
        ///     Gets the re send command.
        /// </summary>
        public ICommand ResendCommand =>
            new GenericCommand
            {
                CanExecuteCallback = a => BIUShareViewModel.ShareView == null && SelectedGroup != null,
                ExecuteCallback = a =>
                {
                    // The default text is used when no branch matches, such as for a media share
                    // mixing pictures and music. All() is true on an empty Items list, so an empty
                    // media share gives "Re-send photo files".
                    var shareMessage = "Send photo files";
                    if (GetShareKind() == ShareKind.Musics)
                    {
                        shareMessage = "Re-send music file";
                    }
                    else if (GetShareKind() == ShareKind.Slideshows)
                    {
                        shareMessage = "Re-send encoded slideshows";
                    }
                    else if (GetShareKind() == ShareKind.Medias && SelectedShare != null && SelectedShare.Items != null)
                    {
                        // Example: three pictures give "Re-send photo files"; two pictures and a
                        // movie fail the first two checks and give "Re-send photo&video files".
                        if (SelectedShare.Items.All(item => item.MediaKind == MediaKind.Picture))
                        {
                            shareMessage = "Re-send photo files";
                        }
                        else if (SelectedShare.Items.All(item => item.MediaKind == MediaKind.Movie))
                        {
                            shareMessage = "Re-send video files";
                        }
                        else if (SelectedShare.Items.All(item =>
                            item.MediaKind == MediaKind.Picture || item.MediaKind == MediaKind.Movie))
                        {
                            shareMessage = "Re-send photo&video files";
                        }
                    }

                    GAnalyticsHelper.TrackEvent("Happend Screen", "General", "Share via BIU&SendIt", shareMessage);

                    // The dialog gets the link and sender of SelectedGroup, while the message
                    // above looks at SelectedShare.
                    var dialog = new BIUShareMoreDialog(SelectedGroup.ShareLink, SelectedGroup.ShareFrom);
                    dialog.Owner = Application.Current.FindActiveWindow();
                    dialog.ShowDialog();
                }
            };

        /// <summary>
        ///     Gets the open online location command.
        /// </summary>
        public ICommand OpenOnlineLocationCommand =>
            new GenericCommand
            {
                CanExecuteCallback = a => SelectedGroup != null,
                ExecuteCallback = a =>
                {
                    // Process.Start hands the link to the shell, which opens it with the
                    // associated program.
                    if (SelectedShare != null && !SelectedShare.ShareLink.IsNullOrEmpty())
                    {
                        Process.Start(SelectedShare.ShareLink);
                    }
                }
            };

        /// <summary>
        ///     Gets the logon command.
        /// </summary>
        public ICommand LogonCommand =>
            new GenericCommand
            {
                CanExecuteCallback = a => dialog == null,
                ExecuteCallback = a =>
                {
                    // ShowDialog blocks until the dialog closes. The field stays set until then,
                    // so CanExecute is false for that time and becomes true again after the reset.
                    dialog = new BIUAccountDialog(null, true, null, true, null, 0)
                    {
                        Owner = Application.Current.FindActiveWindow()
                    };

                    dialog.ShowDialog();
                    dialog = null;
                }
            };

        /// <summary>
        ///     Gets the registry command.
        /// </summary>
        public ICommand RegistryCommand =>
            new GenericCommand
            {
                CanExecuteCallback = a => true,
                ExecuteCallback = a =>
                {
                    // The create-account window comes from the composition container by contract
                    // name and is cast to Window.
                    var registryDialog =
                        (Window)CompositionHelper.Default.Container.GetExportedValue<ToolWindow>(
                            "View.BackItUpCreateAccountDialog");
                    registryDialog.Owner = Application.Current.FindActiveWindow();
                    registryDialog.ShowDialog();
                }
            };

        #endregion ICommand

        /// <summary>
        /// Shares are always read from and watched on the local library.
        /// </summary>
        protected override LibraryAdapter LibraryAdapter => MediaLibraries.LocalLibrary;

        #region Overrides of MainViewModelBase

        public override bool IsBrowsingView => true;

        public override bool HasTaskbarCenterButtonCutout => false;

        public override string Title => Elnolin.Sdk.Resources.Strings.IDS_SEND_IT_TITLE;

        protected override string ContentType => "";

        /// <summary>
        ///     Gets a value indicating whether playlist pane is visible.
        /// </summary>
        public override bool IsSidebarVisible
        {
            get { return true; }
        }

        /// <summary>
        /// Only calls the base implementation.
        /// </summary>
        protected override void OnContentViewModeChanged()
        {
            base.OnContentViewModeChanged();
        }

        #endregion Overrides of MainViewModelBase

        /// <summary>
        ///     Gets a value indicating whether this instance is items sorting visible.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is items sorting visible; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsItemsSortingVisible => false;


        /// <summary>
        ///     Gets the items sorting modes.
        /// </summary>
        /// <value>The items sorting modes.</value>
        public virtual ICollectionView ItemsSortingModes => null;

        /// <summary>
        ///     Gets the grouping models.
        /// </summary>
        public virtual ICollectionView GroupingModels => null;

        /// <summary>
        /// Notifies SelectedItems and its dependents, raises SelectionChanged, then asks WPF to
        /// re-check command CanExecute states, since several commands depend on the selection.
        /// </summary>
        public void SetSelectedItems(IEnumerable value)
        {
            selectedItems = (value == null) ? EmptyItemsList : value;
            ReportPropertyChanged("SelectedItems");
            ReportSelectionChanged(this, EventArgs.Empty);

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Typed overload; it lets a null IList&lt;IUIMediaItem&gt; reach the IEnumerable version
        /// unambiguously.
        /// </summary>
        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            SetSelectedItems((IEnumerable)value);
        }

        private void ReportSelectionChanged(MainViewModelBase viewModel, EventArgs e)
        {
            // Never null, because the field starts with an empty delegate.
            selectionChanged(viewModel, e);
        }

        [PropertyDependency("SelectedItems")]
        public object SelectedItem => selectedItems.OfType<object>().FirstOrDefault();

        public IEnumerable SelectedItems => selectedItems;

        [PropertyDependency("SelectedItems")]
        public bool IsEmptySelection => SelectedItems.IsNullOrEmpty();

        public IList<ShareItemViewModel> SelectedGroups
        {
            get => selectedGroups;
            // Unlike SetSelectedGroups, this setter raises no notification.
            protected set
            {
                if (selectedGroups != value)
                {
                    selectedGroups = value;
                }
            }
        }

        [PropertyDependency("SelectedGroups")]
        public ShareItemViewModel SelectedGroup => selectedGroups == null ? null : selectedGroups.FirstOrDefault();

        /// <summary>
        /// value.ToList() throws on null. The selected items become every item of every selected
        /// group. For example, groups with 3 and 2 items give 5 items, and groups with no items add
        /// none.
        /// </summary>
        public void SetSelectedGroups(IEnumerable<ShareItemViewModel> value)
        {
            selectedGroups = value.ToList();
            selectedItems = (GetItems(SelectedGroups) != null) ? GetItems(SelectedGroups) : EmptyItemsList;
            ReportPropertyChanged("SelectedItems");
            ReportSelectionChanged(this, EventArgs.Empty);

            CommandManager.InvalidateRequerySuggested();
            ReportPropertyChanged("SelectedGroups");
        }

        protected virtual IEnumerable GetItems(IEnumerable groups)
        {
            // Null groups return null, which SetSelectedGroups turns into EmptyItemsList.
            if (groups == null)
            {
                return null;
            }

            IList items = new List<IUIMediaItem>();
            // The typed foreach casts each element and throws InvalidCastException on anything
            // that is not a ShareItemViewModel.
            foreach (ShareItemViewModel group in groups)
            {
                IList<LibraryItemViewModel> selectedItems = group.Items;
                if (!selectedItems.IsNullOrEmpty())
                {
                    foreach (LibraryItemViewModel item in selectedItems)
                    {
                        items.Add(item);
                    }
                }
            }

            return items;
        }

        #region IItemInfoSupportingViewModel

        /// <summary>
        ///     Gets a value indicating whether item info is enabled.
        /// </summary>
        public bool IsItemInfoEnabled => isItemInfoEnabled;

        /// <summary>
        ///     Gets or sets a value indicating whether item info is visible.
        /// </summary>
        public bool IsItemInfoVisible
        {
            get { return isItemInfoVisible; }
            set
            {
                if (isItemInfoVisible != value)
                {
                    isItemInfoVisible = value;
                    ReportPropertyChanged("IsItemInfoVisible");
                }
            }
        }

        /// <summary>
        ///     Gets the selected items.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        IEnumerable ISelectionProvider.SelectedItems => SelectedItems;

        /// <summary>
        ///     Gets a value indicating whether this instance is single selection.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        bool ISelectionProvider.IsSingleSelection => SelectedItems.OfType<object>().Count() == 1;

        /// <summary>
        ///     Gets a value indicating whether this instance has no selected items.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        bool ISelectionProvider.IsEmptySelection => IsEmptySelection;

        SelectionSource ISelectionProvider.SelectionSource => SelectionSource.FreeForm;

        /// <summary>
        ///     Gets the selected media items.
        /// </summary>
        IEnumerable ISelectionProvider.Items => SelectedItems;
        GroupDescription ISelectionProvider.Description => null;
        SortDescription? ISelectionProvider.SortDescription => null;


        /// <summary>
        ///     Occurs when selection has changed.
        /// </summary>
        event EventHandler ISelectionProvider.SelectionChanged
        {
            // Maps the interface event onto the private selectionChanged field raised by
            // ReportSelectionChanged.
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }

        #endregion

        /// <summary>
        ///     Gets a value indicating whether zoom is possible.
        /// </summary>
        public virtual bool CanZoom => true;

        /// <summary>
        ///     Gets a value indicating whether zoom is visible.
        /// </summary>
        [PropertyDependency("Overview")]
        public virtual bool IsZoomVisible
        {
            // Needs a non-empty view. For music shares it also needs overview mode, so zoom hides
            // in a music share's detail list but shows in detail mode for other kinds.
            get { return isZoomVisible && (GetShareKind() != ShareKind.Musics || overview); }
        }

        /// <summary>
        ///     Gets a value indicating whether zoom is possible.
        /// </summary>
        public virtual bool CanChangeMediaItemDisplayMode => true;

        /// <summary>
        ///     Gets a value indicating whether media item display modes selector is visible.
        /// </summary>
        public virtual bool IsMediaItemDisplayModesSelectorVisible => false;

        /// <summary>
        ///     Gets or sets the current media item display mode.
        /// </summary>
        public virtual MediaItemDisplayMode MediaItemDisplayMode
        {
            get { return mediaItemDisplayMode; }
            set
            {
                // A real change is stored and reported; setting the same mode again does nothing.
                if (value != mediaItemDisplayMode)
                {
                    mediaItemDisplayMode = value;
                    ReportPropertyChanged("MediaItemDisplayMode");
                }
            }
        }

        /// <summary>
        /// The cast relies on the current selection being an IList; the List built by GetItems is
        /// one.
        /// </summary>
        IList IDragSource.Items => (IList)SelectedItems;

    }
}
