/*
 * A WPF user control for choosing one backup target. It holds the target path, target kind and
 * host name as dependency properties, and hosts a child device picker, userControlTargets. The
 * picker's selections reach this control through routed-event handlers that copy the picker's type
 * and path; a Browse button can also supply a folder. Every path change made through the
 * TargetPath setter clears the error text and raises TargetPathChanged, and non-empty changes
 * bubble ValidateTargetsPath so an ancestor can check all targets. The constructor picks a default
 * target, and Index fixes the tab order and automation name.
 */
using Alphaleonis.Win32.Filesystem;
using BackItUp.Modules.Backup.Controls;
using BackItUp.NLogger;
using BackItUp.Theme;
using BackItUp.Theme.CustomControl;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Utilities.Common;
using BIUCore.Models;
using BackItUp.Infrastructure.Helper;
using Microsoft.Practices.ServiceLocation;
using System.Windows.Automation;
using DriveInfo = Alphaleonis.Win32.Filesystem.DriveInfo;
using BackItUp.Infrastructure.Navigation;
using System.Diagnostics;

namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// Receives the new path after the TargetPath setter has stored a value that differs from the
    /// previous one.
    /// </summary>
    public delegate void TargetPathChangedEventHandler(string path);

    public partial class UserControlTargetSelection :UserControl, IDisposable
    {
        /// <summary>
        /// WPF bindings write dependency properties with SetValue directly, so a bound update skips
        /// the CLR setter below and does not raise TargetPathChanged.
        /// </summary>
        public static readonly DependencyProperty TargetPathProperty = DependencyProperty.Register("TargetPath",
                                                                                                  typeof (string),
                                                                                                  typeof (UserControlTargetSelection),
                                                                                                  new UIPropertyMetadata(String.Empty));

        /// <summary>
        /// A plain field rather than a dependency property, so changing IsTargetPathError raises no
        /// change notification.
        /// </summary>
        bool isTargetPathError;

        /// <summary>
        /// Defaults to OpticalDrive until the constructor assigns the detected or fallback type.
        /// </summary>
        public static readonly DependencyProperty JobTargetTypeProperty =
            DependencyProperty.Register("JobTargetType", typeof(JobTarget), typeof(UserControlTargetSelection),
                                        new UIPropertyMetadata(JobTarget.OpticalDrive));

        public static readonly DependencyProperty HostNameProperty =
            DependencyProperty.Register("HostName", typeof(string), typeof(UserControlTargetSelection), new UIPropertyMetadata(String.Empty));

        public bool IsTargetPathError
        {
            get { return isTargetPathError; }
            set { isTargetPathError = value; }
        }

        /// <summary>
        /// Meant as a 1-based slot number: SetTabOrder, run by the Index setter, computes tab
        /// indexes and the automation name from it.
        /// </summary>
        public static readonly DependencyProperty IndexProperty =
            DependencyProperty.Register("Index", typeof(int), typeof(UserControlTargetSelection), new UIPropertyMetadata(0));

        // Create a custom routed event by first registering a RoutedEventID
        // This event uses the bubbling routing strategy
        public static readonly RoutedEvent RemoveItemEvent = EventManager.RegisterRoutedEvent(
            "RemoveItem", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlTargetSelection));

        // Provide CLR accessors for the event
        public event RoutedEventHandler RemoveItem
        {
            add { AddHandler(RemoveItemEvent, value); }
            remove { RemoveHandler(RemoveItemEvent, value); }
        }

        /// <summary>
        /// Bubbles up the element tree so a container holding several of these controls can
        /// revalidate every target at once.
        /// </summary>
        public static readonly RoutedEvent ValidateTargetsPathEvent = EventManager.RegisterRoutedEvent(
    "ValidateTargetsPath", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlTargetSelection));

        public event RoutedEventHandler ValidateTargetsPath
        {
            add { AddHandler(ValidateTargetsPathEvent, value); }
            remove { RemoveHandler(ValidateTargetsPathEvent, value); }
        }

        public event TargetPathChangedEventHandler TargetPathChanged;
        // This method raises the ValidateTargetsPath event
        private void textBoxPath_TextChanged()
        {
            // Also called after programmatic path changes (Browse, device and cloud selection),
            // not only after typing.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(UserControlTargetSelection.ValidateTargetsPathEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Mirrors typed text into TargetPath, so typing passes through the setter's change
        /// detection. Browse is disabled only when the text equals "Image Recorder" exactly.
        /// Validation is skipped while the text is empty.
        /// </summary>
        private void textBoxPath_TextChanged(object sender, TextChangedEventArgs e)
        {
            TargetPath = textBoxPath.Text;
            buttonBrowse.IsEnabled = !textBoxPath.Text.Equals("Image Recorder");
            if (!String.IsNullOrEmpty(TargetPath))
            {
                textBoxPath_TextChanged();
            }          
        }

        /// <summary>
        /// The last value seen by the setter, kept apart from the dependency property. Change
        /// detection compares against this cache, so a value that arrived through a binding can
        /// still count as new here.
        /// </summary>
        string _targetPath;
        public string TargetPath
        {
            get { return (string)GetValue(TargetPathProperty); }
            set
            {
                try
                {
                    // SetValue runs before the comparison. An exception from it, or from a
                    // TargetPathChanged handler called synchronously below, ends up in the catch
                    // block: it is logged and IDS_ONLINE_TRYAGAIN is shown in textBlockErrorMsg.
                    SetValue(TargetPathProperty, value);
                    if (_targetPath != value)
                    {
                        _targetPath = value;
                        textBlockErrorMsg.Text = String.Empty;

                        if (TargetPathChanged != null)
                        {
                            TargetPathChanged(_targetPath);
                        }
                    }
                }
                catch (Exception e)
                {
                    LogHelper.UILogger.Error("Set TargetPath exception:", e);
                    //show error to user, that target path is wrong, failed to login to Online.
                    
                    textBlockErrorMsg.Text = ResourceProvider.LoadString("IDS_ONLINE_TRYAGAIN");
                }
            }
        }

        /// <summary>
        /// Set only by SelectCloudAccount, from the picker's reported size; it stays 0 for drive
        /// and browsed targets.
        /// </summary>
        public long SelectedTargetSize
        {
            get;
            set;
        }

        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set 
            {
                // The value is stored before SetTabOrder runs, because SetTabOrder reads it back
                // through the getter.
                SetValue(IndexProperty, value);

                SetTabOrder();
            }
        }

        public JobTarget JobTargetType
        {
            get { return (JobTarget)GetValue(JobTargetTypeProperty); }
            set
            {
                // OnJobTargetTypeChanged runs only through this setter, so Browse visibility
                // follows the type only when it is assigned from code.
                SetValue(JobTargetTypeProperty, value);
                OnJobTargetTypeChanged();
            }
        }

        public string HostName
        {
            get { return (string)GetValue(HostNameProperty); }
            set
            {
                SetValue(HostNameProperty, value);
            }
        }

        /// <summary>
        /// Assigned in the constructor before GetDefaultPath, which reads TempJob from it to decide
        /// whether an optical drive may be the default.
        /// </summary>
        private BackupNaviInfo naviInfo;
        
        public UserControlTargets UserControlTrg
        {
            get { return this.userControlTargets; }
        }
        
        public UserControlTargetSelection(BackupNaviInfo naviInfo)
        {
            // DataContext is the control itself, so XAML bindings resolve against its own
            // properties. The picker gets the navigation info before GetDefaultPath runs, because
            // getFirstCDPartition reads the picker's OpticalDriveList.
            InitializeComponent();
            this.DataContext = this;
            this.naviInfo = naviInfo;
            LoadToolTips();

            userControlTargets.DeviceSelected +=userControlTargets_DeviceSelected;
            userControlTargets.SetNavigationParam(naviInfo);
            try
            {
                // The type is derived from the chosen default path. If either call throws, the
                // target falls back to online storage.
                TargetPath = GetDefaultPath();

                JobTargetType = InfrastructureUtility.GetTypeForDrive(TargetPath);
            }
            catch (Exception ex)
            {
                // In this regular string literal each "\\\\" is two backslash characters. For a
                // computer named PC1 the path becomes Online Storage, two backslashes, Ellemex
                // BackItUp, two backslashes, PC1.
                TargetPath = "Online Storage\\\\Ellemex BackItUp\\\\";
                TargetPath += Utility.GetComputerName();
                JobTargetType = JobTarget.Online;

                LogHelper.UILogger.Debug("UserControlTargetSelection.ctr exception. try to redirect to online target", ex);
            }
            // Pushes the final type, detected or fallback, down to the picker so both controls
            // agree.
            userControlTargets.JobTargetType = JobTargetType;
        }

        public void Dispose()
        {

        }

        void SetTabOrder()
        {
            //IListItemControl对象使用索引固定从1-N的存储
            //FocusableControl的索引对应关系为：IListItemControl.Index-1*8+偏移量（从1开始）
            if (Index == 1)
            {
                // Worked example for Index 1: buttonTargetSelection 0, fixed 2, optical 3,
                // removable 4, network 5, textBoxPath 6, buttonBrowse 7. Tab index 1 is left
                // unassigned.
                buttonTargetSelection.TabIndex = Index - 1;
                userControlTargets.buttonFixedDrives.TabIndex = Index + 1;
                userControlTargets.buttonOpticalDrives.TabIndex = Index + 2;
                userControlTargets.buttonRemovableDrives.TabIndex = Index + 3;
                userControlTargets.buttonNetworkDrives.TabIndex = Index + 4;
                textBoxPath.TabIndex = Index + 5;
                buttonBrowse.TabIndex = Index + 6;
            }
            else
            {
                // Each slot owns a block of 8. For Index 2 the base is 8, giving 9, then 11 to 14
                // for the four drive buttons, 15 for textBoxPath and 16 for buttonBrowse; base + 2
                // is never assigned.
                buttonTargetSelection.TabIndex = ((Index - 1) * 8) + 1;
                userControlTargets.buttonFixedDrives.TabIndex = ((Index - 1) * 8) + 3;
                userControlTargets.buttonOpticalDrives.TabIndex = ((Index - 1) * 8) + 4;
                userControlTargets.buttonRemovableDrives.TabIndex = ((Index - 1) * 8) + 5;
                userControlTargets.buttonNetworkDrives.TabIndex = ((Index - 1) * 8) + 6;
                textBoxPath.TabIndex = ((Index - 1) * 8) + 7;
                buttonBrowse.TabIndex = ((Index - 1) * 8) + 8;
            }

            // The format string receives Index, so screen readers can tell the target buttons
            // apart, for example a numbered "Target 2" style name. The name is only set when the
            // formatted text is non-empty.
            string targetSelectionName = string.Format(ResourceProvider.LoadString("IDS_TARGET_SELECTION_NUMBER"), Index);
            if (!string.IsNullOrEmpty(targetSelectionName))
            {
                AutomationProperties.SetName(this.buttonTargetSelection, targetSelectionName);
            }

            targetSelectionName = string.Format(ResourceProvider.LoadString("IDS_REMOVE_TARGET_SELECTION_NUMBER"), Index);
        }

        void userControlTargets_DeviceSelected(JobTarget type)
        {
        }

        void OnJobTargetTypeChanged()
        {
            // Browse is hidden for Online and ImageRecorder targets, which have no local folder to
            // pick.
            buttonBrowse.Visibility = (JobTargetType == JobTarget.Online
                || JobTargetType == JobTarget.ImageRecorder) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Trailing spaces are trimmed and written back to TargetPath before the folder dialog
        /// opens with the trimmed path as its start folder. For Online targets no dialog opens and
        /// path stays empty, so nothing changes. A picked optical disc is ignored. An accepted
        /// folder sets the type from the drive, syncs the picker and raises validation. Every
        /// exception is swallowed, and focus returns to Browse in all cases.
        /// </summary>
        private void buttonBrowse_Click(object sender, RoutedEventArgs e)
        {       
            try
            {
                TargetPath = textBoxPath.Text.TrimEnd(new char[]{' '});

                string targetPath = TargetPath;
                targetPath = Utility.TrimTargetPath(targetPath);

                string desc = ResourceProvider.LoadString("IDS_EMPTY_FILENAME_MSG");
                
                string path = "";
                if (JobTargetType != JobTarget.Online)
                {
                    path = PathHelper.BrowseFolder(desc, targetPath);
                }
                if (!string.IsNullOrWhiteSpace(path) && !Utility.IsOpticalDisc(path))
                {
                    JobTargetType = InfrastructureUtility.GetTypeForDrive(path);
                    TargetPath = path;
                    userControlTargets.SelectItem(JobTargetType);
                    userControlTargets.JobTargetType = JobTargetType;
                    textBoxPath_TextChanged();
                }
            }
            catch (COMException)
            { }
            catch (Exception)
            {
            }
            buttonBrowse.Focus();
        }

        private void SelectedTargetPath(object sender, RoutedEventArgs e)
        {
            // Only trailing spaces are removed; leading spaces and other whitespace stay in the
            // path.
            string path = userControlTargets.SelectedTargetPath.TrimEnd(new char[]{' '});

            if (String.IsNullOrEmpty(path))
                return;

            // The type is set before the path, so Browse visibility is already updated when
            // TargetPathChanged fires. For example, root "D:\" becomes "D:\Ellemex BackItUp".
            JobTargetType = userControlTargets.JobTargetType;

            // Drive selections get a fixed "Ellemex BackItUp" subfolder under the chosen root.
            TargetPath = Alphaleonis.Win32.Filesystem.Path.Combine(path, "Ellemex BackItUp");

            // Re-enables Browse in case typing "Image Recorder" disabled it earlier.
            if (!buttonBrowse.IsEnabled)
                buttonBrowse.IsEnabled = true;
            textBoxPath_TextChanged();
            textBoxPath.Focus();
        }

        private void SelectedTargetOpticalDevice(object sender, RoutedEventArgs e)
        {
            // Browse is disabled for ImageRecorder. ValidateTargetsPath is raised before
            // TargetPath takes the picker's path, which is used untrimmed and may be empty.
            JobTargetType = userControlTargets.JobTargetType;
            buttonBrowse.IsEnabled = !(JobTargetType == JobTarget.ImageRecorder);
            textBoxPath_TextChanged();
            TargetPath = userControlTargets.SelectedTargetPath;
        }

        /// <summary>
        /// Unlike drive selections, a cloud account's path is used as given, with no subfolder
        /// appended, and the account's size is copied into SelectedTargetSize.
        /// </summary>
        private void SelectCloudAccount(object sender, RoutedEventArgs e)
        {
            string path = userControlTargets.SelectedTargetPath.TrimEnd(new char[]{' '});

            if (String.IsNullOrEmpty(path))
                return;

            JobTargetType = userControlTargets.JobTargetType;

            TargetPath = path;

            SelectedTargetSize = userControlTargets.SelectedTargetSize;

            if (!buttonBrowse.IsEnabled)
                buttonBrowse.IsEnabled = true;
            textBoxPath_TextChanged();
            textBoxPath.Focus();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Initial keyboard focus goes to the picker's fixed-drive button, not to the path box.
            userControlTargets.buttonFixedDrives.Focus();
        }

        void LoadToolTips()
        {

            buttonBrowse.ToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BROWSE_FOR_DIRECTORY"));
        }

        /// <summary>
        /// Default target order: the ready fixed disk with the most free space, then removable,
        /// then network, each with "Ellemex BackItUp" appended to a drive name such as "C:\". An
        /// optical root such as "E:\" comes last, with no subfolder, and only when a TempJob exists
        /// that is not a copy backup. The result is empty if drive enumeration throws or nothing
        /// matches.
        /// </summary>
        private string GetDefaultPath()
        {
            string path = string.Empty;

            DriveInfo[] allDrives = null;
            try
            {
                allDrives = DriveInfo.GetDrives();
            }
            catch (Exception ex)
            {
                return path;
            }

            path = getMaxFreePartitionByType(allDrives, JobTarget.FixedDisk);
            if (!string.IsNullOrEmpty(path))
                return path + "Ellemex BackItUp";
            path = getMaxFreePartitionByType(allDrives, JobTarget.RemovableDisk);
            if (!string.IsNullOrEmpty(path))
                return path + "Ellemex BackItUp";
            path = getMaxFreePartitionByType(allDrives, JobTarget.Network);
            if (!string.IsNullOrEmpty(path))
                return path + "Ellemex BackItUp";

            if(naviInfo != null && naviInfo.TempJob != null && !naviInfo.TempJob.ExtendJobTarget.IsCopyBackup)
            {
                path = getFirstCDPartition();
                if (!string.IsNullOrEmpty(path))
                    return path;
            }

            return path;
        }

        /// <summary>
        /// Selects the item in the picker and sets the path, but leaves JobTargetType unchanged.
        /// </summary>
        public void updateTargetPath(string path, JobTarget type)
        {
            userControlTargets.SelectItem(type);
            TargetPath = path;
        }

        /// <summary>
        /// Drives that are not ready are skipped before they are classified. OrderByDescending is a
        /// stable sort, so among drives with equal free space the first one enumerated wins. Any
        /// exception, including one from reading free space, yields an empty string.
        /// </summary>
        public string getMaxFreePartitionByType(Alphaleonis.Win32.Filesystem.DriveInfo[] allDrives, JobTarget type)
        {
            try
            {
                var maxDrive = allDrives.Where(o => o.IsReady && InfrastructureUtility.GetTypeForDrive(o.Name) == type)
                                                .OrderByDescending(o => o.AvailableFreeSpace).FirstOrDefault();
                if (maxDrive != null)
                {
					return maxDrive.Name;
                }
            }
            catch (Exception ex)
            {

            }
            return string.Empty;
        }

        /// <summary>
        /// Keeps the first two characters of the root and adds one backslash. For example, "E:\"
        /// becomes "E:" and then "E:\". This needs a RootDirectory at least two characters long.
        /// </summary>
        public string getFirstCDPartition()
        {
            SCSIDeviceInfo firstCdrom = userControlTargets.OpticalDriveList.FirstOrDefault();
            if(!string.IsNullOrEmpty(firstCdrom.RootDirectory))
                return firstCdrom.RootDirectory.Substring(0, 2).TrimEnd(new char[] { '/', '\\' }) + "\\";

            return string.Empty;
        }
        /// <summary>
        /// Forwards the navigation info to the picker when it exists; the naviInfo field used by
        /// GetDefaultPath is not updated.
        /// </summary>
        public void SetNavigationParam(BackupNaviInfo naviInfo)
        {
            if (userControlTargets != null)
                userControlTargets.SetNavigationParam(naviInfo);

        }
    }
}
