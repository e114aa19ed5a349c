/*
 * Lets the user pick a backup target drive. Four buttons choose a drive kind, SelectItem fills
 * listBoxDrives with that kind's ready drives, and picking an entry records its root and free
 * space before raising DeviceSelected. JobTargetType links the two steps: it is set when a kind is
 * chosen and is what DeviceSelected hands to subscribers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BackItUp.Infrastructure.Navigation;
using BIUCore.Models;

namespace BackItUp.Modules.Backup.Controls
{
    /// <summary>
    /// The target kinds (fixed, optical, removable, network drives): choosing a kind lists its ready drives,
    /// choosing a drive makes its root the selected target path and raises DeviceSelected.
    /// </summary>
    public partial class UserControlTargets : UserControl
    {
        private BackupNaviInfo naviInfo;

        public UserControlTargets()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Carries only the drive kind; subscribers read the chosen drive from SelectedTargetPath
        /// and SelectedTargetSize.
        /// </summary>
        public event Action<JobTarget> DeviceSelected;

        public JobTarget JobTargetType { get; set; }

        /// <summary>
        /// Empty until a drive is picked, and keeps the last pick when another kind is listed
        /// afterwards.
        /// </summary>
        public string SelectedTargetPath { get; private set; } = string.Empty;

        public long SelectedTargetSize { get; private set; }

        /// <summary>The ready optical drives of this computer.</summary>
        public IEnumerable<SCSIDeviceInfo> OpticalDriveList
        {
            get
            {
                // Queries the drives afresh on each read and copies them into a list.
                return GetDrives(DriveType.CDRom).Select(d => new SCSIDeviceInfo
                {
                    Text = d.Name,
                    RootDirectory = d.RootDirectory.FullName,
                    Type = DriveType.CDRom,
                    IsEnabled = true,
                    IsWriteable = true
                }).ToList();
            }
        }

        public void SetNavigationParam(BackupNaviInfo naviInfo)
        {
            this.naviInfo = naviInfo;
        }

        /// <summary>Shows the drives of the target kind; other kinds list nothing.</summary>
        public void SelectItem(JobTarget type)
        {
            // Stored before the switch, so a kind with no drive type still becomes JobTargetType
            // while the list is emptied.
            JobTargetType = type;
            DriveType driveType;
            switch (type)
            {
                case JobTarget.FixedDisk: driveType = DriveType.Fixed; break;
                case JobTarget.RemovableDisk: driveType = DriveType.Removable; break;
                case JobTarget.Network: driveType = DriveType.Network; break;
                case JobTarget.ODD: driveType = DriveType.CDRom; break;
                default:
                    listBoxDrives.ItemsSource = null;
                    return;
            }
            // Replacing ItemsSource drops the current selection; the SelectionChanged that follows
            // has no DeviceInfo and is skipped by the null check in
            // listBoxDrives_SelectionChanged.
            listBoxDrives.ItemsSource = GetDrives(driveType).Select(d => new DeviceInfo
            {
                Text = d.Name,
                RootDirectory = d.RootDirectory.FullName,
                TotalSize = d.TotalSize,
                TotalFreeSpace = d.AvailableFreeSpace,
                Type = driveType,
                IsEnabled = true
            }).ToList();
        }

        private static IEnumerable<DriveInfo> GetDrives(DriveType type)
        {
            // Only ready drives are kept, since TotalSize and AvailableFreeSpace throw for a drive
            // that isn't ready, such as an optical drive with no disc.
            return DriveInfo.GetDrives().Where(d => d.DriveType == type && d.IsReady);
        }

        private void buttonFixedDrives_Click(object sender, RoutedEventArgs e)
        {
            SelectItem(JobTarget.FixedDisk);
        }

        private void buttonOpticalDrives_Click(object sender, RoutedEventArgs e)
        {
            SelectItem(JobTarget.ODD);
        }

        private void buttonRemovableDrives_Click(object sender, RoutedEventArgs e)
        {
            SelectItem(JobTarget.RemovableDisk);
        }

        private void buttonNetworkDrives_Click(object sender, RoutedEventArgs e)
        {
            SelectItem(JobTarget.Network);
        }

        private void listBoxDrives_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var drive = listBoxDrives.SelectedItem as DeviceInfo;
            if (drive == null)
                return;
            SelectedTargetPath = drive.RootDirectory;
            // This is the space free to the current user, from AvailableFreeSpace, not the total
            // size: a removable drive E:\ with 4 GB free gives the path E:\ and 4 GB in bytes.
            SelectedTargetSize = drive.TotalFreeSpace;
            DeviceSelected?.Invoke(JobTargetType);
        }
    }
}
