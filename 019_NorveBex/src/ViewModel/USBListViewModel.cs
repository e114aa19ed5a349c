/*
 * Tracks removable drives for a WPF view and runs a copy job across all of them. A DeviceWatcher
 * event re-scans the drives under a semaphore, edits allPorts on the dispatcher and rebuilds the
 * bound Ports collection. While HasMore is set, Ports shows only the first drive. StartCopy runs
 * from StartCopyCommand: it checks the drives and the config, asks for confirmation and prepares
 * the source by downloading, unpacking or hashing, then starts every port in parallel and reports
 * failures. IsRunning and IsCanceled are shared by both paths: a scan during a run leaves the port
 * list untouched, and IsCanceled is pushed to each port.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Ellemex.Duplicate.Helper;
using Ellemex.License;
using Newtonsoft.Json;
using NorveBex.Model;
using NorveBex.EllemexLicenseWrapper;
using NorveBex.Util;
using NorveBex.View;
using NorveBex.Worker;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;

namespace NorveBex.ViewModel
{
    class USBListViewModel : ViewModelBase
    {

        /// <summary>
        /// Bound list shown in the view. It is replaced wholesale, not edited, after each device
        /// change and holds either all of allPorts or, while HasMore is true, only allPorts[0].
        /// </summary>
        public ObservableCollection<PortViewModel> Ports { get; set; }
        /// <summary>
        /// Full set of detected ports. It is edited only inside the device handler's dispatcher
        /// callbacks, and Ports is rebuilt from it after each change.
        /// </summary>
        List<PortViewModel> allPorts = new List<PortViewModel>(); //防止Ports.Clear和For循环报错

        private bool hasMore;
        /// <summary>
        /// Set when a drive is added while another is already listed and the multi-USB limitation
        /// check returns false. It is cleared once allPorts drops to one or no entries.
        /// </summary>
        public bool HasMore
        {
            get
            {
                return hasMore;
            }

            set
            {
                if (hasMore != value)
                {
                    hasMore = value;
                    RaisePropertyChanged("HasMore");
                    // RowHeight is derived from HasMore, so it has to be re-raised here for the
                    // view to pick up the new height.
                    RaisePropertyChanged("RowHeight");
                }
            }
        }

        /// <summary>
        /// Auto while HasMore is true; otherwise one star share of the remaining space.
        /// </summary>
        public GridLength RowHeight
        {
            get
            {
                if (HasMore)
                {
                    return GridLength.Auto;
                }
                else
                {
                    return new GridLength(1, GridUnitType.Star);
                }
            }

        }

        public OperationEstimateViewModel OperationEstimateViewModel { get; }

        public AvailableDriveLetterViewModel AvailableDriveLetters { get; }

        public RelayCommand<ConfigViewModel> StartCopyCommand { get; }

        private bool _isCalculatingHash;
        /// <summary>
        /// True while config.CalculateHash runs on a worker thread in StartCopy. It is reset in a
        /// finally so that an exception cannot leave it set.
        /// </summary>
        public bool IsCalculatingHash
        {
            get
            {
                return _isCalculatingHash;
            }

            private set
            {
                Set(ref _isCalculatingHash, value);
            }

        }

        public event EventHandler<ZoomEventEventArgs> ZoomChanged;

        private DeviceWatcher _deviceWatcher;

        /// <summary>
        /// Single-slot gate that runs device-change handling one scan at a time, since watcher
        /// events and RefreshDevices can both enter the handler.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);

        bool isManyDrivesTipPending = false;
        public USBListViewModel()
        {
            _deviceWatcher = new DeviceWatcher();
            _deviceWatcher.DeviceChanged += _deviceWatcher_DeviceChanged;
            Ports = new ObservableCollection<PortViewModel>();

            OperationEstimateViewModel = new OperationEstimateViewModel(Ports);

            //start copy button
            StartCopyCommand = new RelayCommand<ConfigViewModel>(async _ =>
            {
                // Records the drive count and, when formatting, the chosen file system before the
                // copy starts. tmp stays "NTFS" if TargetFileSystem matches no case.
                string tmp = $"{Ports.Count} of USB sticks";
                GAnalyticsHelper.TrackLevelOneEvent("Copy Process", tmp, "Start Copy");

                tmp = "NTFS";
                if (_.FormatDevice)
                {
                    switch (_.TargetFileSystem.Value)
                    {
                        case Model.FileSystem.FAT32:
                            tmp = "FAT32";
                            break;
                        case Model.FileSystem.exFAT:
                            tmp = "exFAT";
                            break;
                        case Model.FileSystem.NTFS:
                            tmp = "NTFS";
                            break;
                    }

                    GAnalyticsHelper.TrackLevelTwoEvent("Copy Process", tmp, "Format USB");
                }

                await StartCopy(_);
            },
            _ =>
            {
                // CanExecute needs at least one port and no run in progress. It is re-queried
                // through RaiseCanExecuteChanged at the end of every device scan.
                return Ports.Count > 0 && !IsRunning;
            },
            true);

            AvailableDriveLetters = new AvailableDriveLetterViewModel(Ports);
        }

        /// <summary>
        /// Runs one copy cycle. Every early return still passes through the outer finally, which
        /// logs the end, clears IsRunning and IsCanceled and updates OperationEstimateViewModel.
        /// </summary>
        internal async Task StartCopy(ConfigViewModel config)
        {
            if (config.SecureDelete && !config.IsSelectUrlOrImage)
            {
                GAnalyticsHelper.TrackLevelTwoEvent("Copy Process", "General", "Secure delete");
            }

            try
            {
                // Cleared first so that a cancel left over from an earlier run does not abort this
                // one. Setting it also copies the value to every port.
                IsCanceled = false;
                var logger = App.Logger;
                logger.WriteLine("");
                logger.WriteLine("-----------Started-----------");
                logger.WriteLine("");

                #region check mounted devices
                string goneDevices = "";
                // Collects the names of drives that are no longer ready, joined with commas, e.g.
                // "E:\, F:\" for two drives, so that one message lists them all.
                foreach (var port in Ports)
                {
                    if (!port.DriveInfo.IsReady)
                    {
                        if (string.IsNullOrEmpty(goneDevices))
                        {
                            goneDevices = port.DriveInfo.Name;
                        }
                        else
                        {
                            goneDevices = goneDevices + ", " + port.DriveInfo.Name;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(goneDevices))
                {
                    // Returns before IsRunning is set, with the message naming every drive
                    // collected above.
                    System.Windows.MessageBox.Show(MUIUtil.LoadString("IDS_COULD_NOT_FIND_DRIVES").Replace("[DRIVES]", goneDevices));
                    IsCanceled = true;
                    return;
                }
                #endregion

                // Sanitize the config
                if (!config.Santialize())
                {
                    // A failed Santialize check also stops the run before IsRunning is set.
                    System.Windows.MessageBox.Show(MUIUtil.LoadString("IDS_SANTI_CHECK_FAILED"));
                    IsCanceled = true;
                    return;
                }

                // Set only after the drive and config checks pass. The returns after this point
                // rely on the outer finally to clear it.
                IsRunning = true;
                RaisePropertyChanged("StartCancelButtonName");

                OperationEstimateViewModel.StartCycle();

                // Drives marked Ejected stop the run here, after the estimate cycle has already
                // been started.
                if (Ports.Any(i => i.Ejected))
                {
                    System.Windows.MessageBox.Show(MUIUtil.LoadString("IDS_REMOVE_EJECTED_DRIVES"));
                    IsCanceled = true;
                    return;
                }

                // Writing a URL or image source to more than one drive asks for confirmation
                // first; answering No cancels the run.
                if (config.IsSelectUrlOrImage && Ports.Count() > 1)
                {
                    MultipleDisksWarningDialog dialog = new MultipleDisksWarningDialog();
                    dialog.Owner = Application.Current.MainWindow;
                    dialog.Title = "Ellemex USBxCOPY";
                    dialog.ShowDialog();
                    if (dialog.Result == System.Windows.MessageBoxResult.No)
                    {
                        IsCanceled = true;
                        return;
                    }
                }

                // Shows the confirmation dialog if have to format
                if (config.FormatDevice || (!config.IsSelectFolder && config.RootDir != null && !(Path.GetExtension(config.RootDir).Equals(".ISO", StringComparison.OrdinalIgnoreCase))))
                {
                    // The condition above also holds for any non-folder source whose extension is
                    // not .ISO. For example, RootDir "os.img" brings up the warning even with
                    // FormatDevice off, while "os.iso" does not.
                    if (config.ShowFormatWarning)
                    {
                        string drivers = string.Empty;
                        foreach (var item in Ports)
                        {
                            // Builds one line per drive from its volume label and its root without
                            // the trailing backslash, e.g. "DATA (E:)".
                            drivers += item.DriveInfo.VolumeLabel + " (" + item.DriveInfo.Name.TrimEnd('\\') + ")\r\n";
                        }

                        string formatUSBMessage = MUIUtil.LoadString("IDS_FORMAT_USB_MESSAGE");
                        // The secure-delete wording replaces the normal text only for sources
                        // other than URL or image, the same condition used for tracking at the
                        // top.
                        if (config.SecureDelete && !config.IsSelectUrlOrImage)
                        {
                            formatUSBMessage = MUIUtil.LoadString("IDS_SECURE_FORMATE_USB_MESSAGE");
                        }
                        FormatMessageBox dialog = new FormatMessageBox(formatUSBMessage, drivers);
                        dialog.Owner = Application.Current.MainWindow;
                        dialog.Title = "Ellemex USBxCOPY";
                        dialog.ShowDialog();
                        if (dialog.Result == System.Windows.MessageBoxResult.No)
                        {
                            IsCanceled = true;
                            return;
                        }
                    }
                }

                // Download online image file if needed
                if (config.RootDir != null && config.RootDir.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A source starting with http is fetched by the progress dialog. On success,
                    // RootDir and TotalSize switch to the local file, so the later steps treat it
                    // as a local image.
                    var sd = new UXProgressDialog(config.RootDir, config.TotalSize, true);
                    sd.Owner = Application.Current.MainWindow;
                    sd.Title = "Ellemex USBxCOPY";
                    sd.Config = config;
                    sd.ShowDialog();
                    if (!string.IsNullOrEmpty(sd.ImageFilePath))
                    {
                        config.RootDir = sd.ImageFilePath;
                        config.TotalSize = new FileInfo(sd.ImageFilePath).Length;
                    }
                    else
                    {
                        // A zero error code with no file returns without a message; a non-zero
                        // code picks which message is shown.
                        if (sd.Error != 0)
                        {
                            if (sd.Error == 4)
                            {
                                //download failed
                                string raspberryPi = config.IsSelectUrlConsole ? config.PickUrlConsoleCaption : config.PickUrlDesktopCaption;
                                System.Windows.MessageBox.Show(MUIUtil.LoadString("IDS_ERROR_DOWNLOAD").Replace("[RASPBERRY_PI]", raspberryPi), "Ellemex USBxCOPY");
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(MUIUtil.LoadString("IDS_UNZIP_ERROR"), "Ellemex USBxCOPY");
                            }
                        }

                        return;
                    }
                }
                else if (File.Exists(config.RootDir))
                {
                    //compile images
                    string temppath = Path.GetPathRoot(Environment.GetEnvironmentVariable("TEMP"));
                    // Free space is checked on the root of the TEMP drive and must be at least 1.3
                    // times the source size. For example, a 4,000,000,000-byte image needs
                    // 5,200,000,000 bytes free.
                    DriveInfo ds = new DriveInfo(temppath);
                    if (ds.AvailableFreeSpace < config.TotalSize * 1.3)
                    {
                        System.Windows.MessageBox.Show(string.Format(MUIUtil.LoadString("IDS_ERROR_NOT_ENOUGH_SPACE"), temppath));
                        return;
                    }

                    // The extension is lower-cased for the comparisons below. Any other extension,
                    // such as .img, goes on without a dialog.
                    string extension = System.IO.Path.GetExtension(config.RootDir);
                    if (!string.IsNullOrEmpty(extension))
                    {
                        extension = extension.ToLower();
                    }

                    if (extension == ".gz" || extension == ".xz" || extension == ".zip")
                    {
                        //compile local images, show dialog
                        UXProgressDialog dialog = new UXProgressDialog(config.RootDir, config.TotalSize, false);
                        dialog.Owner = Application.Current.MainWindow;
                        dialog.Title = "Ellemex USBxCOPY";
                        dialog.ShowDialog();
                        // The dialog unpacks the archive, and the unpacked file then becomes
                        // RootDir, with its own length as TotalSize.
                        if (!string.IsNullOrEmpty(dialog.ImageFilePath))
                        {
                            config.RootDir = dialog.ImageFilePath;
                            config.TotalSize = new FileInfo(dialog.ImageFilePath).Length;
                        }
                        else
                        {
                            if (dialog.Error != 0)
                            {
                                System.Windows.MessageBox.Show(MUIUtil.LoadString("IDS_UNZIP_ERROR"), "Ellemex USBxCOPY");
                            }

                            return;
                        }
                    }
                    else if (extension == ".iso")
                    {
                        //compile iso, show dialog
                        UXISOProgressDialog dialog = new UXISOProgressDialog(config.RootDir);
                        dialog.Owner = Application.Current.MainWindow;
                        dialog.Title = "Ellemex USBxCOPY";
                        dialog.ShowDialog();

                        // Any non-zero error stops the run, but a message is shown only for codes
                        // below 10.
                        if (dialog.Error != 0)
                        {
                            if (dialog.Error < 10)
                            {
                                System.Windows.MessageBox.Show(MUIUtil.LoadString("IDS_UNZIP_ERROR"), "Ellemex USBxCOPY");
                            }

                            return;
                        }
                    }
                }

                logger.WriteLine("Hash valid. Skipping calculation");

                if (!config.HashCacheValid)
                {
                    logger.WriteLine("Computing hashes");
                    try
                    {
                        IsCalculatingHash = true;
                        await Task.Run(() =>
                        {
                            config.CalculateHash();
                        });
                        logger.WriteLine("Hash calculation completed");
                    }
                    finally
                    {
                        IsCalculatingHash = false;
                    }
                }

                // One TimeStats per drive, keyed by DriveInfo.Name; ToDictionary throws if two
                // ports share a name. Progress<T> posts each report to the synchronization context
                // that was current when it was created, not to the worker that reported it.
                var _stats = Ports.ToDictionary(p => p.DriveInfo.Name, p => new TimeStats());
                IProgress<StatReport> progress = new Progress<StatReport>(b =>
                {
                    _stats[b.DriveLabel].UpdateReport(b);
                });

                // A cancel requested during the dialogs or the hashing stops the run here, before
                // any port starts.
                if (IsCanceled)
                {
                    return;
                }

                // Starts every port at once with the same config. ToList forces all the Start
                // calls to happen before the await.
                var tasks = Ports.Select(i => i.Start(config, OperationEstimateViewModel, progress)).ToList();

                var finishedTask = Task.WhenAll(tasks);
                try
                {
                    // Awaiting rethrows only the first failure, so the catch reads
                    // finishedTask.Exception to reach all of them.
                    await finishedTask;
                }
                catch
                {
                    var exceptions = finishedTask.Exception.InnerExceptions;
                    // Only FormatFailedException messages reach the user; every exception is
                    // written to the log.
                    var errors = string.Join(
                        Environment.NewLine,
                        exceptions
                            .OfType<FormatFailedException>().Select(i => i.UserFriendlyString()));
                    var details = string.Join(Environment.NewLine, exceptions);

                    System.Windows.MessageBox.Show(
                        MUIUtil.LoadString("IDS_ERROR_OCCURED") + Environment.NewLine + MUIUtil.LoadString("IDS_DETAILS") + Environment.NewLine + errors,
                        MUIUtil.LoadString("IDS_OOPS")
                        );
                    logger.WriteLine("Error executing tasks." + Environment.NewLine + details);
                }
                finally
                {
                    // Per-drive stats are logged whether the tasks succeeded or failed.
                    string details = string.Join(Environment.NewLine, _stats.Values);
                    logger.WriteLine(details);
                }
            }
            finally
            {
                var logger = App.Logger;
                logger.WriteLine("");
                logger.WriteLine("-----------Finished-----------");
                logger.WriteLine("");
                // A canceled run restarts the estimate cycle with the current port count.
                // Otherwise the cycle completes with the number of ports not aborted, e.g. 5 ports
                // with 1 aborted gives 4.
                if (IsCanceled)
                {
                    OperationEstimateViewModel.StartCycle();
                    OperationEstimateViewModel.UpdateCount(Ports.Count, null);
                }
                else
                {
                    OperationEstimateViewModel.CompleteCycle(Ports.Count(item => !(item.Aborted)));
                }
                // The IsRunning setter raises IsStartCancelButtonEnabled, and the explicit raise
                // that follows switches the button text back to Start.
                IsRunning = false;
                IsCanceled = false;
                RaisePropertyChanged("StartCancelButtonName");
                GAnalyticsHelper.TrackLevelOneEvent("Copy Process", "General", "Copy finished");
            }
        }


        /// <summary>
        /// async void handler, also called from RefreshDevices with null arguments. It compares the
        /// ready removable drives with allPorts by count only, then adds or removes the difference.
        /// </summary>
        private async void _deviceWatcher_DeviceChanged(object sender, EventArgs e)
        {
            try
            {
                // Held for the whole scan, including the dispatcher work, and released only in the
                // finally.
                await _semaphore.WaitAsync();
                if (DriveInfo.GetDrives().Count() >= 20 && isManyDrivesTipPending)
                { 
                    MessageBox.Show(MUIUtil.LoadString("IDS_LARGE_AMOUNT_DEVICE_TIP"));
                    isManyDrivesTipPending = false;
                }
                // Only removable drives that are ready are counted, so a drive that is still
                // powering up is not seen until a later event.
                var devices = DriveInfo.GetDrives()
                    .Where(i => i.DriveType == DriveType.Removable)
                    .Where(i => i.IsReady)
                        .Select(i => i.Name).ToList();

                // During a run the port list is never changed; a count mismatch is only logged.
                if (IsRunning)
                {
                    // Hub maybe has power delay
                    if (devices.Count() != allPorts.Count())
                    {
                        // If device has changed, maybe some devices was ejected
                        // Exit this event
                        App.Logger.WriteLine("Warning: device changed during format. Ignore this event");
                        return;
                    }
                }
                else
                {
                    // Hub maybe has power delay
                    var diff = devices.Count() - allPorts.Count();
                    // Example: allPorts has 2 entries and 3 drives are ready, so diff is 1 and the
                    // added names are those not already in allPorts. Equal counts do nothing, even
                    // if one drive was swapped for another.
                    if (diff > 0)
                    {
                        var addedchanges = devices.Except(allPorts.Select(p => p.DriveInfo.Name)).ToList();
                        // Disk models are fetched before switching to the dispatcher. Names
                        // missing from the map get "Unknown disk".
                        var models = _deviceWatcher.GetDiskModels();
                        await DispatcherHelper.RunAsync(() =>
                        {
                            foreach (var addeditem in addedchanges.ToList())
                            {
                                if (allPorts.Count > 0 && !EllemexLicenseManager.Instance.GetLimitation(LicenseLimitationId.LicenseLim_USBC_multi_usb, GetLimitation_Flag.NoAdvertising))
                                {
                                    HasMore = true;
                                }

                                // Port labels count up from 1 and go back to 0 only when allPorts
                                // becomes empty, so removing one drive leaves a gap in the
                                // numbering.
                                Interlocked.Add(ref _portNumber, 1);
                                var model = models.ContainsKey(addeditem) ? models[addeditem] : "Unknown disk";
                                allPorts.Add(new PortViewModel(_portNumber.ToString(), new DriveInfo(addeditem), model));

                                // The long cast keeps the product out of int range: 32 * 1024 *
                                // 1024 * 1024 = 34,359,738,368 bytes.
                                long size_32gB = (long)32 * 1024 * 1024 * 1024;
                                // Checks the drive just added. A single drive over 32 GiB narrows
                                // the file system list to exFAT (default) and NTFS, but only if
                                // the list still has more than two entries.
                                if (allPorts.ElementAt(allPorts.Count() - 1).TotalSpace.SizeInBytes > size_32gB)
                                {
                                    //change 3 FS to 2 FS
                                    var window = Application.Current.MainWindow;
                                    if (window != null)
                                    {
                                        var mainVM = window.DataContext as MainViewModel;
                                        if (mainVM != null && mainVM.Config.FileSystems.Count() > 2)
                                        {
                                            mainVM.Config.FileSystems = new ObservableCollection<ObservableEnum<FileSystem>> {
                                                new ObservableEnum<FileSystem>(FileSystem.exFAT, "exFAT -> "+MUIUtil.LoadString("IDS_DEFAULT")),
                                                new ObservableEnum<FileSystem>(FileSystem.NTFS, Model.FileSystem.NTFS.ToString())
                                            };

                                            // NTFS stays selected if it was the choice; any other
                                            // choice, FAT32 included, moves to exFAT.
                                            if (mainVM.Config.TargetFileSystem.Value == FileSystem.NTFS)
                                            {
                                                mainVM.Config.TargetFileSystem = mainVM.Config.FileSystems[1];
                                            }
                                            else
                                            {
                                                mainVM.Config.TargetFileSystem = mainVM.Config.FileSystems[0];
                                            }

                                            mainVM.Config.UpdateFileSystems();
                                        }
                                    }
                                }
                            }

                            // Built as a new collection and announced through "Ports" so the view
                            // rebinds. With HasMore set, only the first port is shown.
                            Ports = new ObservableCollection<PortViewModel>(HasMore ? (new List<PortViewModel> { allPorts[0] }) : allPorts);
                            RaisePropertyChanged("Ports");
                        });
                        return;
                    }
                    else
                    {
                        // Removal checks against all removable drives, ready or not, so a drive
                        // that is present but not ready stays in allPorts.
                        if (diff < 0)
                        {
                            // Find out the removed
                            var ready = DriveInfo.GetDrives()
                                .Where(i => i.DriveType == DriveType.Removable)
                                .Select(i => i.Name);
                            var removed = allPorts.Where(p => !ready.Contains(p.DriveInfo.Name)).ToList();

                            await DispatcherHelper.RunAsync(() =>
                            {
                                removed.ToList().ForEach(r =>
                                    {
                                        allPorts.Remove(r);
                                    });

                                //判断是否数量等于1，决定是否显示more提示框
                                if (allPorts.Count <= 1)
                                {
                                    HasMore = false;
                                }

                                long largeByte = (long)32 * 1024 * 1024 * 1024;
                                // Once no remaining drive exceeds 32 GiB, the three-entry list
                                // with FAT32 as default is restored. The previous selection is
                                // mapped by value to index 1 for NTFS, 2 for exFAT and 0 for
                                // anything else.
                                if (!(allPorts.Any(item => ((item.TotalSpace.SizeInBytes) > largeByte))))
                                {
                                    //拔掉所有大容量的硬盘的时候，防止fat32的释放
                                    //change 2FS to 3FS
                                    var window = Application.Current.MainWindow;
                                    if (window != null)
                                    {
                                        var mainVM = window.DataContext as MainViewModel;
                                        if (mainVM != null && mainVM.Config.FileSystems.Count() == 2)
                                        {
                                            mainVM.Config.FileSystems = new ObservableCollection<ObservableEnum<FileSystem>> {
                                                new ObservableEnum<FileSystem>(FileSystem.FAT32, "FAT32 -> "+MUIUtil.LoadString("IDS_DEFAULT")),
                                                new ObservableEnum<FileSystem>(FileSystem.NTFS, NorveBex.Model.FileSystem.NTFS.ToString()),
                                                new ObservableEnum<FileSystem>(FileSystem.exFAT, Model.FileSystem.exFAT.ToString())
                                            };

                                            if (mainVM.Config.TargetFileSystem.Value == FileSystem.NTFS)
                                            {
                                                mainVM.Config.TargetFileSystem = mainVM.Config.FileSystems[1];
                                            }
                                            else if (mainVM.Config.TargetFileSystem.Value == FileSystem.exFAT)
                                            {
                                                mainVM.Config.TargetFileSystem = mainVM.Config.FileSystems[2];
                                            }
                                            else
                                            {
                                                mainVM.Config.TargetFileSystem = mainVM.Config.FileSystems[0];
                                            }

                                            mainVM.Config.UpdateFileSystems();
                                        }
                                    }
                                }

                                // HasMore is false here whenever allPorts has one or no entries,
                                // so allPorts[0] is read only when there are at least two.
                                Ports = new ObservableCollection<PortViewModel>(HasMore ? (new List<PortViewModel> { allPorts[0] }) : allPorts);
                                RaisePropertyChanged("Ports");
                            });
                        }
                    }
                }
            }
            finally
            {
                await DispatcherHelper.RunAsync(() =>
                {
                    // Resetting the counter when the list is empty gives the next added drive
                    // label 1.
                    if (allPorts.Count == 0)
                    {
                        Interlocked.Exchange(ref _portNumber, 0);
                    }

                    RaisePropertyChanged("ShowTip");
                    // Runs after every scan, including the early returns, so ShowTip and the Start
                    // button follow the current Ports.
                    StartCopyCommand.RaiseCanExecuteChanged();
                });
                _semaphore.Release();
            }
        }

        private int _portNumber;

        /// <summary>
        /// True when the visible Ports list has no entries.
        /// </summary>
        public bool ShowTip { get { return Ports.Count == 0; } }

        private bool _isRunning;
        /// <summary>
        /// The setter raises IsStartCancelButtonEnabled on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return _isRunning;
            }
            set
            {
                Set(ref _isRunning, value);
                RaisePropertyChanged("IsStartCancelButtonEnabled");
            }
        }

        public string StartCancelButtonName
        {
            get
            {
                if (IsRunning)
                {
                    return MUIUtil.LoadString("IDS_CANCEL");
                }
                else
                {
                    return MUIUtil.LoadString("IDS_START");
                }
            }
        }

        /// <summary>
        /// False only while a run is in progress and already canceled, which disables the button
        /// after a cancel until the run ends.
        /// </summary>
        public bool IsStartCancelButtonEnabled
        {
            get
            {
                return !IsRunning || !IsCanceled;
            }
        }

        private bool isCanceled;
        /// <summary>
        /// A change of value is copied to every port in the current Ports list, which under HasMore
        /// holds only the first port.
        /// </summary>
        public bool IsCanceled
        {
            get
            {
                return isCanceled;
            }
            set
            {

                if (isCanceled != value)
                {
                    isCanceled = value;

                    if (Ports != null)
                    {
                        foreach (var port in this.Ports)
                        {
                            port.IsCanceled = value;
                        }
                    }
                    RaisePropertyChanged("IsStartCancelButtonEnabled");
                }
            }
        }

        /// <summary>
        /// Only while idle, the scan is queued to the thread pool so the drive enumeration does not
        /// run on the caller's thread.
        /// </summary>
        public void RefreshDevices()
        {
            if (!IsRunning)
            {
                ThreadPool.QueueUserWorkItem(state =>
                {
                    try
                    {
                        _deviceWatcher_DeviceChanged(null, null);
                    }
                    catch (Exception)
                    {

                    }
                });
            }
        }

        /// <summary>
        /// Each zoom method raises ZoomChanged only when at least one port is shown and a handler
        /// is attached.
        /// </summary>
        public void ZoomIn()
        {
            if (Ports.Count > 0 && ZoomChanged != null)
            {
                ZoomChanged(this, new ZoomEventEventArgs(ZoomCommandType.zoomIn));
            }
        }

        public void ZoomOut()
        {
            if (Ports.Count > 0 && ZoomChanged != null)
            {
                ZoomChanged(this, new ZoomEventEventArgs(ZoomCommandType.zoomOut));
            }
        }

        public void Reset()
        {
            if (Ports.Count > 0 && ZoomChanged != null)
            {
                ZoomChanged(this, new ZoomEventEventArgs(ZoomCommandType.reset));
            }
        }
    }
}
