/*
 * Runs a data-disc compilation page: it keeps one DataBurningOperation for each recorder drive
 * that BurnApi reports, fills a DataCompilationViewModel with files, and can hand the compilation
 * to an external burning application through a temporary list file. Files come from three sources:
 * the selection of the current content view when the page activates, a library picker opened
 * through miniHubStub, and a native file dialog. The dataBurningOperations collection is the
 * shared state; its CollectionChanged handler disposes operations that are removed and calls
 * UpdateDriveInfo on ones that are added, so adding or removing an item is all the device handlers
 * do. While the compilation is populating, a half-second timer keeps the view's flags and project
 * size current. The constructor subscribes to process-wide events and Dispose removes them again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Ellemex.Framework.Burn.ViewModel;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.License;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.DataBurning.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Burning.BurnApi;
using Elnolin.Sdk.Burning.BurnApi.Model;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Localizations;
using Elnolin.Sdk.ScanAndGo;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Dialogs;
using MiniHub;
using EllemexFileDialogCFLib;
using System.Collections.ObjectModel;

namespace Elnolin.Plugins.DataBurning.ViewModels
{
    /// <summary>
    /// Exported through MEF as itself and under two view-model names, one of which equals
    /// ContractName.
    /// </summary>
    [Export]
    [ExportViewModel("DataBurning.Default")]
    [ExportViewModel("DataBurning.DataBurningViewModel")]
    public class DataBurningViewModel : MainViewModelBase, IDropTarget
    {
        /// <summary>
        /// Filled by MEF import after construction, so it is not available in the constructor; the
        /// burning-application command returns early while it is null.
        /// </summary>
        [Import(typeof(IBurnOptions))]
        private IBurnOptions burnOptions;

        public const string ContractName = "DataBurning.DataBurningViewModel";

        /// <summary>
        /// Set by UpdateView to whether the compilation root has any sub node, and read by the
        /// closing handler to decide whether to warn about leaving.
        /// </summary>
        public bool IsDirty { get; internal set; }

        /// <summary>
        /// Starts at the user's Personal folder and is replaced by the dialog's directory after
        /// each confirmed add-files dialog.
        /// </summary>
        private string FileDialogFolder { get; set; }

        /// <summary>
        /// Cleared on every activation and set to true by UpdateView once the compilation has been
        /// looked at.
        /// </summary>
        private bool canFadeEmptyCompilationInfo;
        /// <summary>
        /// Tracks DataCompilation.IsPopulating on the compilation view model; its ValueChanged
        /// starts and stops the update timer.
        /// </summary>
        private PropertyBinding<bool> dataCollectionIsPopulating;
        /// <summary>
        /// Holds at most one operation per DeviceID, because AddDevices skips IDs that
        /// FindDiscOperation already finds.
        /// </summary>
        private readonly ObservableCollection<DataBurningOperation> dataBurningOperations = new ObservableCollection<DataBurningOperation>();
        /// <summary>
        /// Created disabled; it is enabled only while the compilation is populating.
        /// </summary>
        private readonly DispatcherTimer dataCollectionUpdateTimer;
        private DataBurningOperation currentDataBurningOperation;
        /// <summary>
        /// Non-null only from opening the picker until MiniHubStub_Closed detaches it.
        /// </summary>
        private MiniHub.MiniHubStub miniHubStub;
        /// <summary>
        /// Scratch list that GetAllBurningFilesPath appends to; it is cleared before each export.
        /// </summary>
        private List<String> burningFilePaths = new List<string>();
        private string discName = Elnolin.Sdk.Resources.Strings.IDS_PUBLISH_DISC_NAME_DEFAULT;

        /// <summary>
        /// Computed on each read, so UpdateView raises its change notification explicitly.
        /// </summary>
        public bool IsCompilationEmpty { get { return this.DataCompilationViewModel.IsEmpty(); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used by xaml.")]
        public bool CanFadeEmptyCompilationInfo
        {
            get { return this.canFadeEmptyCompilationInfo; }
            set
            {
                this.canFadeEmptyCompilationInfo = value;
                this.ReportPropertyChanged("CanFadeEmptyCompilationInfo");
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used by xaml.")]
        public string DiscName
        {
            get { return this.discName; }
            set
            {
                this.discName = value;
                this.ReportPropertyChanged("DiscName");
            }
        }

        public ICollectionView CompilationTypes { get; private set; }

        /// <summary>
        /// Depends on the operations view, so Devices_CollectionChanged raises its change
        /// notification after every device change.
        /// </summary>
        public bool IsDiscBurnerAvailable { get { return !this.DataBurningOperationsView.IsNullOrEmpty(); } }

        /// <summary>
        /// The dataCompilationViewModel field initializer runs before this body, so the
        /// PropertyBinding below can already bind to it.
        /// </summary>
        public DataBurningViewModel()
        {
            this.FileDialogFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // IsoDVD is the only compilation type offered.
            this.CompilationTypes = new ObservableCollection<CompilationType> { CompilationType.IsoDVD }.CreateView();
            this.CompilationTypes.MoveCurrentToFirst();
            
            // BurnApi and Plugin.EntryPoint outlive this instance, so these handlers stay attached
            // until Dispose removes them.
            BurnApi.DevicesCollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.Devices_CollectionChanged);

            this.dataBurningOperations.CollectionChanged += this.dataBurningOperations_CollectionChanged;

            this.dataCollectionIsPopulating = new PropertyBinding<bool>(this.DataCompilationViewModel, "DataCompilation.IsPopulating");
            this.dataCollectionIsPopulating.ValueChanged += this.dataCollectionIsPopulating_ValueChanged;

            // Background priority keeps each refresh behind input handling; the timer ticks every
            // 0.5 seconds once started.
            this.dataCollectionUpdateTimer = new DispatcherTimer(TimeSpan.FromSeconds(0.5), DispatcherPriority.Background, this.dataCollectionUpdateTimer_Tick, this.Dispatcher) { IsEnabled = false };

            Plugin.EntryPoint.MainWindowClosing += this.entryPoint_MainWindowClosing;
        }

        /// <summary>
        /// Whenever an operation is active, closing is refused. If the operation cannot be aborted,
        /// the user is only told so; otherwise answering Yes requests a cancel, and the user has to
        /// close again once that finishes. With no active operation, the leave prompt appears only
        /// when this page is active, dirty and not empty, and choosing Cancel keeps the window
        /// open.
        /// </summary>
        private void entryPoint_MainWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Another handler has already refused the close, so no dialog is shown.
            if (e.Cancel)
                return;

            var currentActiveOperation = this.dataBurningOperations.FirstOrDefault(operation => operation.IsActive);
            if (currentActiveOperation != null)
            {
                var warningImage = BitmapFrame.Create(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_warning_24.png"), BitmapCreateOptions.None, BitmapCacheOption.Default);
                if (currentActiveOperation.CancelCommand.CanExecute(null) == false)
                {
                    UXMessageBox.Show(Elnolin.Sdk.Resources.Strings.IDS_CANNOT_CLOSE_CANNOT_ABORT, Application.Current.MainWindow.Title, MessageBoxButton.OK, warningImage, MessageBoxResult.OK);
                }
                else if (MessageBoxResult.Yes == UXMessageBox.Show(Elnolin.Sdk.Resources.Strings.IDS_CANNOT_CLOSE_BUT_CAN_ABORT, Application.Current.MainWindow.Title, MessageBoxButton.YesNo, warningImage, MessageBoxResult.No) && currentActiveOperation.CancelCommand.CanExecute(null))
                {
                    // CanExecute is checked again after the modal prompt because the operation's
                    // state can change while the prompt is open.
                    currentActiveOperation.CancelCommand.Execute("SkipWarningOnCancel");
                }
                // The close is refused even after a cancel request, since the cancel may still be
                // running.
                e.Cancel = true;
            }
            else
                if (this.IsActive && this.IsDirty && !this.DataCompilationViewModel.IsEmpty() && UXMessageBox.Show(Strings.IDS_DATABURNINGPLUGIN_LEAVE_MESSAGE, Strings.IDS_DATABURNINGPLUGIN_TITLE, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
            }
        }

        public DataCompilationViewModel DataCompilationViewModel { get { return this.dataCompilationViewModel; } }

        public override string Title { get { return Strings.IDS_DATABURNINGPLUGIN_TITLE; } }

        public override bool HasTaskbarCenterButtonCutout { get { return false; } }

        public override bool HasTaskbarMenuButtonCutout { get { return false; } }

        protected override Ellemex.Framework.MediaLibrary.LibraryAdapter LibraryAdapter { get { return null; } }

        public override bool IsBackNavigationSupported { get { return true; } }

        public override bool IsBrowsingView { get { return false; } }

        /// <summary>
        /// Only traces the imported options; a null temp folder is logged as "(null)".
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();

            Trace.TraceInformation("Temp folder: " + (burnOptions.TempFolder ?? "(null)"));
            Trace.TraceInformation("Burn speed: " + burnOptions.BurnSpeed);
        }

        /// <summary>
        /// Runs on every activation. Devices already known are skipped by AddDevices, so repeated
        /// activation adds no duplicates. CurrentDataBurningOperation is then synced from the view,
        /// and the local paths of any media items selected in the current content view are added to
        /// the compilation. Selected items that are not IMediaItem are ignored.
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();

            CanFadeEmptyCompilationInfo = false;
            this.AddDevices(BurnApi.Engine.OpticalDevicesViewFactory(BurnEngine.DevicesFilterMode.All).OfType<OpticalDevice>());   // This ensures first selection gets activated

            CurrentDataBurningOperation = DataBurningOperationsView.CurrentItem as DataBurningOperation;
            
            var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
            if (mainViewModel != null)
            {
                var selectedFilesProvider = mainViewModel.CurrentContentViewModel as ISelectionProvider;
                if (selectedFilesProvider != null)
                {
                    var selectedEntries = selectedFilesProvider.GetSelectedItems().OfType<IMediaItem>();                    
                    if (!selectedEntries.IsNullOrEmpty())
                    {
                        // Uri.LocalPath turns a file URI into a file-system path.
                        IEnumerable<string> filePaths = selectedEntries.Select(item => item.Uri.LocalPath);
                        this.DataCompilationViewModel.AddFiles(filePaths);
                    }
                }
            }
        }

        /// <summary>
        /// Add, Remove and Replace share one branch: NewItems are added and OldItems removed, so a
        /// Replace becomes a removal plus an addition. Reset removes the device of every existing
        /// operation and adds all devices from a fresh view. After any action, the previously
        /// current operation is restored if it still exists; otherwise the first one is selected.
        /// </summary>
        private void Devices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Captured before any change, because removing items can move the view's current item.
            DataBurningOperation currentDataBurningOperation = DataBurningOperationsView.CurrentItem as DataBurningOperation;

            var engine = BurnApi.Engine;
            if (engine != null && engine.Devices != null)
            {
                switch (e.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                        if (e.NewItems != null)
                        {
                            this.AddDevices(e.NewItems.OfType<OpticalDevice>());
                        }

                        if (e.OldItems != null)
                        {
                            this.RemoveDevices(e.OldItems.OfType<OpticalDevice>());
                        }
                        break;

                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        // The device list is read again from the engine, because Reset carries no
                        // items.
                        IEnumerable<OpticalDevice> devices = engine.OpticalDevicesViewFactory(BurnEngine.DevicesFilterMode.All).OfType<OpticalDevice>();
                        // ToArray materializes the devices before RemoveDevices changes
                        // dataBurningOperations; enumerating the collection lazily while it is
                        // modified would throw.
                        IEnumerable<OpticalDevice> formerDevices = dataBurningOperations.OfType<DataBurningOperation>().Select(operation => operation.Device).ToArray();
                        this.RemoveDevices(formerDevices);
                        this.AddDevices(devices);
                        break;
                    default: break;
                }
            }

            // Refresh comes first so that the current-item move sees the updated collection.
            this.DataBurningOperationsView.Refresh();
            this.DataBurningOperationsView.MoveCurrentToItemOrFirst(currentDataBurningOperation);
            this.CurrentDataBurningOperation = this.DataBurningOperationsView.CurrentItem as DataBurningOperation;
            
            this.ReportPropertyChanged("IsDiscBurnerAvailable");
        }

        /// <summary>
        /// While populating, the timer refreshes every half second. When populating ends, the timer
        /// stops and one last UpdateView runs, so the final state shows even if no tick came after
        /// the last change.
        /// </summary>
        private void dataCollectionIsPopulating_ValueChanged(object sender, PropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
            {
                this.dataCollectionUpdateTimer.Start();
            }
            else
            {
                this.dataCollectionUpdateTimer.Stop();
                this.UpdateView();
            }
        }

        private void dataCollectionUpdateTimer_Tick(object sender, EventArgs e)
        {
            this.UpdateView();
        }

        /// <summary>
        /// Only the operation current in the view has its project size invalidated; other
        /// operations are not notified.
        /// </summary>
        private void UpdateView()
        {
            this.IsDirty = this.DataCompilationViewModel.DataCompilation.RootNode.SubNodes.Any();
            this.CanFadeEmptyCompilationInfo = true;
            this.ReportPropertyChanged("IsCompilationEmpty");

            var operation = this.DataBurningOperationsView.CurrentItem as DataBurningOperation;
            if (operation != null)
            {
                operation.InvalidateProjectSize();
            }
        }

        /// <summary>
        /// Operations are disposed here when they leave the collection, so a plain Remove is enough
        /// to release one. Each new operation reads its drive info as soon as it is added.
        /// </summary>
        private void dataBurningOperations_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (e.OldItems != null)
            {
                foreach (DataBurningOperation operation in e.OldItems.OfType<DataBurningOperation>())
                {
                    operation.Dispose();
                }
            }

            if (e.NewItems != null)
            {
                foreach (DataBurningOperation operation in e.NewItems.OfType<DataBurningOperation>())
                {
                    operation.UpdateDriveInfo();
                }
            }
        }

        /// <summary>
        /// GetDefaultView returns the same view for the same collection, so the current item
        /// persists across reads of this property.
        /// </summary>
        public ICollectionView DataBurningOperationsView { get { return CollectionViewSource.GetDefaultView(this.dataBurningOperations); } }

        public DataBurningOperation CurrentDataBurningOperation
        {
            get { return this.currentDataBurningOperation; }
            set
            {
                // The notification is raised only when a different operation is assigned.
                if (this.currentDataBurningOperation != value)
                {
                    this.currentDataBurningOperation = value;
                    this.ReportPropertyChanged("CurrentDataBurningOperation");
                }
            }
        }

        /// <summary>
        /// Non-recorders are dropped, and so are devices that already have an operation. Because
        /// the filter runs lazily after each earlier add, a DeviceID repeated within the same input
        /// is also skipped. Each operation gets its own view of a list holding only IsoDVD.
        /// </summary>
        private void AddDevices(IEnumerable<OpticalDevice> devices)
        {
            foreach (OpticalDevice device in devices.Where(device => device.IsRecorder).Where(device => this.FindDiscOperation(device.DeviceID) == null))
            {
                List<CompilationType> vs = new List<CompilationType> { CompilationType.IsoDVD };
                this.dataBurningOperations.Add(new DataBurningOperation(this, device, vs.CreateView()));                
            }
        }

        /// <summary>
        /// Devices without a matching operation are ignored; each removal disposes its operation
        /// through the collection handler.
        /// </summary>
        private void RemoveDevices(IEnumerable<OpticalDevice> devices)
        {
            foreach (DataBurningOperation operation in devices
                .Select(device => this.FindDiscOperation(device.DeviceID))
                .Where(operation => operation != null))
            {
                this.dataBurningOperations.Remove(operation);
            }
        }

        /// <summary>
        /// Returns the first operation whose device has this DeviceID, or null.
        /// </summary>
        private DataBurningOperation FindDiscOperation(string deviceId)
        {
            return this.dataBurningOperations.FirstOrDefault(operation => operation.Device.DeviceID == deviceId);
        }

        /// <summary>
        /// A new command is built on each read. It toggles the picker: when there is no stub or it
        /// is not running, any old stub is detached, and a new one is created for video, picture
        /// and music, subscribed and opened; otherwise the running picker is asked to close.
        /// </summary>
        public ICommand AddLibraryFileCommand
        {
            get
            {
                return new GenericCommand 
                { 
                    CanExecuteCallback = (e) => true, 
                    ExecuteCallback = (e) =>
                    {
                        if (this.miniHubStub == null || !this.miniHubStub.IsMiniHubRunning)
                        {
                            // Detaches a stale, no-longer-running stub so that its events stop
                            // reaching this view model.
                            MiniHubStub_Closed(this, null);
                            this.miniHubStub = MiniHubHelper.CreateMiniHubStub(MiniHubApplicationToken);
                            this.miniHubStub.Categories = MediaCategories.Video | MediaCategories.Picture | MediaCategories.Music;
                            this.miniHubStub.KeysAdded += this.MiniHubStub_KeysAdded;
                            this.miniHubStub.Closed += this.MiniHubStub_Closed;
                            this.miniHubStub.SortingOrder = MiniHub.SortingOrder.Ascending;
                            this.miniHubStub.OpenMiniHub();
                        }
                        else
                        {
                            this.miniHubStub.BeginCloseMiniHub();
                        }

                        // Reports the action to LiveGuideHelper; this runs on both opening and
                        // closing.
                        LiveGuideHelper.Instance.Select((int)LiveGuideModule.Compilation, (int)LiveGuideCompilation.Home, (int)LiveGuideCompilationHome.Element, (int)LiveGuideCompilationHomeElement.IndexId, 1, (int)LiveGuideCompilationHomeElementIndex.CompilationElement, String.Empty, String.Empty);          
                    }                
                }; 
            }
        }
        private const string MiniHubApplicationToken = "AddItem";
        /// <summary>
        /// Can be called again safely because it checks for null; it is also called directly before
        /// a new stub is created.
        /// </summary>
        private void MiniHubStub_Closed(object sender, EventArgs e)
        {
            if (this.miniHubStub != null)
            {
                this.miniHubStub.KeysAdded -= this.MiniHubStub_KeysAdded;
                this.miniHubStub.Closed -= this.MiniHubStub_Closed;
                this.miniHubStub = null;
            }
        }

        /// <summary>
        /// An empty key set adds nothing.
        /// </summary>
        private void MiniHubStub_KeysAdded(object sender, KeysAddedEventArgs e)
        {
            if (e.Keys.Any())
            {
                // Add Files to Compilation
                IEnumerable<string> selectedFilePaths = QueryFiles(e.Keys).Select(item => item.Folder.Drive.DriveName + item.Folder.FolderName + item.FileName + item.Extension);
                this.DataCompilationViewModel.AddFiles(selectedFilePaths);
            }
        }

        /// <summary>
        /// Runs on the library's dispatcher through Invoke at Normal priority and queries in
        /// batches of at most MaxKeyBatchSize. For example, 170 keys give batches of 80 and 80
        /// inside the loop, then the remaining 10 after it. Empty input returns an empty list
        /// without any query.
        /// </summary>
        public static IEnumerable<Ellemex.Framework.MediaLibrary.File> QueryFiles(IEnumerable<long> fileKeys)
        {
            List<Ellemex.Framework.MediaLibrary.File> files = MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                {
                    // Count() enumerates fileKeys once and the foreach enumerates it again, so the
                    // input must be re-enumerable.
                    var result = new List<Ellemex.Framework.MediaLibrary.File>(fileKeys.Count());
                    var keys = new List<long>(MaxKeyBatchSize);
                    foreach (long fileKey in fileKeys)
                    {
                        // A full batch is sent only when the next key arrives; the last, partial
                        // batch is sent after the loop.
                        if (keys.Count >= MaxKeyBatchSize)
                        {
                            result.AddRange(QueryFilesForKeyBatch(mediaLibrary, keys));
                            keys = new List<long>(MaxKeyBatchSize);
                        }

                        keys.Add(fileKey);
                    }

                    if (keys.Count > 0)
                    {
                        result.AddRange(QueryFilesForKeyBatch(mediaLibrary, keys));
                        keys = null;
                    }

                    return result;
                }, DispatcherPriority.Normal);
            return files;
        }

        private const int MaxKeyBatchSize = 80;

        /// <summary>
        /// Asserts the batch size and that it runs on the library's dispatcher. It refreshes the
        /// Drive entities from the store (StoreWins) before reading, then filters files with one OR
        /// chain of at most 80 comparisons and materializes the result with ToList.
        /// </summary>
        private static IEnumerable<Ellemex.Framework.MediaLibrary.File> QueryFilesForKeyBatch(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary, IEnumerable<long> fileKeys)
        {
            Trace.Assert(fileKeys.Count() <= MaxKeyBatchSize, "too many keys in batch");
            Trace.Assert(mediaLibrary.CheckAccess(), "wrong dispatcher");            
            mediaLibrary.Entities.Refresh(System.Data.Entity.Core.Objects.RefreshMode.StoreWins, mediaLibrary.Entities.Drive);
            return mediaLibrary.Entities.File.Where(BuildContainsExpression<Ellemex.Framework.MediaLibrary.File, long>(file => file.PKFile, fileKeys)).ToList();
        }

        /// <summary>
        /// Builds p =&gt; sel(p) == v1 Or sel(p) == v2 ..., reusing the selector's own parameter so
        /// the body stays bound. For keys {5, 9} the result is file =&gt; (file.PKFile == 5) Or
        /// (file.PKFile == 9). Throws ArgumentNullException for a null selector or null values.
        /// </summary>
        private static Expression<Func<TElement, bool>> BuildContainsExpression<TElement, TValue>(Expression<Func<TElement, TValue>> valueSelector, IEnumerable<TValue> values)
        {
            if (valueSelector == null)
            {
                throw new ArgumentNullException("valueSelector");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // Single throws unless the selector has exactly one parameter.
            ParameterExpression p = valueSelector.Parameters.Single();

            if (!values.Any())
            {
                // Aggregate throws on an empty sequence, so an empty value set returns a constant
                // false instead.
                return e => false;
            }

            // Each constant is typed as TValue so that Equal compares matching types.
            IEnumerable<System.Linq.Expressions.Expression> equals = values.Select(value => (System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Equal(valueSelector.Body, System.Linq.Expressions.Expression.Constant(value, typeof(TValue))));
            System.Linq.Expressions.Expression body = equals.Aggregate<System.Linq.Expressions.Expression>((accumulate, equal) => System.Linq.Expressions.Expression.Or(accumulate, equal));

            return System.Linq.Expressions.Expression.Lambda<Func<TElement, bool>>(body, p);
        }

        /// <summary>
        /// This initializer runs before the constructor body, which binds to it.
        /// </summary>
        private readonly DataCompilationViewModel dataCompilationViewModel = new DataCompilationViewModel(CompilationFactory.CreateDataCompilation());

        /// <summary>
        /// A new command is built on each read; ShowAddFilesDialog does not use the parameter it
        /// receives.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new GenericCommand { ExecuteCallback = o => this.ShowAddFilesDialog(o) };
            }
        }

        /// <summary>
        /// Enabled only while the license limitation is visible and the external burning
        /// application is installed. On execute it needs the options and read/write access to the
        /// temp folder. It then writes the list file and launches the application with three
        /// arguments: the list-file switch plus path, "/New:UdfDisc" and "/Media:AUTOFIT". Any
        /// exception is passed to MHStackTrace and not shown to the user.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public ICommand EditWithBurningRomCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e => LicenseHelper.IsLimitationVisible(LicenseLimitationId.EllemexBurningRom) &&
                        SolutionExplorerHelper.IsEllemexBurningROMInstalled(),
                    ExecuteCallback = e => 
                        {
                            if (this.burnOptions == null)
                            {
                                return;
                            }

                            if (!Ellemex.MediaLibrary.FileOperations.CheckFolderReadWriteAccess(burnOptions.TempFolder))
                            {
                                UXMessageBox.Show(Sdk.Resources.Strings.IDS_DISCCOPYPLUGIN_ERROR_NO_ACCESS_TO_TEMP_IMAGE_FOLDER);
                                return;
                            }

                            try
                            {
                                string randomFileName = Guid.NewGuid().ToString();
                                while (Directory.Exists(randomFileName))
                                {
                                    randomFileName = Guid.NewGuid().ToString(); 
                                }

                                string filePath = this.burnOptions.TempFolder + randomFileName + ".txt";
                                using (FileStream sw = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                                {
                                    // When the compilation has no existing files, the file stays
                                    // empty, without even the header, and the application is still
                                    // launched with it.
                                    if (sw != null && this.DataCompilationViewModel != null && this.DataCompilationViewModel.DataCompilation != null && this.DataCompilationViewModel.DataCompilation.RootNode != null)
                                    {
                                        burningFilePaths.Clear();
                                        GetAllBurningFilesPath(this.DataCompilationViewModel.DataCompilation.RootNode);
                                        if (!burningFilePaths.IsNullOrEmpty())
                                        {
                                            // Encoding.Unicode writes UTF-16 little endian with a
                                            // byte-order mark, followed by the FileListFileVersion
                                            // header line and one source path per line.
                                            StreamWriter writer = new StreamWriter(sw, Encoding.Unicode);
                                            writer.WriteLine(FileListFileVersion);
                                             foreach (string path in burningFilePaths)
                                             {
                                                  writer.WriteLine(path);                               
                                             }
                                           // The writer is not disposed, so without this Flush its
                                           // buffered text would be lost when the FileStream
                                           // closes.
                                           writer.Flush();
                                        }
                                    }
                                }

                                // Produces the list-file switch followed directly by the list
                                // file's path.
                                string parameter = DataBurningViewModel.FileListFile + filePath;

                                LiveGuideHelper.Instance.Select((int)LiveGuideModule.Compilation, (int)LiveGuideCompilation.Home, (int)LiveGuideCompilationHome.Button, (int)LiveGuideCompilationHomeButton.JumpToExpanded, 1, (int)LiveGuideCompilationHomeButtonJumpTo.Burn, "NBR", String.Empty);

                                if (!SolutionExplorerHelper.LaunchEllemexBurningROM(new[] { parameter, DataBurningViewModel.Compilation, DataBurningViewModel.MediaType }))
                                {
                                    UXMessageBox.Show(Sdk.Resources.Strings.IDS_BURNING_ROM_APP_NOT_OPENED);
                                }
                            }
                            catch (Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                            }
                        }
                };
            }
        }

        /// <summary>
        /// Walks the tree depth-first in SubNodes order, descends into folder nodes, and appends a
        /// non-folder node only when its SourcePath exists on disk; null nodes are skipped. It only
        /// appends, so the caller must clear burningFilePaths first.
        /// </summary>
        private void GetAllBurningFilesPath(IVXSFolderNode node)
        {          
            if (node != null && !node.SubNodes.IsNullOrEmpty())
            {
                foreach (IVXSNode subNode in node.SubNodes)
                {
                    if(subNode != null)
                    {
                        IVXSFolderNode folderNode = subNode as IVXSFolderNode;
                        if (folderNode != null)
                        {
                            this.GetAllBurningFilesPath(folderNode); 
                        }  
                        else if(System.IO.File.Exists(subNode.SourcePath))
                        {
                            if(this.burningFilePaths != null)
                                burningFilePaths.Add(subNode.SourcePath);                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enabled by IsFeatureAvailable for the same license id that the burning-application
        /// command checks with IsLimitationVisible.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public ICommand LookingForAdvancedBurnFeaturesCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e  =>  LicenseHelper.IsFeatureAvailable(LicenseLimitationId.EllemexBurningRom),
                    ExecuteCallback = e     =>  WebLinkHelper.AdvertiseAdvancedBurnFeatures(DataBurnUpgradeButtonLinkID)
                };
            }
        }

        private const Ellemex.License.WebLinkId DataBurnUpgradeButtonLinkID = (Ellemex.License.WebLinkId)111087722;

        /// <summary>
        /// Written as the first line of the list file.
        /// </summary>
        private const string FileListFileVersion = "##VER1.0";

        /// <summary>
        /// The list file's path is appended directly after this switch.
        /// </summary>
        private const string FileListFile = "/FileListFile:";

        private const string Compilation = "/New:UdfDisc";

        private const string MediaType = "/Media:AUTOFIT";

        /// <summary>
        /// Returns 0 for every drag, whatever the insertion index.
        /// </summary>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            return 0;
        }

        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
        }

        /// <summary>
        /// The timer is stopped and detached first so that no UpdateView runs during teardown.
        /// Process-wide events are removed so the static sources no longer hold this instance. The
        /// collection handler is detached before clearing, so the operations are disposed
        /// explicitly here instead of through that handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.dataCollectionUpdateTimer.Stop();
                this.dataCollectionUpdateTimer.Tick -= this.dataCollectionUpdateTimer_Tick;
                this.dataCollectionIsPopulating.Dispose();

                // A new delegate with the same target and method compares equal, so this removes
                // the handler added in the constructor.
                BurnApi.DevicesCollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.Devices_CollectionChanged);

                this.dataBurningOperations.CollectionChanged -= this.dataBurningOperations_CollectionChanged;
                this.dataCollectionIsPopulating.ValueChanged -= this.dataCollectionIsPopulating_ValueChanged;
                Plugin.EntryPoint.MainWindowClosing -= this.entryPoint_MainWindowClosing;
                // ToList copies the items, so disposing them does not enumerate the collection
                // while it may change.
                this.dataBurningOperations.ToList().ForEach(op => { op.Dispose(); });
                this.dataBurningOperations.Clear();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Opens the native file dialog modally over the main window, with multi-select and the
        /// current UI culture's three-letter Windows language name. A result of 1 means the user
        /// confirmed; any other result leaves both the compilation and FileDialogFolder unchanged.
        /// On confirmation, each selected path is collected by index, the directory is remembered
        /// for the next open, and the files are added.
        /// </summary>
        private void ShowAddFilesDialog(object e)
        {
            var dlg = new EllemexFileDlgClass
            {
                Mode = (uint)Flags.FDM_OPEN_FILE_NOPREVIEW | (uint)Flags.FDM_ALLOW_MULTIFILESELECT | (uint)Flags.FDM_SHOW_RECENTFILES | (uint)Flags.FDM_HIDE_ALIASES | (uint)Flags.FDM_ALLOW_MULTIFILE_DRAG_AND_DROP,
                Directory = this.FileDialogFolder,
                LanguageCode = CultureInfo.CurrentUICulture.ThreeLetterWindowsLanguageName,
                OkButtonCaption = Sdk.Resources.Strings.IDS_ADD,
                DialogCaption = Sdk.Resources.Strings.IDS_ADD
            };

            // The cast exposes DoModal through the INFDModalDlg interface.
            var idlg = (INFDModalDlg)dlg;

            if (1 == idlg.DoModal((int)Application.Current.MainWindow.GetHandle()))
            {
                var names = new List<string>();
                for (int i = 0; i < dlg.FileSelection.Count; i++)
                {
                    names.Add(dlg.FileSelection.FilesystemPath[i]);
                }

                this.FileDialogFolder = dlg.Directory;
                this.DataCompilationViewModel.AddFiles(names);
            }
        }
    }
}
