/*
 * Drives the first step of a file backup job: choosing what to back up, either by ticking media
 * category tiles that configure a native folder scanner, or by picking paths in a file explorer
 * tree. Changing a category calls AutoScanAsync, which configures the scanner under
 * lockCategoriesObj and runs AutoScan on a pool thread. AutoScan holds lockObj, fills CheckedList
 * with the found paths and hands them to the file statistic, whose progress events update the
 * summary text through the dispatcher. Loaded, the commands and the view-info properties read the
 * navigation parameters that OnNavigatedTo stores in ComplexParamObject. OnGoForward turns the
 * chosen paths into the temporary job's source list before routing onward, and Cleanup detaches
 * the handlers and disposes the explorer and statistic.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.Modules.Backup.Model;
using BackItUp.NLogger;
using BackItUp.Theme;
using BIUCore;
using BIUCore.Models;
using FileExplorer;
using FileExplorer.Model;
using FileExplorer.FileStatistic;
using FileExplorer.ViewModel;
using FolderScannerEngineLib;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using OnlineService.Common;
using Utilities.Common;
using Utilities.Extensions;
#endregion

namespace BackItUp.Modules.Backup
{
    /// <summary>
    ///     BackupSourcesViewModel
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackupSourcesViewModel : BackItUp.Infrastructure.ViewModelBase, IViewInfo,IEllemexGuideTracking, INavigationAware, ICleanup
    {
        #region Field

        private const string categoryContentStringFormat = "{0} {1} | {2}";
        /// <summary>
        /// Set in OnNavigatedTo; OnGoForward refuses to move on while it is still null.
        /// </summary>
        private IRegionNavigationJournal navigationJournal;
        private ObservableCollection<CategoryInfo> categoryInfos;
        /// <summary>
        /// True while the explorer tree is shown instead of the category tiles; it switches
        /// GoForwardCommand between the tree's state and CheckedList, and decides whether summary
        /// updates notify NavigationBarMainContent.
        /// </summary>
        private bool isFileExplorer;
        /// <summary>
        /// Summary text built by GetCheckedItemSummary; it is reset to zero counts before each scan
        /// and replaced from statistic progress events.
        /// </summary>
        private string scaningInfo;
        /// <summary>
        /// Can be written through the field without a change notification while the tiles are
        /// shown; the IsFileExplorer setter announces it when the tree appears.
        /// </summary>
        private string navigationBarMainContent;
        private bool isLoadingStatusBarData;
        private bool isScanning;
        /// <summary>
        /// Paths selected by the last auto scan or taken from the job being edited; the list is
        /// mutated in place and read by GoForwardCommand when the tree is hidden.
        /// </summary>
        private IList<string> checkedList;
        private double progressPercentage;
        /// <summary>
        /// COM scanner created in Loaded; if creation fails it stays null, so
        /// InitFolderScannerEngine reports failure and no auto scan runs.
        /// </summary>
        private IPathScanner iPathScanner;
        /// <summary>
        /// Last total size reported by the statistic; OnGoForward copies it into TotalSizeToBackup.
        /// </summary>
        private long lastCalculatedSizeToBackup;
        /// <summary>
        /// Taken from BackupNaviInfo.IsCreateNew on first load; ViewDescripton uses it to pick
        /// new-job or edit-job text.
        /// </summary>
        private bool isNewJob;
        /// <summary>
        /// Held by AutoScan for the whole scan and by AutoScanAsync when it clears the selection,
        /// so that clearing waits for a running scan to finish.
        /// </summary>
        private object lockObj;
        /// <summary>
        /// Guards the reads and writes of category check states in OnSelectBatch,
        /// CheckSelectionState and InitFolderScannerEngine.
        /// </summary>
        private object lockCategoriesObj;
        private FileExplorerViewModel fileExplorerViewModel;
        /// <summary>
        /// Tri-state for the select-all control: true when every category is checked, false when
        /// none is, null when mixed; computed by CheckSelectionState.
        /// </summary>
        private bool? batchSelectionState;
        /// <summary>
        /// Set at the end of the first Loaded; later Loaded calls stop right after republishing the
        /// current-view event.
        /// </summary>
        private bool isLoaded;
        private ICommand goBackCommand;
        private ICommand manualSelectCommand;
        /// <summary>
        /// Created lazily by FileStat; it receives the checked paths and reports counts and size
        /// through ScanProgressChanged.
        /// </summary>
        private IFileStatistic fileStat;
        /// <summary>
        /// Makes the body of Cleanup run at most once, whether it is reached from Cleanup() or from
        /// the finalizer.
        /// </summary>
        private bool _alreadyDisposed;

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the region manager.
        /// </summary>
        /// <value>
        ///     The region manager.
        /// </value>
        [Import]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Required by the constructor, which throws when it is null; used to publish
        /// CurrentViewUpdatedEvent on every load.
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        ///     Gets or sets the category infos.
        /// </summary>
        /// <value>
        ///     The category infos.
        /// </value>
        public ObservableCollection<CategoryInfo> CategoryInfos
        {
            get => categoryInfos;
            // Replacing the collection raises no change notification, so a bound view keeps
            // showing the old one.
            set => categoryInfos = value;
        }

        public bool IsFileExplorer
        {
            get => isFileExplorer;
            set
            {
                SetProperty(ref isFileExplorer, value, "IsFileExplorer");
                // When the tree is switched on, the summary that may have been written silently to
                // navigationBarMainContent is announced, and the guide helper receives the new
                // context, whose level three and screen values depend on IsFileExplorer.
                if (value)
                {
                    RaisePropertyChanged("NavigationBarMainContent");
                    //Ellemex guide
                    EllemexGuideHelper.Instance.Select(ContextOperationLevelOne,
                        ContextOperationLevelTwo,
                        ContextOperationLevelThree,
                        ContextOperationLevelFour,
                        ContextScreen, ContextError);
                }
            }
        }

        public string ScaningInfo
        {
            get => scaningInfo;
            set => SetProperty(ref scaningInfo, value, "ScaningInfo");
        }

        public string NavigationBarMainContent
        {
            get => navigationBarMainContent;
            set => SetProperty(ref navigationBarMainContent, value, "NavigationBarMainContent");
        }

        public bool IsLoadingStatusBarData
        {
            get => isLoadingStatusBarData;
            set
            {
                SetProperty(ref isLoadingStatusBarData, value, "IsLoadingStatusBarData");
                // GoForwardCommand returns a fresh command on every get; raising its name makes
                // the binding fetch a new instance and so re-run its CanExecute.
                RaisePropertyChanged("GoForwardCommand");
            }
        }

        public bool IsScanning
        {
            get => isScanning;
            set
            {
                SetProperty(ref isScanning, value, "IsScanning");
                // The same refresh disables Next while a scan runs and re-evaluates it once the
                // scan ends.
                RaisePropertyChanged("GoForwardCommand");
            }
        }

        public IList<string> CheckedList
        {
            // No setter: the single list created in the constructor is cleared and refilled in
            // place.
            get => checkedList;
        }

        public double ProgressPercentage
        {
            get => progressPercentage;
            set => SetProperty(ref progressPercentage, value, "ProgressPercentage");
        }


        private ILog Logger
        {
            // Resolved from LogHelper on each access.
            get => LogHelper.UILogger;
        }


        public FileExplorerViewModel FileExplorerViewModel
        {
            get
            {
                // Created and loaded on first access, so any read of this property, including the
                // GoForward check and Cleanup, can construct the local explorer.
                if (fileExplorerViewModel is null)
                {
                    fileExplorerViewModel = new FileExplorerViewModel();
                    fileExplorerViewModel.LoadLocalExplorer();
                }

                return fileExplorerViewModel;
            }
        }

        public bool? BatchSelectionState
        {
            get => batchSelectionState;
            set
            {
                // Assigned without an equality check, so every CheckSelectionState call raises the
                // change.
                batchSelectionState = value;
                RaisePropertyChanged("BatchSelectionState");
            }
        }

        public bool IsLoaded
        {
            get => isLoaded;
            set
            {
                isLoaded = value;
                RaisePropertyChanged("IsLoaded");
            }
        }

        #endregion

        #region Command

        public ICommand GoBackCommand
        {
            get
            {
                if (goBackCommand is null)
                {
                    // Built once and cached; it can always execute.
                    goBackCommand = new GenericCommand
                    {
                        CanExecuteCallback = obj =>
                        {
                            return true;
                        },
                        ExecuteCallback = OnGoBack
                    };
                }

                return goBackCommand;
            }
        }

        public ICommand GoForwardCommand
        {
            get
            {
                // Not cached: each get returns a new command, which is how the property-changed
                // raises for GoForwardCommand force the view to re-query CanExecute.
                return new GenericCommand
                {
                    CanExecuteCallback = obj =>
                    {
                        if (IsScanning)
                        {
                            return false;
                        }

                        // Blocked while scanning; in tree mode it waits until the explorer has
                        // finished checking, otherwise at least one scanned or loaded path is
                        // needed.
                        return IsFileExplorer
                            ? FileExplorerViewModel != null && !FileExplorerViewModel.IsChecking
                            : CheckedList.Count > 0;
                    },
                    ExecuteCallback = OnGoForward
                };
            }
        }

        public ICommand ManualSelectCommand
        {
            get
            {
                if (manualSelectCommand is null)
                {
                    manualSelectCommand = new GenericCommand
                    {
                        CanExecuteCallback = obj =>
                        {
                            return true;
                        },
                        ExecuteCallback = obj =>
                        {
                            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.FileBackupSourceCustomizeSelection);

                            IsFileExplorer = true;

                            // Only a fully unchecked root gets the saved paths pushed into the
                            // tree; a root that is checked or partially checked (null) keeps the
                            // user's marks. Example: after an auto scan found 12 paths, AutoScan
                            // has left the root unchecked, so opening the tree marks those 12
                            // paths.
                            if (!FileExplorerViewModel.RootFolder.IsNull() && FileExplorerViewModel.RootFolder.IsChecked == false)
                            {
                                FileExplorerViewModel.SetCheckedPaths(CheckedList);
                            }
                        }
                    };
                }

                return manualSelectCommand;
            }
        }

        public ICommand CheckCategoryCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = obj =>
                    {
                        return true;
                    },
                    ExecuteCallback = obj =>
                    {
                        // Invoked with the clicked tile; any other parameter is ignored.
                        var categoryFileInfo = obj as CategoryInfo;
                        if (categoryFileInfo is null)
                        {
                            return;
                        }

                        // Toggling a tile recomputes the select-all state and then starts a new
                        // scan with the changed category set.
                        categoryFileInfo.IsChecked = !categoryFileInfo.IsChecked;
                        CheckSelectionState();

                        AutoScanAsync();
                    }
                };
            }
        }

        public ICommand BatchSelectionCommand
        {
            get;
            private set;
        }

        #endregion

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="BackupSourcesViewModel" /> class.
        /// </summary>
        [ImportingConstructor]
        public BackupSourcesViewModel(IEventAggregator eventAggregator)
        {
            // Four categories, all checked and with zero capacity; InitFolderScannerEngine derives
            // the scanner flags from these check states.
            categoryInfos = new ObservableCollection<CategoryInfo>
            {
                new CategoryInfo
                {
                    IsChecked = true,
                    Category = CategoryInfo.CategoryType.Photo,
                    Name = ResourceProvider.LoadString("IDS_PHOTOS"),
                    CheckedImage = ResourceProvider.LoadImageSource("IMG_BACKUP_PHOTOSSELECTEDL"),
                    NormalImage = ResourceProvider.LoadImageSource("IMG_BACKUP_PHOTOSNORMAL"), 
                    HoverImage = ResourceProvider.LoadImageSource("IMG_BACKUP_PHOTOSSELECTEDL"),
                    Capacity = 0
                },
                new CategoryInfo
                {
                    IsChecked = true,
                    Category = CategoryInfo.CategoryType.Video,
                    Name = ResourceProvider.LoadString("IDS_VIDEOS"),
                    CheckedImage =ResourceProvider.LoadImageSource("IMG_BACKUP_VIDEOSSELECTED"),
                    NormalImage = ResourceProvider.LoadImageSource("IMG_BACKUP_VIDEOSNORMAL"), 
                    HoverImage = ResourceProvider.LoadImageSource("IMG_BACKUP_VIDEOSSELECTED"),
                    Capacity = 0
                },
                new CategoryInfo
                {
                    IsChecked = true,
                    Category = CategoryInfo.CategoryType.Music,
                    Name = ResourceProvider.LoadString("IDS_MUSICS"),
                    CheckedImage = ResourceProvider.LoadImageSource("IMG_BACKUP_MUSICSELECTED"),
                    NormalImage = ResourceProvider.LoadImageSource("IMG_BACKUP_MUSICNORMAL"), 
                    HoverImage = ResourceProvider.LoadImageSource("IMG_BACKUP_MUSICSELECTED"),
                    Capacity =0
                },
                new CategoryInfo
                {
                    IsChecked = true,
                    Category = CategoryInfo.CategoryType.Document,
                    Name = ResourceProvider.LoadString("IDS_DOCUMENTS"),
                    CheckedImage = ResourceProvider.LoadImageSource("IMG_BACKUP_DOCSELECTED"),
                    NormalImage = ResourceProvider.LoadImageSource("IMG_BACKUP_DOCNORMAL"), 
                    HoverImage = ResourceProvider.LoadImageSource("IMG_BACKUP_DOCSELECTED"),
                    Capacity = 0
                }
            };
            // Shows zero files, zero folders and zero size until a statistic event arrives.
            scaningInfo = GetCheckedItemSummary(0, 0, 0);
            navigationBarMainContent = string.Empty;
            checkedList = new List<string>();
            lockObj = new object();
            lockCategoriesObj = new object();
            // Starts false even though all categories begin checked; Loaded corrects it through
            // CheckSelectionState.
            batchSelectionState = false;
            if (eventAggregator is null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            EventAggregator = eventAggregator;

            BatchSelectionCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnSelectBatch, CanExcute);
            // Both subscriptions are removed only in Cleanup(true); until then the event sources
            // hold a reference to this view model through its handlers.
            FileBase.ItemCheckedChanged += FileBase_ItemCheckedChanged;

            // Reading FileStat here creates the statistic, so this handler is attached to the same
            // instance that every later scan feeds.
            FileStat.ScanProgressChanged += FileStat_ScanProgressChanged;
        }



        /// <summary>
        /// The state is recomputed first so the click acts on the real check states: all checked
        /// (true) unchecks every tile, none checked (false) checks every tile, and a mix (null)
        /// also checks every tile. Example: two of four checked gives null, so all four become
        /// checked. A rescan then runs and the state is recomputed to match.
        /// </summary>
        private void OnSelectBatch()
        {
            CheckSelectionState();

            if (BatchSelectionState == true)
            {
                lock (lockCategoriesObj)
                {
                    CategoryInfos.ToList().ForEach(i =>
                    {
                        i.IsChecked = false;
                    });
                }
            }
            else if (BatchSelectionState == false)
            {
                lock (lockCategoriesObj)
                {
                    CategoryInfos.ToList().ForEach(i =>
                    {
                        (i).IsChecked = true;
                    });
                }
            }
            else
            {
                lock (lockCategoriesObj)
                {
                    CategoryInfos.ForEach(i =>
                    {
                        (i).IsChecked = true;
                    });
                }
            }

            AutoScanAsync();
            CheckSelectionState();
        }

        /// <summary>
        /// Reduces the category check states to one tri-state value under lockCategoriesObj.
        /// Example: Photo and Music checked with Video and Document unchecked gives null. An empty
        /// collection would count as all checked, because All returns true for no items and that
        /// test comes first.
        /// </summary>
        private void CheckSelectionState()
        {
            lock (lockCategoriesObj)
            {
                bool? _newState = null;
                bool allChecked = CategoryInfos.All(i => i.IsChecked);
                bool allUnchecked = CategoryInfos.All(i => !i.IsChecked);
                if (allChecked)
                {
                    _newState = true;
                }
                else if (allUnchecked)
                {
                    _newState = false;
                }

                BatchSelectionState = _newState;
            }
        }

        /// <summary>
        /// The finalizer passes false, so only the disposed flag is set; handlers and disposable
        /// members are left alone.
        /// </summary>
        ~BackupSourcesViewModel()
        {
            Cleanup(false);
        }


        #endregion

        #region Method

        /// <summary>
        /// Clears the scanning flag, which also refreshes GoForwardCommand.
        /// </summary>
        private void Reset()
        {
            IsScanning = false;
        }


        /// <summary>
        /// Runs on a pool thread before the view is set up; when the navigation data carries an
        /// original job but no working copy, a deep copy becomes TempJob so that later steps change
        /// the copy rather than OriginalJob.
        /// </summary>
        private async Task PrepareAsyn()
        {
            //load source data part ASAP
            await Task.Run(() =>
            {
                var naviInfo = ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;

                if (naviInfo.IsNull())
                {
                    return;
                }

                if (naviInfo.TempJob.IsNull() && !naviInfo.OriginalJob.IsNull())
                {
                    naviInfo.TempJob = naviInfo.OriginalJob.DeepCopy();
                }
            });
        }

        /// <summary>
        /// Called from Loaded while IsLoaded is still false; requires BackupNaviInfo with a TempJob
        /// in the navigation parameters, and empties CheckedList before refilling it.
        /// </summary>
        private void LoadJobData()
        {
            var naviInfo = ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
            CheckedList.Clear();
            // A new job either reopens the tree with its current source list when the view was
            // shown before, or starts an auto scan over the checked categories; an edited job
            // always opens the tree with its saved source paths.
            if (naviInfo.IsCreateNew)
            {
                //First step of creating backup job, select files & folders
                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.FileBackupSourceSelection);

                //if already displayed, show source list
                if (IsLoaded)
                {
                    naviInfo.TempJob.SourceList.ForEach(item => CheckedList.Add(item.SourcePath));
                    ManualSelectCommand.Execute(null);
                }
                else
                {
                    //else do auto scan
                    AutoScanAsync();
                }
            }
            else
            {
                //edit, select files & folders
                naviInfo.TempJob.SourceList?.ForEach(item => CheckedList.Add(item.SourcePath));
                ManualSelectCommand.Execute(null);
            }

        }

        /// <summary>
        /// Creates the statistic on first use; the same instance keeps being returned after it has
        /// been disposed.
        /// </summary>
        private IFileStatistic FileStat => fileStat ?? (fileStat = new FileStatistic());

        /// <summary>
        /// async void handler: PrepareAsyn completes first, the current-view event is published on
        /// every load, and everything after the IsLoaded guard runs only on the first load.
        /// </summary>
        public override async void Loaded(object sender, RoutedEventArgs e)
        {
            await PrepareAsyn();

            EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(this);

            if (IsLoaded)
            {
                return;
            }

            if (Application.Current != null)
            {
                // Paired with the removal in Unloaded, so the exit handler can stop a running scan
                // while this view is live.
                Application.Current.Exit += OnAppExit;
            }


            // isNewJob feeds ViewDescripton, so the description is re-raised once the value is
            // known.
            if (ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] is BackupNaviInfo naviInfo)
            {
                isNewJob = naviInfo.IsCreateNew;
                RaisePropertyChanged("ViewDescripton");
            }



            base.Loaded(sender, e);

            try
            {
                // Creates the native scanner from its COM class id; a failed creation or a failed
                // cast to PathScanner is logged and leaves iPathScanner null.
                iPathScanner = (PathScanner)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid("4D0BDEF2-D095-4AFB-ABED-DAC9238A33AD")));
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("FolderScannerEngineLib.PathScanner", ex);
            }

            // Order matters: the select-all state is derived from the checked defaults, Reset
            // clears scanning, and LoadJobData runs while IsLoaded is still false, so a new job
            // starts an auto scan instead of opening the tree.
            CheckSelectionState();
            Reset();
            LoadJobData();

            IsLoaded = true;
        }

        /// <summary>
        /// The update is posted to the application dispatcher so that bound properties change on
        /// the UI thread; a null argument is ignored.
        /// </summary>
        private void FileStat_ScanProgressChanged(object sender, FileStatisticEventArgs e)
        {
            if (e.IsNull())
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
             {
                 var newSummary = GetCheckedItemSummary(e.FileCount, e.FolderCount, e.Size);
                 // An unchanged summary only matters for completion: a completed event clears the
                 // loading flag and any other repeat is dropped. Example: a final event with the
                 // same counts as the previous one just hides the loading indicator.
                 if (newSummary == ScaningInfo)
                 {
                     if(e.IsCompleted)
                         IsLoadingStatusBarData =! e.IsCompleted;
                     return;
                 }

                 IsLoadingStatusBarData = !e.IsCompleted;
                 ScaningInfo = newSummary;
                 // While the tiles are shown the field is written silently; IsFileExplorer raises
                 // the change when the tree is opened.
                 if (isFileExplorer)
                 {
                     NavigationBarMainContent = ScaningInfo;
                 }
                 else
                 {
                     navigationBarMainContent = ScaningInfo;
                 }

                 // Kept for OnGoForward, which hands it to the job as the total size to back up.
                 lastCalculatedSizeToBackup = e.Size;
             }));
        }

        /// <summary>
        /// Asks the scanner to stop and then blocks the exit handler for one second before the exit
        /// continues.
        /// </summary>
        private void OnAppExit(object sender, EventArgs e)
        {
            if (iPathScanner != null)
            {
                iPathScanner.StopScanning();
            }

            Thread.Sleep(1000);
        }


        /// <summary>
        /// Detaches the exit handler and asks the scanner to stop when the view leaves.
        /// </summary>
        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            if (Application.Current != null)
            {
                Application.Current.Exit -= OnAppExit;
            }
            base.Unloaded(sender, e);
            if (iPathScanner != null)
            {
                iPathScanner.StopScanning();
            }
        }

        /// <summary>
        /// Reacts only to property-driven check changes on tree items: a checked item goes to
        /// UpdateFileStatisticPaths with true, an unchecked one with false, and an indeterminate
        /// (null) state changes nothing.
        /// </summary>
        private void FileBase_ItemCheckedChanged(object sender, ContentEventArgs<IFile> e)
        {
            if (e is null || e.Content is null)
            {
                return;
            }

            if (!e.IsProperty)
            {
                return;
            }

            var content = e.Content;

            if (content.IsChecked == true)
            {
                UpdateFileStatisticPaths(content, true);
            }
            else if (content.IsChecked == false)
            {
                UpdateFileStatisticPaths(content, false);
            }
        }

        /// <summary>
        /// Stops any running scan and rebuilds the scanner settings from the category tiles under
        /// lockCategoriesObj: removable, removable hard disc and network scanning are off, Windows
        /// libraries are added and small files are ignored. Returns false when there is no scanner
        /// or no category is checked; in the second case the category capacities and the statistic
        /// are reset, yet the scanner is still initialised.
        /// </summary>
        private bool InitFolderScannerEngine()
        {
            bool result = false;
            if (iPathScanner is null)
            {
                return result;
            }

            lock (lockCategoriesObj)
            {
                result = true;

                iPathScanner.StopScanning();
                
                _tagScanSetting tagScanSetting = new _tagScanSetting();
                tagScanSetting.bScanRemovableHardDisc = 0;
                tagScanSetting.bScanRemovable = 0;
                tagScanSetting.bScanNetwork = 0;
                tagScanSetting.bAddWindowsLibrary = 1;

                tagScanSetting.bIgnoreSmallFiles = 1;

                var docCategoryInfo = CategoryInfos.FirstOrDefault(item => item.Category == CategoryInfo.CategoryType.Document);
                var photoCategoryInfo = CategoryInfos.FirstOrDefault(item => item.Category == CategoryInfo.CategoryType.Photo);
                var musicCategoryInfo = CategoryInfos.FirstOrDefault(item => item.Category == CategoryInfo.CategoryType.Music);
                var videoCategoryInfo = CategoryInfos.FirstOrDefault(item => item.Category == CategoryInfo.CategoryType.Video);

                // Each flag is 1 only when its category exists and is checked. Example: only Photo
                // checked gives an image flag of 1 and the other three 0.
                tagScanSetting.bNeedScanDocument = docCategoryInfo != null && docCategoryInfo.IsChecked ? 1 : 0;
                tagScanSetting.bNeedScanImage = photoCategoryInfo != null && photoCategoryInfo.IsChecked ? 1 : 0;
                tagScanSetting.bNeedScanMusic = musicCategoryInfo != null && musicCategoryInfo.IsChecked ? 1 : 0;
                tagScanSetting.bNeedScanVideo = videoCategoryInfo != null && videoCategoryInfo.IsChecked ? 1 : 0;

                if (tagScanSetting.bNeedScanDocument == 0 && tagScanSetting.bNeedScanImage == 0 &&
                    tagScanSetting.bNeedScanMusic == 0 && tagScanSetting.bNeedScanVideo == 0)
                {
                    docCategoryInfo.Reset();
                    docCategoryInfo.RefreshCapacity();
                    photoCategoryInfo.Reset();
                    photoCategoryInfo.RefreshCapacity();
                    musicCategoryInfo.Reset();
                    musicCategoryInfo.RefreshCapacity();
                    videoCategoryInfo.Reset();
                    videoCategoryInfo.RefreshCapacity();
                    FileStat.Reset();
                    result = false;
                }

                // The settings struct is passed by reference, as the scanner's initialisation call
                // takes it.
                iPathScanner.InitializeEX(ref tagScanSetting);

                iPathScanner.SetNumMultimediaFileThreshold(1);
            }
            return result;
        }

        /// <summary>
        /// Without navigation data it goes home; a new job returns to the type selection view with
        /// the same parameters; an edited job goes home. The statistic is disposed before each trip
        /// home.
        /// </summary>
        private void OnGoBack(object obj)
        {
            var naviInfo = ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
            if (naviInfo is null)
            {
                FileStat.Dispose();
                Logger?.Debug("BackupNaviInfo is NULL, go to home page");
                ViewController.Instance.GotoHomeView(null);
                return;
            }

            Uri uri = null;
            if (naviInfo.IsCreateNew)
            {
                // Registered with ViewController under the same name that the relative Uri then
                // uses.
                ViewController.Instance.AddView("MainRegion", "BackupTypeSelectionViewEX",
                    typeof(BackupTypeSelectionViewEX));
                uri = new Uri("BackupTypeSelectionViewEX", UriKind.Relative);
            }
            else
            {
                FileStat.Dispose();
                //edit backup job, go back to home page
                ViewController.Instance.GotoHomeView(null);
                return;
            }

            var parameters = ComplexParamObject;
            RegionManager.Regions["MainRegion"].RequestNavigate(uri, parameters);
        }

        /// <summary>
        /// Needs the journal from OnNavigatedTo and the navigation data; without either it logs and
        /// stays on this view.
        /// </summary>
        private void OnGoForward(object obj)
        {
            if (navigationJournal == null)
            {
                Logger.Debug("navigationJournal is NULL");
                return;
            }

            var naviInfo = ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
            if (naviInfo is null)
            {
                Logger.Debug("BackupNaviInfo is NULL");
                return;
            }

            // The size from the last statistic event travels with the job to the next step.
            naviInfo.TotalSizeToBackup = lastCalculatedSizeToBackup;

            // Cleared before the paths are validated, so an empty selection leaves the job with no
            // sources when the dialog returns.
            naviInfo.TempJob.SourceList.Clear();

            try
            {
                IEnumerable<string> paths;
                // In tree mode the paths come from the tree's check marks; otherwise they come
                // from the last scan or from the loaded job.
                if (IsFileExplorer)
                {
                    paths = FileExplorerViewModel.GetCheckedPaths();
                }
                else
                {
                    paths = CheckedList;
                }

                if (paths.IsNullOrEmpty())
                {
                    TaskDialogHelper.ShowTaskDialog("Ellemex BackItUp", ResourceProvider.LoadString("IDS_FILES_SEL_ERR"),
                        ResourceProvider.LoadString("IDS_OK"), null, null
                        );

                    return;
                }

                foreach (var path in paths)
                {
                    // Empty entries are skipped; every other path becomes a source with the All
                    // media filter.
                    if (!path.IsNullOrEmpty())
                    {
                        BackupSource source = new BackupSource();
                        source.SourcePath = path;
                        source.SourceFilter = BIUCore.Models.MediaType.All;
                        naviInfo.TempJob.SourceList.Add(source);
                    }
                }

                Uri uri = null;

                // Device-target jobs always go to the options view; other jobs go to target
                // selection when new and to the options view when edited.
                if (naviInfo.TempJob.JobTarget == JobTarget.Device)
                {
                    ViewController.Instance.AddView("MainRegion", "BackupOptionView",
                        typeof(BackupOptionView));
                    uri = new Uri("BackupOptionView", UriKind.Relative);
                }
                else
                {
                    if (naviInfo.IsCreateNew)
                    {
                        ViewController.Instance.AddView("MainRegion", "BackupTargetEXView",
                            typeof(BackupTargetEXView));
                        uri = new Uri("BackupTargetEXView", UriKind.Relative);
                    }
                    else
                    {
                        ViewController.Instance.AddView("MainRegion", "BackupOptionView",
                            typeof(BackupOptionView));
                        uri = new Uri("BackupOptionView", UriKind.Relative);
                    }
                }

                var parameters = ComplexParamObject;
                RegionManager.Regions["MainRegion"].RequestNavigate(uri, parameters);
            }
            catch (Exception ex)
            {
                // Any failure while building sources or navigating is logged at debug level and
                // the view stays where it is.
                Logger?.Debug("Exception in OnGoForward", ex);
            }
        }

        /// <summary>
        /// Resets the summary, then either clears the selection (no scanner, or no category
        /// checked) or runs AutoScan in the background. Example: unchecking all four tiles resets
        /// the capacities, unchecks the tree root and empties CheckedList, which disables Next
        /// outside the tree.
        /// </summary>
        private void AutoScanAsync()
        {
            ScaningInfo = GetCheckedItemSummary(0, 0, 0);
            navigationBarMainContent = ScaningInfo;
            if (!InitFolderScannerEngine())
            {
                if (!FileExplorerViewModel.RootFolder.IsNull())
                {
                    FileExplorerViewModel.RootFolder.IsChecked = false;
                }
                lock (lockObj)
                {
                    CheckedList.Clear();
                }
                return;
            }

            Action startScanAction = () => AutoScan();
            // BeginInvoke on the delegate queues AutoScan on a thread-pool thread and returns at
            // once; the callback calls EndInvoke to complete the asynchronous call.
            startScanAction.BeginInvoke(ar=>startScanAction.EndInvoke(ar), startScanAction);
        }

        /// <summary>
        /// Holds lockObj for the whole scan, so a second scan queued by a quick category change
        /// waits for the first. It unchecks the tree root, empties CheckedList, starts the scanner
        /// and polls it every 500 ms to move the progress bar.
        /// </summary>
        private void AutoScan()
        {
            lock (lockObj)
            {
                IsScanning = true;
                ProgressPercentage = 0;
                try
                {
                    if (!FileExplorerViewModel.RootFolder.IsNull())
                    {
                            FileExplorerViewModel.RootFolder.IsChecked = false;
                    }
                    CheckedList.Clear();

                    var watcher = new System.Diagnostics.Stopwatch();
                    watcher.Start();
                    iPathScanner.StartScanning();
                    while (iPathScanner.IsScanning())
                    {
                        //loading the time bar
                        ProgressPercentage = iPathScanner.GetCurrentProgressValue()/10;
                        Thread.Sleep(500);
                    }

                    // Found paths refill the cleared selection; a null or empty result leaves
                    // CheckedList empty, which keeps Next disabled outside the tree.
                    string[] paths = iPathScanner.GetFoundMultimediaPaths();
                    if (paths != null && paths.Length > 0)
                    {
                        foreach (var path in paths)
                        {
                            CheckedList.Add(path);
                        }
                    }

                    ProgressPercentage = iPathScanner.GetCurrentProgressValue()/10;

                    watcher.Stop();

                    // The statistic is reset and fed the new paths; its ScanProgressChanged events
                    // then fill in the summary and the size used by OnGoForward.
                    FileStat.Reset();
                    FileStat.Add(true, CheckedList.ToArray());
                    // Refreshes Next now that CheckedList holds the result.
                    RaisePropertyChanged("GoForwardCommand");
                }
                catch (Exception ex)
                {
                    RaisePropertyChanged("GoForwardCommand");
                    Logger?.Debug("AutoScan failed", ex);
                }
                finally
                {
                    // Clearing IsScanning also refreshes GoForwardCommand, whether or not the scan
                    // succeeded.
                    IsScanning = false;
                }
            }
        }

        /// <summary>
        /// Formats three sections separated by bars: file count and label, folder count and label,
        /// and the size text from ToFileSize. Each count is passed to GetSingularOrPluralString
        /// together with its two resource keys. Example: 3 files, 1 folder and 2048 bytes give 3
        /// with the file label, 1 with the folder label, and whatever ToFileSize makes of 2048.
        /// </summary>
        private static string GetCheckedItemSummary(long fileCount, long folderCount, long totalSize)
        {
            return string.Format("{0} {1} | {2} {3} | {4}",
                fileCount,
                fileCount.GetSingularOrPluralString("IDS_1_FILE", "IDS_N_FILES"),
                folderCount,
                folderCount.GetSingularOrPluralString("IDS_FOLDER", "IDS_FOLDERS"),
                totalSize.ToFileSize()
            );
        }

        #endregion

        #region IViewInfo
        public string ViewName
        {
            get { return "BackupSourcesView"; }
        }

        /// <summary>
        /// Device-target jobs always show the edit-job step text; other jobs show new-job or
        /// edit-job text according to isNewJob, which Loaded sets and announces. Without navigation
        /// data the description is null.
        /// </summary>
        public string ViewDescripton
        {
            get
            {
                var naviInfo = ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
                if (naviInfo is null)
                {
                    return null;
                }

                if (naviInfo.TempJob.JobTarget == JobTarget.Device)
                {
                    return ResourceProvider.LoadString("IDS_EDITJOB_FILE_BACKUP_STEP1_DESC");
                }

                return isNewJob ? ResourceProvider.LoadString("IDS_FILE_BACKUP_STEP1_DESC") : ResourceProvider.LoadString("IDS_EDITJOB_FILE_BACKUP_STEP1_DESC");
            }
        }

        public ImageSource Icon
        {
            get
            {
                BackupNaviInfo naviInfo = ComplexParamObject[StringConstant.PARAM_KEY_BACKUP_JOBUTILITY] as BackupNaviInfo;
                if (naviInfo is null)
                {
                    return null;
                }
                // The header icon is chosen by JobUtility from the working copy in TempJob.
                return JobUtility.GetHeaderIconByBackupjob(naviInfo.TempJob);
            }
        }


        #endregion
        #region IEllemexGuideTracking

        public int ContextOperationLevelOne
        {
            // These fixed numbers are passed to EllemexGuideHelper.Select when the explorer is
            // shown; levels three and screen change with IsFileExplorer.
            get { return 2;  }
        }
        public int ContextOperationLevelTwo
        {
            get { return 6; }
        }
        public int ContextOperationLevelThree
        {
            get
            {
                if (!IsFileExplorer)
                    return 1;
                else
                    return 2;
            }

        }
        public int ContextOperationLevelFour
        {
            get { return 0; }
        }
        public int ContextScreen
        {
            get
            {
                if (!IsFileExplorer)
                    return 3;
                else
                    return 4;
            }
        }
        public int ContextError
        {
            get { return 0; }
        }
        public string ExtraMessage
        {
            get { return string.Empty; }
        }
        public string ErrorMessage
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion

        #region INavigationAware

        /// <summary>
        /// check the navigate target  
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance when the region navigates to this view
            // again instead of creating another.
            return true;
        }

        /// <summary>
        /// when navigate from this view
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// when navigate to this view
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Stores the parameters that Loaded, the commands and the view-info properties read,
            // and the journal that OnGoForward requires.
            ComplexParamObject = navigationContext.GetNavigationParameters();
            navigationJournal = navigationContext.NavigationService.Journal;
        }

        #endregion

        #region ICleanup

        /// <summary>
        /// Runs the full teardown, then suppresses the finalizer because it would only set the flag
        /// again.
        /// </summary>
        public void Cleanup()
        {
            Cleanup(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Cleanup(bool isCleanup)
        {
            try
            {
                if(_alreadyDisposed)
                {
                    return;
                }
                if (isCleanup)
                {
                    // Handlers are removed first so no further tree or statistic events reach this
                    // object while it is torn down.
                    FileBase.ItemCheckedChanged -= FileBase_ItemCheckedChanged;

                    FileStat.ScanProgressChanged -= FileStat_ScanProgressChanged;
                    // Without a running application the explorer and statistic are disposed at
                    // once; otherwise disposal is posted to the dispatcher at Background priority
                    // so it runs on the UI thread after pending work. Failures on either path are
                    // swallowed, and the FileExplorerViewModel getter builds and loads an explorer
                    // if none exists yet.
                    if (Application.Current == null)
                    {
                        try
                        {
                            FileExplorerViewModel.Dispose();
                            FileStat.Dispose();
                        }
                        catch (Exception ex)
                        { }
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                FileExplorerViewModel.Dispose();
                                FileStat.Dispose();
                            }
                            catch (Exception ex)
                            { }
                        }), System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
                // Set for both callers, so a second call returns at the guard.
                _alreadyDisposed = true;
            }
            catch(Exception ex)
            {
                // Anything thrown before the flag is set is logged, and the flag stays false, so a
                // later call runs the teardown again.
                Logger?.Debug("cleanup failed",ex);
            }
        }

        #endregion
    }
}
