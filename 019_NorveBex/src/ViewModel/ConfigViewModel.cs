/*
 * Backs the settings screen of a USB copy tool: it holds the chosen source (a folder, a disk
 * image, an ISO or a download address), the format and copy options, and the counts of successful
 * and failed copies. The Set* methods and the pick commands switch the source, update the size and
 * count figures, clear the hash cache and store the path in Settings. Most option setters write
 * straight to Settings.Default and save, and the constructor either restores those values or
 * writes the defaults back. CalculateHash builds the per-file checksums for folder sources, and
 * BatchReporter receives each copy result to keep the failure figure and its percentage current.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Ellemex.Duplicate.Helper;
using Ellemex.License;
using NorveBex.Model;
using NorveBex.EllemexLicenseWrapper;
using NorveBex.Properties;
using NorveBex.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace NorveBex.ViewModel
{
    public class ConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// Initial label; Santialize rejects it once it is blank, longer than 11 characters or
        /// holds a character that is invalid in a file name.
        /// </summary>
        private string _volumeLabel = "Ellemex USB";

        /// <summary>
        /// Used once in the constructor to count the USB ports shown through USBPort.
        /// </summary>
        private readonly UsbUtil _usbUtil = new UsbUtil();
        #region RASPBIAN
        /// <summary>
        /// SetUrl compares an incoming path against the desktop address; any other address is
        /// treated as this console one.
        /// </summary>
        private const string DownloadUrlConsole = "https://downloads.raspberrypi.org/raspbian_lite_latest";
        private const string DownloadUrlDesktop = "https://downloads.raspberrypi.org/raspbian_latest";
        #endregion
        private int _usbPort;
        public int USBPort { get => _usbPort; set => Set(ref _usbPort, value); }
        public string VolumeLable
        {
            get => _volumeLabel;
            set => Set(ref _volumeLabel, value);
        }

        /// <summary>
        /// Size of the selected source in megabytes, formatted with two decimals, or "..." while a
        /// folder scan runs.
        /// </summary>
        private string _memroyRequirement = "0";
        public string MemoryRequirement
        {
            get => _memroyRequirement;
            set => Set(ref _memroyRequirement, value);
        }
        private string _fileCount = "0";
        public string FileCount
        {
            get => _fileCount;
            set => Set(ref _fileCount, value);
        }
        private string _folderCount = "0";
        public string FolderCount
        {
            get => _folderCount;
            set => Set(ref _folderCount, value);
        }

        #region FormatOptions

        /// <summary>
        /// Each option field below uses the saved value only when auto-save is on, and otherwise a
        /// fixed default; the constructor then writes those defaults back into Settings.
        /// </summary>
        private bool _formatDevice = Settings.Default.IsAutoSaveSettingOn ? Settings.Default.IsFormatChecked : true;
        public bool FormatDevice
        {
            get => _formatDevice;
            // Every change is saved to Settings at once, so the choice survives a restart whenever
            // auto-save is on.
            set { Set(ref _formatDevice, value); Settings.Default.IsFormatChecked = value; Settings.Default.Save(); }
        }

        private bool fullFormat = Settings.Default.IsAutoSaveSettingOn ? Settings.Default.IsFullFormat : false;
        public bool FullFormat { 
            get => fullFormat;
            set { Set(ref fullFormat, value); Settings.Default.IsFullFormat = value; Settings.Default.Save(); }
        }

        private bool quickFormat = Settings.Default.IsAutoSaveSettingOn ? Settings.Default.IsQuickFormat : false;
        public bool QuickFormat { 
            get => quickFormat;
            set { Set(ref quickFormat, value); Settings.Default.IsQuickFormat = value; Settings.Default.Save(); }
        }

        private bool _secureDelete = Settings.Default.IsAutoSaveSettingOn ? Settings.Default.IsSecureDeleteChecked : false;
        public bool SecureDelete
        {
            get => _secureDelete;
            set { Set(ref _secureDelete, value); Settings.Default.IsSecureDeleteChecked = value; Settings.Default.Save(); }
        }

        private bool _showFormatWarning = Settings.Default.IsAutoSaveSettingOn ? Settings.Default.IsShowWarningChecked : true;
        public bool ShowFormatWarning
        {
            get => _showFormatWarning;
            set { Set(ref _showFormatWarning, value); Settings.Default.IsShowWarningChecked = value; Settings.Default.Save(); }
        }
        private SecureDeleteAlgorithm secureDeleteAlgorithm;
        public SecureDeleteAlgorithm SecureDeleteAlgorithm { get => secureDeleteAlgorithm; set => Set(ref secureDeleteAlgorithm, value); }
        #endregion

        private string _productName;
        public string ProductName { get => _productName; set => Set(ref _productName, value); }

        private bool _verify = Settings.Default.IsAutoSaveSettingOn ? Settings.Default.IsVerifyDataChecked : true;
        public bool Verify
        {
            get => _verify;
            set { Set(ref _verify, value); Settings.Default.IsVerifyDataChecked = value; Settings.Default.Save(); }
        }

        private bool _copyFiles = Settings.Default.IsAutoSaveSettingOn ? Settings.Default.IsCopyFileChecked : true;
        public bool CopyFiles
        {
            get => _copyFiles;
            set { Set(ref _copyFiles, value); Settings.Default.IsCopyFileChecked = value; Settings.Default.Save(); }
        }

        /// <summary>
        /// Select folder
        /// </summary>
        public ICommand PickFolderCommand { get; }
        /// <summary>
        /// Read from the license manager each time it is bound; nothing here caches it.
        /// </summary>
        public bool DownloadOSAvailable => EllemexLicenseManager.Instance.GetLimitation(LicenseLimitationId.LicenseLim_EllemexIAM_Allowed, GetLimitation_Flag.NoAdvertising);

        /// <summary>
        /// Localized captions carry a placeholder token that is replaced with the display text
        /// before binding.
        /// </summary>
        public string PickFileCaption => MUIUtil.LoadString("IDS_SELECT_SOURCE_FILE").Replace("[RASPBERRY_PI_OS]", "Raspberry Pi OS");
        public string PickUrlConsoleCaption => "Raspbian Buster Lite";
        public string PickUrlConsoleTooltip => MUIUtil.LoadString("IDS_MENU_ITEM_TOOLTIP").Replace("[RASPBERRY_PI]", PickUrlConsoleCaption);
        public string PickUrlDesktopCaption => "Raspbian Buster";
        public string PickUrlDesktopTooltip => MUIUtil.LoadString("IDS_MENU_ITEM_TOOLTIP").Replace("[RASPBERRY_PI]", PickUrlDesktopCaption);
        public string PickUrlFileCaption => MUIUtil.LoadString("IDS_SELECT_URL_FILE").Replace("[RASPBERRY_PI_OS]", "Raspberry Pi OS");
        public ICommand PickFileCommand { get; }
        public ICommand PickOSCommand { get; }
        public ICommand PickUrlCommandConsole { get; }
        public ICommand PickUrlCommandDesktop { get; }
        public ICommand ClearFileCommand { get; }
        public ICommand ResetFolderCommand { get; }

        /// <summary>
        /// Holds three choices; FAT32 is first and is the one picked when auto-save is off.
        /// </summary>
        public ObservableCollection<ObservableEnum<FileSystem>> FileSystems { get; set; }
        private ObservableEnum<FileSystem> _targetFileSystem;
        public ObservableEnum<FileSystem> TargetFileSystem
        {
            get => _targetFileSystem;
            // Stores the enum value of the selected entry, so the constructor can later match it
            // back to an item of FileSystems.
            set { Set(ref _targetFileSystem, value) ; Settings.Default.FormatFileSystem = value.Value; Settings.Default.Save(); }

        }

        /// <summary>
        /// Starts with an empty map so the tooltip binds to something before CalculateHash runs.
        /// </summary>
        private ToolTipViewModel _checkSums = new ToolTipViewModel(new Dictionary<FileInfo, string>());
        public ToolTipViewModel CheckSums
        {
            get => _checkSums;
            set => Set(ref _checkSums, value);
        }

        /// <summary>
        /// Updated only through Interlocked, and read by SuccessCopy without change notification of
        /// its own, so ReportCounts raises it.
        /// </summary>
        int _successCopy = 0;
        public int SuccessCopy { get => _successCopy; }

        public ICommand ResetCountCommand { get; }
        /// <summary>
        /// Display text for failures, such as "1 (25%)"; BatchReporter and ResetCountCommand
        /// rebuild it from _faltyCopy.
        /// </summary>
        public string FaltyCopy { get; set; }

        private int _faltyCopy = 0;
        public long TotalSize { get => _totalSize; set => Set(ref _totalSize, value); }

        private long _totalSize;

        private string _rootDir;
        public string RootDir { get => _rootDir; set => Set(ref _rootDir, value); }

        /// <summary>
        /// Progress&lt;T&gt; posts each report to the synchronization context captured when this
        /// view model is constructed.
        /// </summary>
        public IProgress<FormatStatus> BatchReporter { get; }

        private bool isSelectFolder;
        public bool IsSelectFolder { get => isSelectFolder; set => Set(ref isSelectFolder, value); }
        private bool isSelectISO;
        public bool IsSelectISO { get => isSelectISO; set => Set(ref isSelectISO, value); }
        private bool isSelectImage;
        /// <summary>
        /// Raises IsSelectUrlOrImage as well, since that property is computed from this flag and
        /// the two URL flags.
        /// </summary>
        public bool IsSelectImage { get => isSelectImage; 
            set { 
                if (isSelectImage != value)
                {
                    isSelectImage = value;
                    RaisePropertyChanged(nameof(IsSelectImage));
                    RaisePropertyChanged(nameof(IsSelectUrlOrImage));
                }
            } 
        }
        private bool isSelectUrlConsole;
        public bool IsSelectUrlConsole { get => isSelectUrlConsole; 
            set 
            { 
                if (isSelectUrlConsole != value)
                {
                    isSelectUrlConsole = value;
                    RaisePropertyChanged(nameof(IsSelectUrlConsole));
                    RaisePropertyChanged(nameof(IsSelectUrlOrImage));
                }
            } 
        }
        private bool isSelectUrlDesktop;
        public bool IsSelectUrlDesktop { get => isSelectUrlDesktop; 
            set 
            {
                if (isSelectUrlDesktop != value)
                {
                    isSelectUrlDesktop = value;
                    RaisePropertyChanged(nameof(IsSelectUrlDesktop));
                    RaisePropertyChanged(nameof(IsSelectUrlOrImage));
                }
            } 
        }
        /// <summary>
        /// Has no backing field, so it changes only through the notifications raised by the three
        /// setters above.
        /// </summary>
        public bool IsSelectUrlOrImage => isSelectImage || isSelectUrlConsole || isSelectUrlDesktop;
        /// <summary>
        /// Folders and ISO need the file system choose (exFAT, NTFS, FAT32, ext4...).
        /// </summary>
        public bool IsSelectFolderOrISO => isSelectFolder || isSelectISO;

        private Dictionary<FileInfo, string> _hash;

        /// <summary>
        /// Cleared by each Set* method, so CalculateHash recomputes after any change of source.
        /// </summary>
        public bool HashCacheValid { get; private set; }

        /// <summary>
        /// Wraps _hash in a new read-only view on every read; it reflects whatever CalculateHash
        /// last stored.
        /// </summary>
        public ReadOnlyDictionary<FileInfo, string> Hash =>
            new ReadOnlyDictionary<FileInfo, string>(_hash);

        private bool _automaticallyEject = Settings.Default.IsAutoSaveSettingOn ? Settings.Default.IsAutoEjectChecked : false;

        public bool AutomaticallyEject
        {
            get => _automaticallyEject;
            set { Set(ref _automaticallyEject, value); Settings.Default.IsAutoEjectChecked = value; Settings.Default.Save(); }
        }

        public ConfigViewModel()
        {
            FileSystems = new ObservableCollection<ObservableEnum<FileSystem>>()
            {
                new ObservableEnum<FileSystem>(FileSystem.FAT32, $"FAT32 -> {MUIUtil.LoadString("IDS_DEFAULT")}"),
                new ObservableEnum<FileSystem>(FileSystem.NTFS, $"NTFS"),
                new ObservableEnum<FileSystem>(FileSystem.exFAT, $"exFAT"),
            };

            // With auto-save on, the saved file system is matched against the list; if none of the
            // three entries matches, TargetFileSystem stays null.
            if (Settings.Default.IsAutoSaveSettingOn)
            {
                //load file system
                for (var i = 0; i < FileSystems.Count(); i++)
                {
                    if (FileSystems[i].Value == Settings.Default.FormatFileSystem)
                    {
                        TargetFileSystem = FileSystems[i];
                        break;
                    }
                }
            }
            else
            {
                // With auto-save off, FAT32 and the default option values are written into
                // Settings so the stored state matches what the screen shows.
                TargetFileSystem = FileSystems[0];

                Settings.Default.IsFormatChecked = FormatDevice;
                Settings.Default.FormatFileSystem = TargetFileSystem.Value;
                Settings.Default.IsSecureDeleteChecked = SecureDelete;
                Settings.Default.IsShowWarningChecked = ShowFormatWarning;
                Settings.Default.IsVerifyDataChecked = Verify;
                Settings.Default.IsCopyFileChecked = CopyFiles;
                Settings.Default.IsAutoEjectChecked = AutomaticallyEject;
                Settings.Default.Save();
            }

            PickFolderCommand = new RelayCommand(async () => {
                GAnalyticsHelper.TrackLevelOneEvent("Main screen", "General", "Select source folder");
                // Folder picker allowing one existing file-system folder; a cancelled dialog
                // changes nothing.
                using (var fsd = new CommonOpenFileDialog
                {
                    Multiselect = false,
                    IsFolderPicker = true,
                    AllowNonFileSystemItems = false,
                    EnsurePathExists = true,
                    Title = MUIUtil.LoadString("IDS_SELECT_FOLDER")
                })
                {
                    if (fsd.ShowDialog() == CommonFileDialogResult.Ok)
                    {
                        SetFolder(fsd.FileName);
                    }
                }
            }, false);
            PickUrlCommandConsole = new RelayCommand(async () =>
            {
                GAnalyticsHelper.TrackLevelOneEvent("Main screen", "General", "Clicked 'Create Raspberry Pi OS' button and browse an image file");

                SetUrl(DownloadUrlConsole);
            }, false);

            PickUrlCommandDesktop = new RelayCommand(async () =>
            {
                GAnalyticsHelper.TrackLevelOneEvent("Main screen", "General", "Clicked 'Create Raspberry Pi OS' button and browse an image file");

                SetUrl(DownloadUrlDesktop);
            }, false);

            PickFileCommand = new RelayCommand(async () =>
            {
                GAnalyticsHelper.TrackLevelOneEvent("Main screen", "General", "Clicked 'Create Raspberry Pi OS' button and browse an image file");

                // Image picker filters for raw .img files and .zip, .gz or .xz archives; the
                // choice goes to SetImage, which forces CopyFiles on.
                using (CommonOpenFileDialog dlg = new CommonOpenFileDialog
                {
                    Multiselect = false,
                    IsFolderPicker = false,
                    AllowNonFileSystemItems = false,
                    EnsurePathExists = true,
                    Title = MUIUtil.LoadString("IDS_SELECT_IMAGE")
                })
                {
                    dlg.Filters.Add(new CommonFileDialogFilter("img", "*.img"));
                    dlg.Filters.Add(new CommonFileDialogFilter("Archive File(*.zip;*.gz;*.xz)", "*.zip;*.gz;*.xz"));

                    if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
                    {
                        SetImage(dlg.FileName);
                    }
                }
                
            }, false);
            PickOSCommand = new RelayCommand(async () =>
            {
                GAnalyticsHelper.TrackLevelOneEvent("Main screen", "General", "Clicked 'ISO to USB' button and browse an iso file");

                using (CommonOpenFileDialog dlg = new CommonOpenFileDialog
                {
                    Multiselect = false,
                    IsFolderPicker = false,
                    AllowNonFileSystemItems = false,
                    EnsurePathExists = true,
                    Title = MUIUtil.LoadString("IDS_SELECT_ISO")
                })
                {
                    dlg.Filters.Add(new CommonFileDialogFilter("Disc image(*.iso)", "*.iso"));

                    if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
                    {
                        SetISO(dlg.FileName);
                    }
                }
            }, false);

            // Opens the source through the shell; any failure of Process.Start, such as a missing
            // path, is swallowed.
            ShowFolderCommand = new RelayCommand(() =>
            {
                try
                {
                    Process.Start(RootDir);
                }
                catch
                {
                    // ignored
                }
            }, () => (IsSelectFolder && Directory.Exists(RootDir)) || (!IsSelectFolder && File.Exists(RootDir)), true);
            // Returns the screen to "no source": counts go back to "0", RootDir is cleared and
            // every selection flag drops.
            ResetFolderCommand = new RelayCommand(() =>
            {
                FileCount = "0";
                FolderCount = "0";
                MemoryRequirement = "0";
                RootDir = null;
                IsSelectFolder = false;
                IsSelectISO = false;
                IsSelectImage = false;
                IsSelectUrlConsole = false;
                IsSelectUrlDesktop = false;
                RaisePropertyChanged(nameof(IsSelectFolderOrISO));
            }, () => (IsSelectFolder && Directory.Exists(RootDir)) || (!IsSelectFolder && (File.Exists(RootDir) || (RootDir != null && RootDir.StartsWith("http")))));


            // Zeroes both counters atomically, then rebuilds the failure text, which is plain "0"
            // after a reset.
            ResetCountCommand = new RelayCommand(() =>
            {
                Interlocked.Exchange(ref _faltyCopy, 0);
                Interlocked.Exchange(ref _successCopy, 0);
                FaltyCopy = _faltyCopy.ToString();
                ReportCounts();
            }, false);
            BatchReporter = new Progress<FormatStatus>(b =>
            {
                // Percentage is failures over all results so far; with 1 failure and 3 successes,
                // 1 / 4 * 100 = 25, formatted "25.00", trimmed to "25", giving "1 (25%)".
                if (b == FormatStatus.Failed)
                {
                    Interlocked.Add(ref _faltyCopy, 1);
                    FaltyCopy = _faltyCopy.ToString();
                    if (_faltyCopy != 0)
                        FaltyCopy += " (" + ((_faltyCopy * 1.0 / (_faltyCopy + _successCopy)) * 100).ToString("0.00").TrimEnd('0').TrimEnd('.') + "%)";
                }
                else
                {
                    // A success only lowers the failure share, so the text is rebuilt only when at
                    // least one failure exists; with none it keeps its current value.
                    Interlocked.Add(ref _successCopy, 1);
                    if (_faltyCopy != 0)
                    {
                        FaltyCopy = _faltyCopy.ToString();
                        FaltyCopy += " (" + ((_faltyCopy * 1.0 / (_faltyCopy + _successCopy)) * 100).ToString("0.00").TrimEnd('0').TrimEnd('.') + "%)";
                    }
                }
                ReportCounts();
            });
            // Counted once at construction; ports attached later are not reflected here.
            USBPort = _usbUtil.GetUsbPorts().Count();
            ProductName = "USBxCOPY";
        }
        /// <summary>
        /// Async void: callers cannot await it; the figures show "..." until the thread-pool scan
        /// below finishes.
        /// </summary>
        public async void SetFolder(string path)
        {
            HashCacheValid = false;
            FileCount = "...";
            FolderCount = "...";
            MemoryRequirement = "...";
            // The recursive walk and size sum run off the UI thread; the displayed figures are
            // then set back through the dispatcher.
            await Task.Run(async () =>
            {
                try
                {
                    var folder = new DirectoryInfo(path);
                    var files = FileUtil.RecursiveGetFiles(folder).ToList();
                    _totalSize = files.Sum(i => i.Length);
                    var folders = FileUtil.RecursiveGetFolders(folder);

                    await DispatcherHelper.RunAsync(() =>
                    {
                        // Bytes to megabytes: 5,242,880 bytes / 1024 / 1024 gives "5.00".
                        MemoryRequirement = (_totalSize / 1024.0 / 1024.0).ToString("F2");
                        FileCount = files.Count.ToString();
                        FolderCount = folders.Count().ToString();
                    });

                    RootDir = folder.FullName;
                    // Other view models receive the total size in bytes through the messenger once
                    // the scan succeeds.
                    MessengerInstance.Send(_totalSize);
                    IsSelectFolder = true;
                    IsSelectISO = false;
                    IsSelectImage = false;
                    IsSelectUrlConsole = false;
                    IsSelectUrlDesktop = false;
                    Settings.Default.RootDir = RootDir;
                    RaisePropertyChanged(nameof(RootDir));
                    Settings.Default.Save();
                    RaisePropertyChanged(nameof(IsSelectFolderOrISO));
                }
                catch (Exception e)
                {
                    // On any failure during the scan the figures return to "0" and an error box
                    // shows the exception message; RootDir and the flags keep their old values.
                    await DispatcherHelper.RunAsync(() =>
                    {
                        FileCount = "0";
                        FolderCount = "0";
                        MemoryRequirement = "0";
                    });

                    MessageBox.Show(string.Format(MUIUtil.LoadString("IDS_ERROR_OPENING_FOLDER"), e.Message),
                        MUIUtil.LoadString("IDS_OOPS"));
                }
            });
        }
        /// <summary>
        /// Synchronous, unlike SetFolder: a single file counts as one file and no folders, and its
        /// length gives the size.
        /// </summary>
        public void SetImage(string path)
        {
            HashCacheValid = false;
            FileCount = "1";
            FolderCount = "0";
            RootDir = path;
            // FileInfo.Length throws if the file is missing, so callers should pass an existing
            // path, as SetPath does.
            _totalSize = new FileInfo(RootDir).Length;
            MemoryRequirement = ((_totalSize / 1024.0) / 1024.0).ToString("F2");
            IsSelectFolder = false;
            IsSelectISO = false;
            IsSelectImage = true;
            IsSelectUrlConsole = false;
            IsSelectUrlDesktop = false;
            // Image and ISO sources always turn copying on, which also saves that choice to
            // Settings.
            CopyFiles = true;
            Settings.Default.RootDir = RootDir;
            RaisePropertyChanged(nameof(RootDir));
            Settings.Default.Save();
            RaisePropertyChanged(nameof(IsSelectFolderOrISO));
        }

        public void SetISO(string path)
        {
            HashCacheValid = false;
            FileCount = "1";
            FolderCount = "0";
            RootDir = path;
            _totalSize = new FileInfo(RootDir).Length;
            MemoryRequirement = ((_totalSize / 1024.0) / 1024.0).ToString("F2");
            IsSelectFolder = false;
            IsSelectISO = true;
            IsSelectImage = false;
            IsSelectUrlConsole = false;
            IsSelectUrlDesktop = false;
            CopyFiles = true;
            Settings.Default.RootDir = RootDir;
            RaisePropertyChanged(nameof(RootDir));
            Settings.Default.Save();
            RaisePropertyChanged(nameof(IsSelectFolderOrISO));
        }

        /// <summary>
        /// Size is unknown for a download, so the requirement shows "0" and _totalSize keeps its
        /// previous value.
        /// </summary>
        public void SetUrl(string path)
        {
            HashCacheValid = false;
            FileCount = "1";
            FolderCount = "0";
            FolderCount = "0";
            MemoryRequirement = "0";
            RootDir = path;
            IsSelectFolder = false;
            IsSelectISO = false;
            IsSelectImage = false;
            // Only an exact match with the desktop address selects the desktop flag; every other
            // address selects the console flag.
            if (path == DownloadUrlDesktop)
            {
                IsSelectUrlConsole = false;
                IsSelectUrlDesktop = true;
            } 
            else
            {
                IsSelectUrlConsole = true;
                IsSelectUrlDesktop = false;
            }
            
            CopyFiles = true;
            Settings.Default.RootDir = path;
            RaisePropertyChanged(nameof(RootDir));
            Settings.Default.Save();
            RaisePropertyChanged(nameof(IsSelectFolderOrISO));
        }
        /// <summary>
        /// Routes a stored or typed path: an http prefix (any case) goes first, then an existing
        /// directory, then an existing file; a path matching none does nothing.
        /// </summary>
        public void SetPath(string path)
        {
            if (path.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
                SetUrl(path);
            else if (Directory.Exists(path))
                SetFolder(path);
            else if (File.Exists(path))
            {
                // The extension test ignores case, so "disk.iso" and "DISK.ISO" both go to SetISO;
                // every other existing file goes to SetImage.
                if (String.Equals(Path.GetExtension(path), ".ISO", StringComparison.OrdinalIgnoreCase))
                    SetISO(path);
                else
                    SetImage(path);
            }
        }

        /// <summary>
        /// Re-raises both properties so bindings re-read the list and the current selection, for
        /// example after the localized captions change.
        /// </summary>
        public void UpdateFileSystems()
        {
            RaisePropertyChanged(nameof(FileSystems));
            RaisePropertyChanged(nameof(TargetFileSystem));
        }

        public void CalculateHash()
        {
            var logger = App.Logger;

            // Hashing applies only to folder sources and runs at most once per selection, until a
            // Set* method clears HashCacheValid.
            if (HashCacheValid || !IsSelectFolder)
            {
                return;
            }

            // Runs on the calling thread and reads every file under RootDir, so its cost grows
            // with the folder size.
            _hash = RootDir != null ? HashUtil.CalculateSha256Dictionary(new DirectoryInfo(RootDir)) : HashUtil.CalculateSha256Dictionary(null);

            HashCacheValid = true;
            // A new tooltip model is built so the bound checksum view receives a change
            // notification.
            CheckSums = new ToolTipViewModel(_hash);
        }

        public ICommand ShowFolderCommand { get; }


        public bool Santialize()
        {
                   
             // The label must be 1 to 11 characters, not blank, and free of invalid file-name
             // characters; "MY USB DRIVE" fails with 12 characters.
             if(VolumeLable.Any(i=> Path.GetInvalidFileNameChars().Contains(i))|| VolumeLable.Length>11 || string.IsNullOrWhiteSpace(VolumeLable))
            {
                return false;
            }

            else if (CopyFiles && IsSelectFolder ||IsSelectImage ||isSelectISO)
            {
                if (!Directory.Exists(RootDir) && !File.Exists(RootDir))
                {
                    return false;
                }
                // The attributes decide whether RootDir is checked as a directory or as a file, so
                // it must exist in the form its attributes report.
                if ((File.GetAttributes(RootDir) & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    if (!Directory.Exists(RootDir))
                    {
                        return false;
                    }

                }
                else
                {
                    if (!File.Exists(RootDir))
                    {
                        return false;
                    }

                }
            }


                
                
          
            // URL sources, and folder sources with copying off, reach this point without any path
            // check.
            return true;
        }
        /// <summary>
        /// FaltyCopy is an auto-property and SuccessCopy reads the field directly, so neither
        /// raises change notification on its own; this method does it for both.
        /// </summary>
        private void ReportCounts()
        {
            RaisePropertyChanged(nameof(FaltyCopy));
            RaisePropertyChanged(nameof(SuccessCopy));
        }
    }
}
