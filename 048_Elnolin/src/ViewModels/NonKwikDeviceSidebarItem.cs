/*
 * Represents one non-Kwik device in the sidebar and lets the user open it, copy dropped library
 * media onto it and eject it. The title is bound to the view model's Name, and the eject button is
 * shown only when the device supports eject. Selecting, clicking and dropping first query a
 * license limitation inside an advertising session; a limited result skips the action, and a
 * timeout counts as not limited. Drop acceptance depends on device type, writability, trial state,
 * whether the parent is expanded and whether the dragged media kinds match the set given at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.License;
using Ellemex.MediaLibrary;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    public class NonKwikDeviceSidebarItem : SidebarItem, IDisposable
    {
        /// <summary>
        /// Media kinds this device accepts, fixed at construction; an empty set makes every drop
        /// and every accepted count fail.
        /// </summary>
        private IEnumerable<MediaKind> mediaKinds;

        /// <summary>
        ///     Creates a new instance of <see cref="NonKwikDeviceSidebarItem"/>.
        /// </summary>
        /// <param name="viewModel">The <see cref="DeviceItemViewModel"/> for this device sidebar item.</param>
        public NonKwikDeviceSidebarItem(DeviceItemViewModel viewModel, params MediaKind [] mediaKinds)
            : base((viewModel != null) ? viewModel.SmallIconPath : null, "Moveit.DeviceBrowsing", viewModel)
        {
            // The base call already substitutes a null icon path for a null view model, so
            // construction reaches this check before anything else dereferences it.
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            // Copies the params array so later changes to the caller's array do not alter the
            // accepted kinds; calling with no kinds yields an empty list.
            this.mediaKinds = new List<MediaKind>(mediaKinds);

            // Binds rather than copies the title so the sidebar text follows later changes to the
            // view model's Name; Dispose clears this binding.
            BindingOperations.SetBinding(this, SidebarTitleProperty, new Binding("Name") { Source = viewModel });

            ButtonCommand = viewModel.EjectDeviceCommand;
            ButtonIcon = Ellemex.MediaLibrary.ImageProvider.CreateImageSource(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/Eject.png"), false);
            ButtonIconDisabled = Ellemex.MediaLibrary.ImageProvider.CreateImageSource(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/Eject_Disabled.png"), false);
            ButtonToolTip = Resources.Strings.IDS_DEVICEEJECT_EJECT;
            // The eject button, wired to the view model's eject command, is shown only for devices
            // that report eject support.
            HasButton = viewModel.IsSupportEject;
        }

        /// <summary>
        ///     Gets the kinds of media supported by this sidebar item.
        /// </summary>
        public IEnumerable<MediaKind> MediaKinds
        {
            get { return mediaKinds; }
        }
        
        /// <summary>
        ///     Gets the associated device item view model for this sidebar item.
        /// </summary>
        public DeviceItemViewModel CurrentDeviceItemViewModel
        {
            get
            {
                // Null when the item context is not a DeviceItemViewModel; CanDrop and Drop
                // dereference it, so they expect the constructor's view model to remain the
                // context.
                return ItemContext as DeviceItemViewModel;
            }
        }

        /// <summary>
        ///     Gets the automation id for this <see cref="SidebarItem"/>.
        /// </summary>
        /// <value>A string containing the automation id for this <see cref="SidebarItem"/>.</value>
        public override string AutomationId
        {
            get
            {
                // Same scheme as the Kwik item: the parent id followed by the zero-based position,
                // so the first child gets ".0" appended; Parent must be set.
                int index = Parent.Items.IndexOf(this);
                return String.Format(CultureInfo.InvariantCulture, "{0}.{1}", Parent.AutomationId, index);
            }
        }

        /// <summary>
        /// Gets or set a value indicating whether this item is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this item is selected; otherwise, <c>false</c>.
        /// </value>
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                // Only a real change runs the license check and resets IsAnimationEnabled; setting
                // the same value skips both but still raises the change notification below.
                if (base.IsSelected != value)
                {
                    // Only selecting checks the license; deselecting always goes through.
                    if (value)
                    {
                        bool isLimited = false;
                        try
                        {
                            using (var advSession = AdvertisingSessionWrapper.Create())
                            {
                                advSession.PrepareOnRetry(null).Monitor(() =>
                                    {
                                        isLimited =
                                            !(LicenseHelper.GetLimitation(LicenseLimitationId.EUCO_GMH_SUPPORTUSB_C6391D8D, GetLimitation_Flag.Scheduled));
                                    });
                            }
                        }
                        catch (TimeoutException ex)
                        {
                            // A timeout is logged and isLimited stays false, so the selection
                            // proceeds; other exceptions from the session propagate to the
                            // setter's caller.
                            Trace.TraceWarning("Timeout in AdvertisingSessionWrapper: {0}", ex.ToString());
                        }

                        // A limited license returns here, so the item stays unselected and no
                        // change notification is raised.
                        if (isLimited)
                        {
                            return;
                        }
                    }

                    IsAnimationEnabled = null;
                }

                base.IsSelected = value;

                ReportPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        ///     Called after this sidebar item is clicked.
        /// </summary>
        public override void OnClick()
        {
            // Same license check as the IsSelected setter; a timeout again counts as not limited.
            bool isLimited = false;
            try
            {
                using (var advSession = AdvertisingSessionWrapper.Create())
                {
                    advSession.PrepareOnRetry(null).Monitor(() =>
                        {
                            isLimited =
                                !(LicenseHelper.GetLimitation(LicenseLimitationId.EUCO_GMH_SUPPORTUSB_C6391D8D, GetLimitation_Flag.Scheduled));
                        });
                }
            }
            catch (TimeoutException ex)
            {
                Trace.TraceWarning("Timeout in AdvertisingSessionWrapper: {0}", ex.ToString());
            }

            // Switches the main view only when permitted and not already in device browsing,
            // passing the device view model as the new view's context.
            if (!isLimited && MainView.ViewMode != "Moveit.DeviceBrowsing")
            {
                MainView.TrySelectView("Moveit.DeviceBrowsing", ItemContext);
            }
        }

        public override int CanDrop(DragEventArgs e, int insertionIndex)
        {
            // Rejects first by device: a WP8 device needs AppleDeviceHelper.IsITunesAvailable,
            // while any other device must be writable and neither a camera nor a camcorder.
            if (CurrentDeviceItemViewModel.DeviceType == DeviceType.WP8 && !AppleDeviceHelper.IsITunesAvailable
                || CurrentDeviceItemViewModel.DeviceType != DeviceType.WP8 && (CurrentDeviceItemViewModel.IsDigitalCameraDevice ||
                                                                                CurrentDeviceItemViewModel.IsDigitalCamcorderDevice ||
                                                                                !CurrentDeviceItemViewModel.CanWrite))
            {
                return 0;
            }

            // Next it rejects when the trial has expired or the parent category is collapsed; a
            // missing parent does not block the drop.
            if (LicenseHelper.IsTrialExpired())
            {
                return 0;
            }

            if (Parent != null && !Parent.IsExpanded)
            {
                return 0;
            }

            if ((e == null) || (e.Data == null))
            {
                return 0;
            }

            // Only library drags carry a list under the DragDropHelper type; any other data is
            // judged by MainView.CanDrop at index -1.
            var libraryItems = e.Data.GetData(typeof(DragDropHelper)) as System.Collections.IList;
            if (libraryItems != null)
            {
                var items = libraryItems.OfType<IUIMediaItem>();
                // A list that holds no media items falls back to the current content view's
                // selection, when that view provides one.
                if (items.IsNullOrEmpty())
                {
                    var selctionProvider = CompositionHelper.Default.Container.GetExport<MainViewModel>().Value.CurrentContentViewModel as ISelectionProvider;
                    if (selctionProvider != null)
                    {
                        items = selctionProvider.SelectedItems.OfType<IUIMediaItem>();
                    }
                }

                // It still rejects an empty set, a WP8 drop where every item has MediaKind.None,
                // and a WP8 drop without iTunes.
                if (items.IsNullOrEmpty()
                    || (CurrentDeviceItemViewModel.DeviceType == DeviceType.WP8 && items.All(item => item.MediaKind == MediaKind.None))
                    || (CurrentDeviceItemViewModel.DeviceType == DeviceType.WP8 && !AppleDeviceHelper.IsITunesAvailable))
                {
                    return 0;
                }

                // Apple Wi-Fi devices, including WebDAV iPhones, refuse the whole drop if any item
                // is a video, so two photos and one video return 0.
                var wifiDevice = CurrentDeviceItemViewModel.Device as WifiDeviceItem;
                if (wifiDevice != null)
                {
                    if (wifiDevice.IsApple || (wifiDevice.WebdavDevice != null && wifiDevice.WebdavDevice.IsIPhone))
                    {
                        if (items.Any(mediaItem => mediaItem.MediaKind == MediaKind.Video))
                        {
                            return 0;
                        }
                    }
                }

                // Only the first item's source is checked: a non-file URI is resolved to a
                // connected device, and dropping back onto that same device returns 0.
                var first = items.First();

                if (!first.Uri.IsFile)
                {
                    var device = DeviceManager.Instance.GetConnectedDevice(first.Uri);
                    if (CurrentDeviceItemViewModel.DeviceId == device.DeviceId)
                    {
                        return 0;
                    }
                }

                // Returns 1 when the item is enabled and at least one dragged item has an accepted
                // kind; items of other kinds do not block the drop.
                if (IsEnabled && items.Any(libraryItem => MediaKinds.Contains(libraryItem.MediaKind)))
                {
                    return 1;
                }

                return 0;
            }

            return MainView.CanDrop(e, -1);
        }

        public override void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            // Repeats the license and device checks from CanDrop; a limited license or an
            // unsuitable device ends the drop without copying.
            bool isLimited = false;
            try
            {
                using (var advSession = AdvertisingSessionWrapper.Create())
                {
                    advSession.PrepareOnRetry(null).Monitor(() =>
                        {
                            isLimited =
                                !(LicenseHelper.GetLimitation(LicenseLimitationId.EUCO_GMH_SUPPORTUSB_C6391D8D, GetLimitation_Flag.Scheduled));
                        });
                }
            }
            catch (TimeoutException ex)
            {
                Trace.TraceWarning("Timeout in AdvertisingSessionWrapper: {0}", ex.ToString());
            }
            
            if (isLimited) { return; }

            if (CurrentDeviceItemViewModel.DeviceType == DeviceType.WP8 && !AppleDeviceHelper.IsITunesAvailable
                || CurrentDeviceItemViewModel.DeviceType != DeviceType.WP8 && (CurrentDeviceItemViewModel.IsDigitalCameraDevice ||
                                                                                CurrentDeviceItemViewModel.IsDigitalCamcorderDevice ||
                                                                                !CurrentDeviceItemViewModel.CanWrite))
            {
                return;
            }

            if ((e == null) || (e.Data == null))
            {
                return;
            }

            // Non-library data is handed to MainView.Drop at index -1; library data follows the
            // same selection fallback as CanDrop.
            var libraryItems = e.Data.GetData(typeof(DragDropHelper)) as System.Collections.IList;
            if (libraryItems == null)
            {
                MainView.Drop(e, -1, null);
                return;
            }

            var items = libraryItems.OfType<IUIMediaItem>();
            if (items.IsNullOrEmpty())
            {
                var selctionProvider = CompositionHelper.Default.Container.GetExport<MainViewModel>().Value.CurrentContentViewModel as ISelectionProvider;
                if (selctionProvider != null)
                {
                    items = selctionProvider.SelectedItems.OfType<IUIMediaItem>();
                }
            }

            if (items.IsNullOrEmpty())
            {
                return;
            }

            // Copies only for a Copy effect and only items of an accepted kind, so a photo and a
            // song dropped onto a photo-only device copy just the photo.
            if (e.Effects == DragDropEffects.Copy)
            {
                var validFiles = items.Where(item => MediaKinds.Contains(item.MediaKind));

                if (validFiles.Any())
                {
                    MediaTransferHelper.CopyToDevice(validFiles, CurrentDeviceItemViewModel.Device);
                }
            }
        }

        public override int GetAcceptedItemsCount(IDataObject data)
        {
            if (data == null)
            {
                return 0;
            }

            // Counts only the dragged list itself, without the selection fallback that CanDrop and
            // Drop use, so three items of which two have accepted kinds give 2; a disabled item
            // accepts none.
            var libraryItems = data.GetData(typeof(DragDropHelper)) as System.Collections.IList;
            if (libraryItems == null)
            {
                return 0;
            }

            var items = libraryItems.OfType<IUIMediaItem>();
            if (IsEnabled)
            {
                return items.Count(libraryItem => MediaKinds.Contains(libraryItem.MediaKind));
            }

            return 0;
        }

        #region IDisposable Members

        /// <summary>
        ///     Performs the object cleanup of this class on an explicit invocation of the <see cref="IDisposable.Dispose"/> method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Performs the object cleanup.
        /// </summary>
        /// <param name="disposing">
        ///     <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The item owns the view model it was given: disposing also disposes that view model
            // and clears the title binding, while Dispose(false) does nothing.
            if (disposing)
            {
                if (CurrentDeviceItemViewModel != null)
                {
                    CurrentDeviceItemViewModel.Dispose();
                }
                BindingOperations.ClearBinding(this, SidebarTitleProperty);
            }
        }

        #endregion
    }
}
