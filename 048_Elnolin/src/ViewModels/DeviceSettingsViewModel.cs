/*
 * Lets the user edit transcoding settings for connected devices in a modal dialog, then writes
 * them back. The static constructor points DeviceSettings at a settings file in the media library
 * folder. ChangeTranscodingSetting filters the detected devices and loads one DeviceSettings per
 * device, sorted by name. It wraps that list in a collection view whose current item drives the
 * DeviceSettings property, then shows the dialog with this object as its data context. OkCommand
 * writes every loaded entry through SaveDeviceSettings, which raises the static
 * DeviceSettingsChanged event after each write; CancelCommand only closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Elnolin.Dialogs;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.WPF;
using Ellemex.Framework.MediaLibrary;
using System.ComponentModel.Composition;
using System.IO;


namespace Elnolin.ViewModels
{
    /// <summary>
    /// View Model for device settings.
    /// </summary>
    [Export(typeof(DeviceSettingsViewModel))]
    public class DeviceSettingsViewModel : ViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Runs before this type is first used, so the DeviceSettings load and save methods have a
        /// file path when reached through this class; while that path is null, loading returns null
        /// and saving does nothing.
        /// </summary>
        static DeviceSettingsViewModel()
        {
            DeviceSettings.DevicesSettingsFilePath = System.IO.Path.Combine(MediaLibrary.DefaultLibraryFolder, Properties.Settings.Default.DevicesSettingsFileName);
        }

        public DeviceSettingsViewModel()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the whole device settings.
        /// </summary>
        /// <value>The whole device settings.</value>
        public DeviceSettings DeviceSettings { get; private set; }

        /// <summary>
        /// Gets the devices collection view.
        /// </summary>
        /// <value>The devices collection view.</value>
        public ICollectionView DevicesCollectionView { get; private set; }

        #endregion

        #region Event

        /// <summary>
        /// Occurs when [device settings changed].
        /// </summary>
        public static event EventHandler DeviceSettingsChanged;

        #endregion

        #region Functions

        /// <summary>
        /// Changes the transcoding setting.
        /// </summary>
        /// <param name="deviceItem">The device item.</param>
        public void ChangeTranscodingSetting(DeviceItem deviceItem)
        {
            // The connected-devices view model comes from the shared composition container;
            // without it there is no device list and no dialog is shown.
            DeviceConnectedViewModel deviceConnectedViewModel = CompositionHelper.Default.Container.GetExportedValue<DeviceConnectedViewModel>();
            if (deviceConnectedViewModel == null)
            {
                return;
            }

      
            // Apple devices are kept only when iTunes is available. Any other writable device is
            // kept unless it is a camcorder, or a camera whose camera item has standard files and
            // no folder other than DCIM. For example, a camera whose card holds only DCIM is
            // dropped.
            var devices = deviceConnectedViewModel.DetectedDevices.Where(item => {

                if (item.DeviceType == DeviceType.AppleDevice)
                {
                    if (AppleDeviceHelper.IsITunesAvailable)
                    {
                        return true;
                    }
                }
                else if (item.DeviceType != DeviceType.AppleDevice && 
                    (!item.IsDigitalCamcorderDevice) && 
                    (!item.IsDigitalCameraDevice || item.CameraDeviceItem == null || 
                    (!item.CameraDeviceItem.HasStandardFile || item.HasOtherFolderExceptDCIM())))
                {
                    //Windows tablets and wp7 device could be excluded for not supported file types.
                    return item.CanWrite;
                }
             
                // Reached by an Apple device when iTunes is not available, and by every device the
                // branch above rejects.
                return false;
            }).ToList();

            // With no eligible device the method returns before building the view or opening the
            // dialog.
            if (devices.IsNullOrEmpty())
            {
                return;
            }

            // LoadDeviceSettings returns null when the file path is unset or the XML fails to
            // parse, so this list can hold null entries; the selection loop and OkCommand both
            // skip them.
            this.devicesSettings = devices.OrderBy(device => device.Name).Select<DeviceItem, DeviceSettings>(device => LoadDeviceSettings(device)).ToList<DeviceSettings>();
            // A new list is built on each call, so each call gets its own default view, and the
            // handler below is attached to that view.
            this.DevicesCollectionView = CollectionViewSource.GetDefaultView(this.devicesSettings);
            // The handler is hooked up before the current item moves; DeviceSettings is also set
            // from the current item once the initial selection is made.
            this.DevicesCollectionView.CurrentChanged += DevicesCollectionView_CurrentChanged;

            if (deviceItem != null)
            {
                foreach (var device in this.devicesSettings)
                {
                    // Matching compares DeviceItem references; if no entry matches, the view's
                    // current item is left where it was.
                    if (device != null && device.DeviceItem == deviceItem)
                    {
                        this.DevicesCollectionView.MoveCurrentTo(device);
                        break;
                    }
                }
            }
            else if (this.devicesSettings.Count > 0)
            {
                this.DevicesCollectionView.MoveCurrentToFirst();
            }

            // Called directly because moving to the item that is already current raises no
            // CurrentChanged. A fresh view already starts on its first item, so MoveCurrentToFirst
            // alone would leave DeviceSettings unset.
            this.DevicesCollectionView_CurrentChanged(this.DevicesCollectionView, EventArgs.Empty);

            LiveGuideSelect();
            // ShowDialog blocks until OkCommand or CancelCommand closes the window; the reference
            // is kept in a field so those commands can close it.
            this.dialog = new DeviceTranscodingSettingsDialog { Owner = App.Current.MainWindow, DataContext = this };
            this.dialog.ShowDialog();
        }

        /// <summary>
        /// Passes a fixed set of enum-derived values to LiveGuideHelper.Instance.Select for this
        /// dialog; the location id, sub id, sub title and details go out as zero and empty strings.
        /// </summary>
        private void LiveGuideSelect()
        {
            int showType = (int)LiveGuideMenuItemType.TopMenu;
            int appType = (int)LiveGuideApplicationType.MediaHub;
            int location = (int)LiveGuideLocationType.CopyToMainMenu;
            int locationId = 0;
            int titleId = (int)LiveGuideTitleType.DeviceSettings;
            int titleSubId = 0;
            string titleSub = string.Empty;
            string strDetails = string.Empty;
            LiveGuideHelper.Instance.Select(showType,
                                            appType,
                                            location,
                                            locationId,
                                            titleId,
                                            titleSubId,
                                            titleSub,
                                            strDetails);
        }


        /// <summary>
        /// Loads the device settings.
        /// </summary>
        /// <param name="deviceItem">The device item.</param>
        /// <returns>Return device settings based on device passed.</returns>
        public static DeviceSettings LoadDeviceSettings(DeviceItem deviceItem)
        {
            // Returns null when no file path is set or the file is not valid XML; a device with no
            // saved entry gets the DeviceSettings constructor defaults.
            return DeviceSettings.LoadDeviceSettings(deviceItem);
        }

        /// <summary>
        /// Saves the device settings.
        /// </summary>
        /// <param name="deviceSetting">The device setting.</param>
        public static void SaveDeviceSettings(DeviceSettings deviceSetting)
        {
            DeviceSettings.SaveDeviceSettings(deviceSetting);

            // The event is raised even when the save skipped writing because no path was set or an
            // XmlException was caught; its sender is the DeviceSettings passed in.
            if (DeviceSettingsChanged != null)
            {
                DeviceSettingsChanged(deviceSetting, EventArgs.Empty);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Handles the CurrentChanged event of the DevicesCollectionView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void DevicesCollectionView_CurrentChanged(object sender, EventArgs e)
        {
            // CurrentItem is null when the view's position is before the first or after the last
            // item, or on a null entry, so DeviceSettings can become null.
            this.DeviceSettings = this.DevicesCollectionView.CurrentItem as DeviceSettings;
            // Raised by hand because the auto-implemented setter notifies no bindings itself.
            this.ReportPropertyChanged("DeviceSettings");
        }

        #endregion

        #region Command

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        /// <value>The ok command.</value>
        public ICommand OkCommand
        {
            get
            {
                // Each read of the property builds a new command object.
                GenericCommand command = new GenericCommand();

                command.CanExecuteCallback = (a) =>
                    {
                        return true;
                    };

                command.ExecuteCallback = (a) =>
                    {
                        if (this.dialog != null)
                        {
                            this.dialog.Close();
                        }

                        // Every non-null entry is saved, not only the one on screen; each save
                        // reloads and rewrites the whole file and raises DeviceSettingsChanged
                        // once.
                        foreach (var deviceSetting in this.devicesSettings)
                        {
                            if (deviceSetting == null)
                            {
                                continue;
                            }

                            // Forces HasChanged to true, so the saved XML carries it for every
                            // listed device, edited or not.
                            deviceSetting.TranscodingSetting.HasChanged = true;
                            SaveDeviceSettings(deviceSetting);
                        }
                    };

                return command;
            }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>The cancel command.</value>
        public ICommand CancelCommand
        {
            get
            {
                GenericCommand command = new GenericCommand();

                command.CanExecuteCallback = (a) =>
                    {
                        return true;
                    };

                // Edits stay only in the in-memory DeviceSettings objects; the next
                // ChangeTranscodingSetting rebuilds the list from the file, so they are lost.
                command.ExecuteCallback = (a) =>
                    {
                        if (this.dialog != null)
                        {
                            this.dialog.Close();
                        }
                    };

                return command;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The dialog.
        /// </summary>
        private Window dialog;

        /// <summary>
        /// The devices settings.
        /// </summary>
        private IList<DeviceSettings> devicesSettings;

        #endregion
    }
}
