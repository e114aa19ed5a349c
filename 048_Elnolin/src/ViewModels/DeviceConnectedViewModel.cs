/*
 * Tracks removable devices and decides which ones are offered to the rest of the application.
 * Device-monitor events are posted to the dispatcher. Arriving URIs are queued, and
 * DetectAllDevices drains the queue through DetectNextDevice, which accepts or rejects each
 * device. Accepted items go into detectedDevices, and DeviceChanged is raised for each addition
 * and removal. A lock reference count is taken while another window is active or full-screen
 * playback runs; it defers draining, and the last UnlockDetection catches up on the queue. The
 * fields result, detectingDeviceUri and dialog are shared by the probe, the arrival and removal
 * paths, and the Next and Cancel commands of the mass storage mode wizard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ellemex.DeviceManagerLibrary;
using System.Diagnostics;
using Elnolin.Services;
using Elnolin.Sdk;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.ViewModels;
using Ellemex.MediaLibrary.Scanner;
using System.Windows.Threading;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The constructor hooks App.Current.MainWindow, MainViewModel, the local library and
    /// DeviceManager, so the main window must exist before this instance is composed.
    /// </summary>
    [Export(typeof(DeviceConnectedViewModel))]
    public class DeviceConnectedViewModel : ViewModelBase
    {
        private Window dialog;
        /// <summary>
        /// Device chosen for the probe in progress. DetectNextDevice, AddDeviceItem and NextCommand
        /// can each set it, and DetectNextDevice hands it out and clears it when it finishes.
        /// </summary>
        private DeviceItem result;
        /// <summary>
        /// Number of outstanding LockDetection calls. While it is above zero, arrivals are only
        /// queued, and UnlockDetection keeps it from going below zero.
        /// </summary>
        private int lockReferenceCount;
        /// <summary>
        /// True only while DetectAllDevices drains the queue. During that time LockDetection
        /// refuses, and the probed device's arrival or removal takes a special path.
        /// </summary>
        private bool isDetecting;
        /// <summary>
        /// URI being probed by DetectNextDevice, or null once a probe completes; NextCommand looks
        /// the device up by it.
        /// </summary>
        private Uri detectingDeviceUri;
        /// <summary>
        /// True while a detection lock is held for full-screen playback, so exactly one
        /// UnlockDetection follows when playback leaves full screen.
        /// </summary>
        private bool isFullScrren;
        /// <summary>
        /// True while a detection lock is held because another window took activation; the lock is
        /// released on the main window's next activation.
        /// </summary>
        private bool hasDialogPopped;

        public IEnumerable<DeviceItem> WritableDevices
        {
            get
            {
                // Android devices qualify only when not on USB, and with no CanWrite check. Other
                // devices qualify when they are writable, not camcorders, and either not cameras
                // or cameras lacking standard files or carrying folders besides DCIM. The query is
                // deferred, so it reflects detectedDevices at enumeration time.
                return from item in detectedDevices
                       where
                            (
                                (item.DeviceType == DeviceType.Mobile_Android) &&
                                !item.IsUSBDevice
                            )
                            || (
                                (item.DeviceType != DeviceType.Mobile_Android)
                                && (!item.IsDigitalCamcorderDevice)
                                && (
                                        (!item.IsDigitalCameraDevice)
                                        || (item.CameraDeviceItem == null)
                                        || (!item.CameraDeviceItem.HasStandardFile)
                                        || item.HasOtherFolderExceptDCIM()
                                    )
                                && item.CanWrite
                            )
                       select item;
            }
        }

        public IEnumerable<DeviceItem> DetectedDevices
        {
            get
            {
                // Exposes the live list itself, so callers see later additions and removals.
                return detectedDevices;
            }
        }

        private bool hasTriedToEnableMassStorageMode;
        public bool HasTriedToEnableMassStorageMode
        {
            get
            {
                return this.hasTriedToEnableMassStorageMode;
            }
            set
            {
                if (this.hasTriedToEnableMassStorageMode != value)
                {
                    this.hasTriedToEnableMassStorageMode = value;

                    this.ReportPropertyChanged("HasTriedToEnableMassStorageMode");
                }
            }
        }

        /// <summary>
        /// Title and Instruction switch to the retry texts once NextCommand sets
        /// HasTriedToEnableMassStorageMode; DetectNextDevice resets it to false after each probe.
        /// </summary>
        [PropertyDependency(new[] { "HasTriedToEnableMassStorageMode" })]
        public string Title
        {
            get
            {
                if (!HasTriedToEnableMassStorageMode)
                {
                    return Elnolin.Resources.Strings.IDS_ANDROID_CONNECTED_TITLE;
                }
                else
                {
                    return Elnolin.Resources.Strings.IDS_ANDROID_CONNECTED_MASS_STORAGE_MODE_TITLE;
                }
            }
        }

        [PropertyDependency(new[] { "HasTriedToEnableMassStorageMode" })]
        public string Instruction
        {
            get
            {
                if (!HasTriedToEnableMassStorageMode)
                {
                    return Elnolin.Resources.Strings.IDS_ANDROID_CONNECTED_INSTRUCTION_FIRST;
                }
                else
                {
                    return Elnolin.Resources.Strings.IDS_ANDROID_CONNECTED_INSTRUCTION_RETRY;
                }
            }
        }

        private string deviceName;
        public string DeviceName
        {
            get
            {
                return this.deviceName;
            }
            private set
            {
                if (deviceName != value)
                {
                    this.deviceName = value;

                    this.ReportPropertyChanged("DeviceName");
                }
            }
        }

        private readonly Lazy<MainViewModel> LazyMainViewModel = CompositionHelper.Default.Container.GetExport<MainViewModel>();
        /// <summary>
        /// URIs waiting for DetectNextDevice. The same URI can be queued more than once if arrival
        /// or modify events repeat before draining.
        /// </summary>
        private Queue<Uri> connectedDevices = new Queue<Uri>();
        /// <summary>
        /// Devices accepted by DetectNextDevice, in acceptance order; each change to this list is
        /// paired with a DeviceChanged event.
        /// </summary>
        private readonly IList<DeviceItem> detectedDevices = new List<DeviceItem>();
        /// <summary>
        /// Discs supplied from outside through AddDataDisc; detection never touches them and they
        /// appear only in AllDevices.
        /// </summary>
        private readonly IList<DeviceItem> connectedDataDiscs = new List<DeviceItem>();

        public DeviceConnectedViewModel()
            : base()
        {
            App.Current.MainWindow.Activated += MainWindow_Activated;
            App.Current.MainWindow.Deactivated += MainWindow_Deactivated;
            this.LazyMainViewModel.Value.FullScreenStateChanged += MainViewModel_FullScreenStateChanged;
            MediaLibraries.LocalLibrary.IndexedFoldersChanged += LocalLibrary_IndexedFoldersChanged;
            DeviceManager.Instance.DeviceChanged += deviceManager_DeviceChanged;
            // Handlers are attached before the monitor starts, so the first events it reports
            // reach deviceManager_DeviceChanged.
            DeviceManager.Instance.ExecuteMonitor();
        }

        /// <summary>
        /// Raised with IsAdded true from DetectAllDevices and false from RemoveDeviceItem.
        /// </summary>
        public event EventHandler<DeviceChangedEventArgs> DeviceChanged;

        // If the output of discovery has changed whilst the wizard is opened - it will handle itself when the wizard has been closed.
        public bool LockDetection()
        {
            if (this.isDetecting)
            {
                // This is not an error - it just means that we're currently scanning for devices and one of the existing
                // devices has asked us to lock discovery. Ignore the request.
                return false;
            }
            else
            {
                // After the increment the count is positive, so a caller receiving true holds one
                // reference and owes exactly one UnlockDetection; false means nothing was counted.
                lockReferenceCount++;
                return lockReferenceCount > 0;
            }
        }

        public bool UnlockDetection()
        {
            // An unbalanced unlock is ignored and reports false, so the count never turns
            // negative.
            if (lockReferenceCount == 0)
            {
                return false;
            }
            lockReferenceCount--;
            // Only the unlock that takes the count from 1 to 0 drains the queue; with two locks
            // held, the first unlock leaves 1 and nothing runs.
            if (!isDetecting && lockReferenceCount == 0)
            {
                // we need to catch up on all devices that arrived or left during our lock. Kickstart scan again.
                DetectAllDevices();
            }
            return true;
        }

        // Create a device item from device handle
        // and add it to the collection.
        private void AddDeviceItem(Uri deviceUri)
        {
            if (isDetecting && deviceUri == detectingDeviceUri)
            {
                // A connection of a mass storage device took too long to establish and a removable mode wizard was already
                // displayed on the screen, but the mass storage mode was setup. We want this device to be processed instead
                // of the wizard so display all detected devices in the auto play view.
                this.result = DeviceManager.Instance.GetConnectedDevice(deviceUri);
                if (this.dialog != null)
                {
                    this.dialog.Close();
                    this.dialog = null;
                }
                return;
            }
            // Queued even while locked or detecting. A running DetectAllDevices picks it up
            // because its loop re-checks the queue, and a lock release drains it later.
            connectedDevices.Enqueue(deviceUri);
            if (!isDetecting && lockReferenceCount == 0)
            {
                DetectAllDevices();
            }
        }

        // Remove a device item from the collection
        private void RemoveDeviceItem(Uri deviceUri)
        {
            // The probed device is already out of the queue and not yet listed, so closing the
            // wizard is the only action here.
            if (isDetecting && deviceUri == detectingDeviceUri)
            {
                // If we want to remove a device that is being detected at the moment,
                // close wizard dialog.
                if (this.dialog != null)
                {
                    this.dialog.Close();
                    this.dialog = null;
                }
                return;
            }

            // If the device is still in device queue, remove it from queue.
            if (connectedDevices.Contains(deviceUri) == true)
            {
                // Rebuilds the queue without every copy of the URI, keeping the others in order.
                // No event is raised because a queued device was never announced.
                Queue<Uri> items = new Queue<Uri>();
                while (connectedDevices.Any())
                {
                    Uri device = connectedDevices.Dequeue();
                    if (device == deviceUri)
                    {
                        continue;
                    }
                    items.Enqueue(device);
                }
                connectedDevices = items;
                return;
            }

            // Matches by DeviceUri, so only the first listed item with that URI is removed.
            DeviceItem item = detectedDevices.FirstOrDefault(device => device.DeviceUri == deviceUri);
            if (item != null)
            {
                detectedDevices.Remove(item);

                if (DeviceChanged != null)
                {
                    DeviceChanged(this, new DeviceChangedEventArgs { IsAdded = false, Device = item });
                }
            }
        }

        // Detect all connected devices for which we have not already seen an arrival event
        private void DetectAllDevices()
        {
            // isDetecting stays true for the whole drain, so AddDeviceItem calls made meanwhile
            // only enqueue, and the loop's re-check processes them too.
            isDetecting = true;
            while (connectedDevices.Any())
            {
                DeviceItem deviceItem = DetectNextDevice(connectedDevices.Dequeue());
                // DetectNextDevice returns null for rejected or failed devices, and an item
                // already listed (by DeviceItem equality) is neither added nor announced again.
                if (deviceItem != null && !detectedDevices.Contains(deviceItem))
                {
                    detectedDevices.Add(deviceItem);

					if (DeviceChanged != null)
					{
						DeviceChanged(this, new DeviceChangedEventArgs { IsAdded = true, Device = deviceItem });
					}
                }
            }
            isDetecting = false;
        }

        // Detect a device from device information, if device type can be detected.
        private DeviceItem DetectNextDevice(Uri deviceUri)
        {
            DeviceItem newDevice = null;
            DeviceItem ret = null;

            try
            {
                // Accepted devices are written to the shared result field, which AddDeviceItem and
                // NextCommand may also set for the URI held here; it is read and cleared at the
                // end.
                detectingDeviceUri = deviceUri;

                newDevice = DeviceManager.Instance.GetConnectedDevice(deviceUri);
                if (newDevice != null)
                {
                    // Every device starts out marked portable; only the indexed-library branch
                    // below clears the flag.
                    newDevice.IsPortableDevice = true;

                    // USB disks that are not Android phones or cameras with standard files are
                    // offered only when no volume root prefixes an indexed library folder;
                    // otherwise the device is marked as not portable and returns null.
                    if (newDevice.IsUSBDevice && (newDevice.DeviceType == DeviceType.DiskDevice || newDevice.IsExternalHardDisk) && !newDevice.IsAndroidDevice
                        && !((newDevice.IsDigitalCameraDevice && newDevice.CameraDeviceItem != null && newDevice.CameraDeviceItem.HasStandardFile)
                            || newDevice.IsDigitalCamcorderDevice))
                    {
                        // This is an ordinal, case-sensitive prefix test. A volume at E:\ and an
                        // indexed folder E:\Photos match, so the disk is marked not portable and
                        // result is left unset.
                        if (MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                           newDevice.Volumes.Any(volumeInfo => mediaLibrary.IndexedFolders.Any(folder => folder.FolderPath.StartsWith(volumeInfo.FilePath.LocalPath, StringComparison.Ordinal)))) == false)
                        {
                            // Only SuppressAddToLibraryInfo is taken from the saved settings.
                            DeviceSettings settings = DeviceSettingsViewModel.LoadDeviceSettings(newDevice);
                            newDevice.SuppressAddToLibraryInfo = settings.SuppressAddToLibraryInfo;

                            result = newDevice;
                        }
                        else
                        {
                            newDevice.IsPortableDevice = false;
                        }
                    }
                    else
                    {
                        //
                        // A legacy mobile phone cannot be distinguished WPD device with MTP mode
                        // We need to check whether device connection is finished or not
                        //
                        if (!(newDevice.IsUSBDevice && newDevice.VolumeCount == 0))
                        {
                            // URIs beginning with wpd (any case) are accepted even without
                            // volumes, unless they are cameras with standard files or camcorders.
                            // Those, and all other devices, need at least one volume.
                            if (newDevice.DeviceUri.AbsoluteUri.StartsWith("wpd", StringComparison.OrdinalIgnoreCase)
                                && !((newDevice.IsDigitalCameraDevice && newDevice.CameraDeviceItem != null && newDevice.CameraDeviceItem.HasStandardFile)
                                    || newDevice.IsDigitalCamcorderDevice))
                            {
                                DeviceSettings settings = DeviceSettingsViewModel.LoadDeviceSettings(newDevice);
                                newDevice.SuppressAddToLibraryInfo = settings.SuppressAddToLibraryInfo;

                                result = newDevice;
                            }
                            else if (newDevice.VolumeCount > 0)
                            {
                                // No settings are loaded on this path, so SuppressAddToLibraryInfo
                                // keeps the device's own value.
                                result = newDevice;
                            }
                        }
                    }
                }

                detectingDeviceUri = null;

                // Each completed probe resets the wizard texts to their first-attempt wording.
                HasTriedToEnableMassStorageMode = false;

                // result is handed out and cleared so the next probe starts empty.
                ret = result;
                result = null;
            }
            catch (Exception ex)
            {
                // On an exception null is returned, and detectingDeviceUri and result keep the
                // values they had when it was thrown.
                Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
            }

            return ret;
        }

        #region Event handlers
        // re-execute detection on next mainWindow re-activation when we had popped one of our own dialogs
        private void MainWindow_Activated(object sender, EventArgs e)
        {
            // Only a lock taken by MainWindow_Deactivated is released here. The unlock is posted
            // to the dispatcher, so any catch-up detection runs after this handler returns.
            if (this.hasDialogPopped)
            {
                this.hasDialogPopped = false;
                this.Dispatcher.BeginInvoke(new Action(() => this.UnlockDetection()));
            }
        }

        private void MainWindow_Deactivated(object sender, EventArgs e)
        {
            // lock detection when mainWindow loses activation through some foreign dialog.
            if (!this.isDetecting && !this.hasDialogPopped && App.Current.FindActiveWindow() != App.Current.MainWindow)
            {
                this.hasDialogPopped = LockDetection();
            }
        }

        private void MainViewModel_FullScreenStateChanged(object sender, EventArgs e)
        {
            // lock detection while in fullscreen mode
            if (!this.isFullScrren && this.LazyMainViewModel.Value.IsInFullScreenPlayback)
            {
                this.isFullScrren = this.LockDetection();
            }
            if (this.isFullScrren && !this.LazyMainViewModel.Value.IsInFullScreenPlayback)
            {
                this.isFullScrren = false;
                this.UnlockDetection();
            }
        }

        private void LocalLibrary_IndexedFoldersChanged(object sender, IndexedFoldersChangedEventArgs e)
        {
            // Posted at background priority onto the dispatcher thread, the same thread where
            // device events change detectedDevices.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    // If a new path is indexed, check if the new path belongs to any device
                    if (!e.Result.NewFolders.IsNullOrEmpty() && !this.detectedDevices.IsNullOrEmpty())
                    {
                        foreach (IndexedFolder newFolder in e.Result.NewFolders)
                        {
                            foreach (DeviceItem detectedDevice in this.detectedDevices)
                            {
                                // Local copy captured by the lambda below.
                                IndexedFolder folder = newFolder;
                                // Case-insensitive here, unlike the ordinal test in
                                // DetectNextDevice; e.g. folder e:\photos matches a volume at E:\.
                                if (!detectedDevice.Volumes.IsNullOrEmpty() &&
                                    detectedDevice.Volumes.Any(volume => volume.FilePath != null && folder.FolderPath.StartsWith(volume.FilePath.LocalPath, StringComparison.OrdinalIgnoreCase)))
                                {
                                    //If indexed, save device settings and remove it from detected devices.
                                    DeviceSettings deviceSettings = DeviceSettingsViewModel.LoadDeviceSettings(detectedDevice);
                                    deviceSettings.IsPortableDevice = false;
                                    // Persists the device as not portable before it leaves the
                                    // list.
                                    DeviceSettingsViewModel.SaveDeviceSettings(deviceSettings);

                                    RemoveDeviceItem(detectedDevice.DeviceUri);
                                    // RemoveDeviceItem changes detectedDevices, so the inner
                                    // foreach must stop before its enumerator advances, which
                                    // would throw. The outer loop starts a fresh enumeration for
                                    // the next folder.
                                    break;
                                }
                            }
                        }
                    }
                }));
        }

        /// <summary>
        /// Started by DeviceManager.Instance.ExecuteMonitor, called repeatedly
        /// based on physical device insertion and removal
        /// </summary>
        private void deviceManager_DeviceChanged(object sender, Ellemex.DeviceMonitorLib.DeviceChangedEventArgs args)
        {
            // Device events are posted at background priority, so queue and list changes all
            // happen on the dispatcher thread in the order the events were posted.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                Trace.TraceInformation("deviceManager_DeviceChanged " + args.DeviceState + " " + args.DeviceUri);

                switch (args.DeviceState)
                {
                    // A device was connected.
                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.NMDevS_ARRIVAL:
                        // Detection is triggered first; the lookup below is separate and only
                        // records the device in the GANewDevices setting.
                        this.AddDeviceItem(args.DeviceUri);
                        DeviceItem newDevice = DeviceManager.Instance.GetConnectedDevice(args.DeviceUri);
                        if (newDevice != null)
                        {
                            // Label for the recorded key; any type not matched below stays USB.
                            string deviceType = "USB";
                            if (newDevice.DeviceType == DeviceType.Mobile_Android || newDevice.DeviceType == DeviceType.Mobile_iPhone || newDevice.DeviceType == DeviceType.Mobile_iPhone4_4_4 || newDevice.DeviceType == DeviceType.Mobile_iPhone3_3_3 || newDevice.DeviceType == DeviceType.Mobile_Windows7)
                            {
                                deviceType = "Mobile Phone";
                            }
                            else if (newDevice.DeviceType == DeviceType.WPD)
                            {
                                deviceType = "WPD";
                            }
                            else if (newDevice.DeviceType == DeviceType.DCIM || newDevice.DeviceType == DeviceType.DCIM_DCF)
                            {
                                deviceType = "Camera";
                            }

                            // Key format is Device\type\name; e.g. an Android phone reported as P1
                            // gives Device\Mobile Phone\P1.
                            string deviceUri = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}\\{1}\\{2}", "Device", deviceType, args.DeviceName);
                            // The collection is created and saved on first use, so the Contains
                            // check below has something to query.
                            if (Elnolin.Properties.Settings.Default.GANewDevices == null)
                            {
                                Elnolin.Properties.Settings.Default.GANewDevices = new System.Collections.Specialized.StringCollection();
                                Elnolin.Properties.Settings.Default.Save();
                            }

                            // A key is added only if it is in neither GACollectedDevices (when
                            // that exists) nor GANewDevices, and the settings are saved after each
                            // addition.
                            if ((Elnolin.Properties.Settings.Default.GACollectedDevices == null || !Elnolin.Properties.Settings.Default.GACollectedDevices.Contains(deviceUri)) && !Elnolin.Properties.Settings.Default.GANewDevices.Contains(deviceUri))
                            {
                                Elnolin.Properties.Settings.Default.GANewDevices.Add(deviceUri);
                                Elnolin.Properties.Settings.Default.Save();
                            }
                        }
                        break;

                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.NMDevS_REMOVAL:
                        this.RemoveDeviceItem(args.DeviceUri);
                        break;

                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.NMDevS_MODIFY:
                        {
                            // A modified device is queued again only while DeviceManager still
                            // returns it; DetectAllDevices skips it if an equal item is already
                            // listed.
                            if (DeviceManager.Instance.GetConnectedDevice(args.DeviceUri) != null)
                            {
                                this.AddDeviceItem(args.DeviceUri);
                            }
                        }
                        break;

                    //When a camera enters PC CAM, the driver is adjust automatically.
                    //In this situation, Windows will not send the NMDevS_ARRIVAL info to us and the type of device is changed from a camera DCIM device to a USB storage device
                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.NMDevS_WPDDEVICECONNECTED:
                        {
                            DeviceItem stoDevice = DeviceManager.Instance.GetConnectedDevice(args.DeviceUri);
                            // The device is removed when it is gone or shows no volumes; a device
                            // that still has volumes is left as it is.
                            if (stoDevice == null || stoDevice.VolumeCount == 0)
                            {
                                this.RemoveDeviceItem(args.DeviceUri);
                            }
                        }
                        break;
                }
            }));
        }

        #endregion

        #region NextCommand

        // If the detected device is USB storage and has volumes, take it and close the wizard.
        // Otherwise the first attempt switches to the mass storage mode instructions,
        // and the second attempt closes the wizard.
        public ICommand NextCommand
        {
            get
            {
                // A new command object is built on every read of the property.
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = a =>
                    {
                        // Works on the device named by detectingDeviceUri.
                        DeviceItem newDevice = DeviceManager.Instance.GetConnectedDevice(detectingDeviceUri);
                        if (newDevice != null)
                        {
                            // A USB device that now shows volumes becomes the shared result, and
                            // the wizard closes.
                            if (newDevice.IsUSBDevice && newDevice.VolumeCount > 0)
                            {
                                result = newDevice;
                                if (this.dialog != null)
                                {
                                    this.dialog.Close();
                                    this.dialog = null;
                                }
                            }
                            else if (HasTriedToEnableMassStorageMode)
                            {
                                if (this.dialog != null)
                                {
                                    this.dialog.Close();
                                    this.dialog = null;
                                }
                            }
                            else
                            {
                                HasTriedToEnableMassStorageMode = true;
                            }
                        }
                        else if (HasTriedToEnableMassStorageMode)
                        {
                            if (this.dialog != null)
                            {
                                this.dialog.Close();
                                this.dialog = null;
                            }
                        }
                        else
                        {
                            HasTriedToEnableMassStorageMode = true;
                        }
                    },
                };
            }
        }
        #endregion

        #region CancelCommand
        public ICommand CancelCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = a =>
                    {
                        // Closes the wizard without touching result.
                        if (this.dialog != null)
                        {
                            this.dialog.Close();
                            this.dialog = null;
                        }
                    },
                };
            }
        }

        #endregion CancelCommand

        public IEnumerable<DeviceItem> AllDevices
        {
            get
            {
                // Union yields detected devices first, then data discs, dropping duplicates by
                // DeviceItem equality. The result is deferred, so each enumeration reflects the
                // current lists.
                return this.detectedDevices.Union(this.connectedDataDiscs);
            }
        }

        public void AddDataDisc(DeviceItem device)
        {
            // No duplicate check and no DeviceChanged event. A disc added twice shows once in
            // AllDevices but stays until it is removed twice.
            this.connectedDataDiscs.Add(device);
        }

        public void RemoveDataDisc(DeviceItem device)
        {
            // List.Remove drops only the first equal entry.
            this.connectedDataDiscs.Remove(device);
        }


    }

    /// <summary>
    /// Carries the affected item and whether it was added (true) or removed (false).
    /// </summary>
    public class DeviceChangedEventArgs : EventArgs
    {
        public bool IsAdded
        {
            get;
            set;
        }

        public DeviceItem Device
        {
            get;
            set;
        }
    }
}
