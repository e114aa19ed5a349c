/*
 * A WPF control that stands for one kind of local backup target, hard disks, removable devices or
 * optical discs, as chosen by the TargetType dependency property. On load it picks an image pair
 * and a caption for that kind. ClickCommand refills LocalDisks by scanning drives, or optical
 * devices through ODDBackupMethods, then sets IsOpen when the list has entries.
 * DeviceSelectedCommand sets CurrentDevice and clears IsOpen. The CurrentDevice setter publishes a
 * BackupTargetSelectedEvent through the Prism event aggregator carrying TargetType and the device,
 * so a valid TargetType must be set before a device is picked.
 */
using BackItUp.Infrastructure.DialogService;
using BackItUp.Infrastructure.Events;
using BackItUp.Theme;
using BackItUp.Infrastructure.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Practices.ServiceLocation;
using System.Windows.Input;
using Alphaleonis.Win32.Filesystem;
using System.IO;
using System.Linq;
using BackItUp.Infrastructure.Helper;
using BackItUp.NLogger;
using BIUCore.Native;
using BIUCore.Migration;
using BIUCore.Models;
using JobTarget = BIUCore.Models.JobTarget;


namespace BackItUp.Modules.Backup.Controls.TargetControls
{
    /// <summary>
    /// LocalDiskTargetUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class LocalDiskTargetUserControl : UserControl, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Resolved once in the constructor from the service locator; if it is null, device changes
        /// still raise PropertyChanged but publish nothing.
        /// </summary>
        private IEventAggregator EventAggregator { get; set; }

        public bool IsLicenseLimited { get; set; } //License 是否达到限制
        public bool NeedToPurchaseUpgrade { get; set; } // 是否需要提醒限制
        /// <summary>
        /// Set by the hosting view; it decides the images and caption in UserControl_Loaded, and
        /// both which loader OnClick runs and whether IsShowDisks allows IsOpen.
        /// </summary>
        public BIUCore.Models.JobTarget TargetType
        {
            get { return (BIUCore.Models.JobTarget)GetValue(TargetTypeProperty); }
            set { SetValue(TargetTypeProperty, value); }
        }
        public static readonly DependencyProperty TargetTypeProperty =
            DependencyProperty.Register("TargetType", typeof(BIUCore.Models.JobTarget), typeof(LocalDiskTargetUserControl));

        private ImageSource image;
        public ImageSource Image
        {
            get { return image; }
            set
            {
                image = value;
                OnPropertyChanged("Image");
            }
        }

        private ImageSource imageOver;
        public ImageSource ImageOver
        {
            get { return imageOver; }
            set
            {
                imageOver = value;
                OnPropertyChanged("ImageOver");
            }
        }

        private string text = string.Empty;
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                OnPropertyChanged("Text");
            }
        }

        private BackupTargetDeviceInfo currentDevice;
        /// <summary>
        /// A change is published only when the new value differs by reference, so choosing the same
        /// device again sends no second event. PropertyChanged is raised before the event is
        /// published.
        /// </summary>
        public BackupTargetDeviceInfo CurrentDevice
        {
            get { return currentDevice; }
            set
            {
                if (currentDevice != value)
                {
                    currentDevice = value;
                    OnPropertyChanged("CurrentDevice");                    

                    // The event arguments are built from the current TargetType and the device
                    // just stored, so subscribers see the already updated value.
                    if (null != EventAggregator)
                    {
                        BackupTargetSelectedEventArgs eventArgs = CreateEventArgs();
                        if (null == eventArgs) return;
                        EventAggregator.GetEvent<BackupTargetSelectedEvent>().Publish(eventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Refilled in place by the loaders through Clear and Add rather than replaced, so bindings
        /// to the same collection instance see each change.
        /// </summary>
        private ObservableCollection<BackupTargetDeviceInfo> loaclDisks = new ObservableCollection<BackupTargetDeviceInfo>();
        /// <summary>
        /// Assigning a new collection raises PropertyChanged; the loaders keep working on whichever
        /// instance is current.
        /// </summary>
        public ObservableCollection<BackupTargetDeviceInfo> LocalDisks
        {
            get { return loaclDisks; }
            set
            {
                loaclDisks = value;
                this.OnPropertyChanged("LocalDisks");
            }
        }

        private bool isOpen;
        /// <summary>
        /// Set to true by OnClick when there are entries to show and back to false once a device is
        /// chosen.
        /// </summary>
        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                this.isOpen = value;
                this.OnPropertyChanged("IsOpen");
            }
        }


        public ICommand ClickCommand { get; private set; }
        public ICommand DeviceSelectedCommand { get; private set; }
        #endregion


        #region CTOR

        /// <summary>
        /// CTOR
        /// </summary>
        public LocalDiskTargetUserControl()
        {
            this.InitializeComponent();

            this.EventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            this.ClickCommand = new DelegateCommand(OnClick);
            this.DeviceSelectedCommand = new DelegateCommand<BackupTargetDeviceInfo>(OnDeviceSelected);

            // The control serves as its own DataContext, so bindings resolve against the
            // properties and commands declared here.
            this.DataContext = this;
        }

        ~LocalDiskTargetUserControl()
        {
        }
        #endregion


        #region Methods

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Any TargetType other than OpticalDisc or RemovableDevices, HardDisks included, falls
            // to the default branch and gets the hard disk images and caption.
            switch (TargetType)
            {
                case JobTarget.OpticalDisc:
                    this.Image = Utilities.Common.ResourceProvider.LoadImageSource("IMG_DiscUnChecked");
                    this.ImageOver = Utilities.Common.ResourceProvider.LoadImageSource("IMG_DiscChecked");
                    this.Text = Utilities.Common.ResourceProvider.LoadString("IDS_OPTICAL_DISC");
                    break;
                case JobTarget.RemovableDevices:
                    this.Image = Utilities.Common.ResourceProvider.LoadImageSource("IMG_ExternalDiskUnChecked");
                    this.ImageOver = Utilities.Common.ResourceProvider.LoadImageSource("IMG_ExternalDiskChecked");
                    this.Text = Utilities.Common.ResourceProvider.LoadString("IDS_REMOVABLE_DEVICES");
                    break;
                default:
                    this.Image = Utilities.Common.ResourceProvider.LoadImageSource("IMG_HardDiskUnChecked");
                    this.ImageOver = Utilities.Common.ResourceProvider.LoadImageSource("IMG_HardDiskChecked");
                    this.Text = Utilities.Common.ResourceProvider.LoadString("IDS_HARD_DISKS");
                    break;
            }
        }

        private void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            
        }
        /// <summary>
        /// 设备选择
        /// </summary>
        private void OnDeviceSelected(BackupTargetDeviceInfo deviceInfo)
        {
            // A null parameter is ignored and leaves both CurrentDevice and IsOpen unchanged.
            if (null == deviceInfo) return;
            this.CurrentDevice = deviceInfo;
            // Cleared after CurrentDevice is set, so the selection event has already been
            // published by this point.
            this.IsOpen = false;
        }

        /// <summary>
        /// Click
        /// </summary>
        private void OnClick()
        {
            // Each click rebuilds the list from scratch, so devices plugged in or removed since
            // the last click show up.
            if (TargetType == JobTarget.OpticalDisc)
            {
                LoadOpticalDiscsInfo();
            }
            else
            {
                LoadHardDisksByDriveType(TargetType);
            }           

            // After LoadHardDisksByDriveType a removable target always has at least its
            // placeholder entry, so IsOpen is set even when no device is connected. A hard disk
            // target with no matching drives stays closed.
            if (IsShowDisks())
            {
                IsOpen = true;
            }
        }

        private bool IsShowDisks()
        {
            bool isShow = false;
            // The three listed cases run the same test; any other TargetType value leaves isShow
            // false and IsOpen is never set.
            switch (TargetType)
            {
                case JobTarget.OpticalDisc: //当有多个光驱时也需要选择
                    isShow = LocalDisks.Count > 0;
                    break;                
                case JobTarget.HardDisks:
                    isShow = LocalDisks.Count > 0;
                    break;
                case JobTarget.RemovableDevices://当没有connect的时候也需要打开
                    isShow = LocalDisks.Count > 0;
                    break;
            }
            return isShow;
        }

        /// <summary>
        /// Load HardDisks Info
        /// </summary>
        private void LoadHardDisksByDriveType(JobTarget type)
        {
            // The JobTarget is mapped to a DriveType once, before the loop, and every drive is
            // compared against it; the finally block uses it as well.
            var jobType = InfrastructureUtility.ConvertToDriveType(type);
            try
            {
                LocalDisks.Clear();
                var drives = Alphaleonis.Win32.Filesystem.DriveInfo.GetDrives();
                if (null == drives)
                {
                    // Thrown inside the try, so it ends up in the catch below and is only logged;
                    // the finally block still runs.
                    throw new OperationCanceledException("No any drives found.");
                }

                for (var idx = 0; idx < drives.Length; idx++)
                {
                    var drive = drives[idx];
                    // Drives that are not ready are skipped, because the later reads of label,
                    // format and sizes depend on a mounted volume.
                    if (null == drive || !drive.IsReady) continue;
                    var rootDirectory = drive.RootDirectory.ToString();
                    if (string.IsNullOrEmpty(rootDirectory)) continue;

                    // The native lookup is the first filter: only roots it reports as Fixed or
                    // Removable go on, so network, CD and other kinds are dropped here.
                    var driveType = ZenraRioInstance.Instance.GetDriverType(rootDirectory);
                    if (driveType != DriveType.Fixed && driveType != DriveType.Removable) continue;

                    // A drive counts as Fixed only when both the native lookup and DriveInfo say
                    // Fixed; any disagreement makes it Removable. For example, native Fixed plus
                    // DriveInfo Removable gives Removable.
                    driveType = driveType ==DriveType.Fixed && drive.DriveType == DriveType.Fixed ? DriveType.Fixed : DriveType.Removable;
                    if (driveType != jobType) continue;
                        // A fixed drive with an empty volume label gets the localized hard disk
                        // caption as a prefix. The name loses its trailing backslash, so label
                        // Data on D:\ becomes Data (D:).
                        var driveLabel = (string.IsNullOrEmpty(drive.VolumeLabel) && driveType == DriveType.Fixed  ? Utilities.Common.ResourceProvider.LoadString("IDS_HARD_DISKS"):string.Empty) + drive.VolumeLabel + " (" + drive.Name.TrimEnd('\\') + ")";

                        // Size is formatted in its largest fitting unit and followed by the
                        // localized free-space word.
                        var freeSpace = ThemeUtility.GetStringForSizeInHighestUnit(drive.AvailableFreeSpace) + " " + Utilities.Common.ResourceProvider.LoadString("IDS_FREE");
                        var deviceInfo = new BackupTargetDeviceInfo()
                        {
                            Text = driveLabel,
                            RootDirectory = rootDirectory,
                            Type = driveType,
                            IsEnabled = drive.IsReady,
                            DriveFormat = drive.DriveFormat,
                            TotalFreeSpace = drive.TotalFreeSpace,
                            TotalSize = drive.TotalSize,
                            VolumeLabel = drive.VolumeLabel,
                            FreeSpace = freeSpace,
                        };

                        // Only Fixed or Removable values reach this point, so every drive that
                        // matches jobType is added by one of these two branches. Only fixed
                        // entries get the warning OSImage.
                        if (driveType == DriveType.Fixed)
                        {
                            deviceInfo.OSImage = (string)Utilities.Common.ResourceProvider.LoadResource("IMG_Path_Warning");
                            deviceInfo.ImagePath = (string)Utilities.Common.ResourceProvider.LoadResource("IMG_Path_SmallimageDiskNormal");
                            deviceInfo.HoverImagePath = (string)Utilities.Common.ResourceProvider.LoadResource("IMG_Path_SmallimageDiskSelected");
                            LocalDisks.Add(deviceInfo);
                        }
                        else if (driveType == DriveType.Removable)
                        {
                            deviceInfo.ImagePath = (string)Utilities.Common.ResourceProvider.LoadResource("IMG_Path_SmallimageExternalDiskNormal");
                            deviceInfo.HoverImagePath = (string)Utilities.Common.ResourceProvider.LoadResource("IMG_Path_SmallimageExternalDiskSelected");
                            LocalDisks.Add(deviceInfo);
                        }
                    
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("LoadHardDisksInfo Failed", ex);
            }
            finally
            {
                // Runs even after an exception, so a removable target with nothing found, or a
                // failed scan, still gets the disabled placeholder entry.
                if (jobType == DriveType.Removable && LocalDisks.Count <= 0)
                {
                    LocalDisks.Add(CreateNoneRemovableDrive());
                }
            }
        }

        /// <summary>
        /// Builds the disabled placeholder for a removable target with no connected device. It has
        /// empty strings and zero sizes, so it carries no usable root directory.
        /// </summary>
        private BackupTargetDeviceInfo CreateNoneRemovableDrive()
        {
            return new BackupTargetDeviceInfo()
            {
                Text = Utilities.Common.ResourceProvider.LoadString("IDS_NO_CONNECTED_DEVICE"),
                RootDirectory = "",
                Type = DriveType.Removable,
                IsEnabled = false,
                DriveFormat = string.Empty,
                TotalFreeSpace = 0,
                TotalSize = 0,
                VolumeLabel = "",
                ImagePath = (string)Utilities.Common.ResourceProvider.LoadResource("IMG_Path_SmallimageExternalDiskNormal"),
                HoverImagePath = (string)Utilities.Common.ResourceProvider.LoadResource("IMG_Path_SmallimageExternalDiskSelected"),
                FreeSpace = string.Empty,
            };
        }

        /// <summary>
        /// Load OpticalDiscs Info
        /// </summary>
        private void LoadOpticalDiscsInfo()
        {
            try
            {
                LocalDisks.Clear();

                // A fixed buffer of 26 entries is passed with its capacity; GetDevices returns how
                // many it filled, and only that many are read below.
                BIUCore.Native.DeviceInfo[] devices = new BIUCore.Native.DeviceInfo[26];
                int total = ODDBackupMethods.GetDevices(devices, 26);

                // Zero or a negative result adds one disabled, non-writeable placeholder, which
                // keeps LocalDisks non-empty so IsShowDisks still allows IsOpen.
                if (total <= 0)
                {
                    LocalDisks.Add(new BackupTargetSCSIDeviceInfo()
                    {
                        Text =  Utilities.Common.ResourceProvider.LoadString("IDS_NO_CONNECTED_OPTICAL_DEVICE"),
                        Type = DriveType.CDRom,
                        IsEnabled = false,
                        IsWriteable = false,
                        ImagePath = Utilities.Common.ResourceProvider.LoadString("IMG_Path_SmallimageMediaNormal"),
                        HoverImagePath = Utilities.Common.ResourceProvider.LoadString("IMG_Path_SmallimageMediaSelected"),
                    });
                }
                else
                {
                    for (int index = 0; index < total; index++)
                    {
                        var device = devices[index];

                        LocalDisks.Add(new BackupTargetSCSIDeviceInfo()
                        {
                            Text = device.Name,
                            RootDirectory = device.Drive + ":" + "\\",
                            Type = DriveType.CDRom,
                            IsEnabled = true,
                            IsWriteable = true,
                            ImagePath = Utilities.Common.ResourceProvider.LoadString("IMG_Path_SmallimageMediaNormal"),
                            HoverImagePath = Utilities.Common.ResourceProvider.LoadString("IMG_Path_SmallimageMediaSelected"),
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // If the failure happens after Clear, LocalDisks may be empty or partly filled,
                // and IsShowDisks then decides on whatever count remains.
                LogHelper.UILogger.Error("LoadOpticalDiscsInfo", ex);
            }
        }
        
        /// <summary>
        /// Fills LocalDisks from Helper.LoadUIOpticalDiscsInfo and adds a disabled placeholder with
        /// a different caption when that source returns nothing.
        /// </summary>
        private void LoadOpticalDiscsInfoEX()
        {
            LocalDisks.Clear();
            var discs = Helper.LoadUIOpticalDiscsInfo().ToList();
            discs.ForEach(disc => {
                LocalDisks.Add(disc);
            });
            if (LocalDisks.Count <= 0)
            {
                LocalDisks.Add(new BackupTargetSCSIDeviceInfo()
                {
                    Text = Utilities.Common.ResourceProvider.LoadString("IDS_NO_CONNECTED_VERBATIM_OPTICAL_DEVICE"),
                    Type = DriveType.CDRom,
                    IsEnabled = false,
                    IsWriteable = false,
                    ImagePath = Utilities.Common.ResourceProvider.LoadString("IMG_Path_SmallimageMediaNormal"),
                    HoverImagePath = Utilities.Common.ResourceProvider.LoadString("IMG_Path_SmallimageMediaSelected"),
                });
            }
            
        }

        /// <summary>
        /// Builds a new argument object on each call from the current TargetType and CurrentDevice;
        /// CurrentDevice is never null here when reached from OnDeviceSelected.
        /// </summary>
        private BackupTargetSelectedEventArgs CreateEventArgs()
        { 
            return new BackupTargetSelectedEventArgs()
            {
                JobTarget = TargetType,
                BackupTargetDeviceInfo = CurrentDevice,
            };
        }

        #endregion

        #region Implements INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name only when a handler is attached; callers pass
        /// the property name as a literal string.
        /// </summary>
        protected virtual void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
