/*
 * Browses the videos on a connected device and tracks which of them are new. Each rebuild of the
 * collection view disposes the old new-items tracker and makes a fresh one for the device path.
 * The fresh tracker is limited to videos and sorted by creation time, then file name. AutoImport
 * mirrors the video import setting of the device in ItemContext. It is loaded on a context change
 * and refreshed by the device settings change event.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Extensions;
using Elnolin.Properties;
using Elnolin.Resources;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.ViewModels.Serializable.Device;
using Ellemex.DeviceManagerLibrary;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Elnolin.ViewModels
{
    [Export, ExportViewModel("Moveit.DeviceVideoBrowsing")]
    public class DeviceVideoBrowsingViewModel : DeviceImageVideoBrowsingViewModel
    {
        public DeviceVideoBrowsingViewModel()
        {
            // Only changes to the settings of the device now in ItemContext are applied; others
            // fail the DeviceItem check and do nothing.
            DeviceSettingsViewModel.DeviceSettingsChanged += (sender, e) =>
                {
                    DeviceSettings deviceSettings = sender as DeviceSettings;
                    DeviceItemViewModel deviceItemViewModel = ItemContext as DeviceItemViewModel;
                    if (deviceSettings != null && deviceItemViewModel != null
                        && deviceSettings.DeviceItem == deviceItemViewModel.Device)
                    {
                        AutoImport = deviceSettings.ImportingVideoSetting.AutoImport;
                    }
                };
        }

        protected override ICollectionView CreateCollectionView(IEnumerable collection, GroupDescription groupDescription)
        {
            ICollectionView collectionView = base.CreateCollectionView(collection, groupDescription);
            // An empty or null DevicePath leaves the existing tracker untouched and only the sort
            // keys below are added.
            if (!string.IsNullOrEmpty(DevicePath))
            {
                if (NewItemsViewModel != null)
                {
                    // The tracker being replaced is disposed first so it does not outlive the view
                    // it belonged to.
                    NewItemsViewModel.Dispose();
                }

                bool clearOnRefresh = false;
                DeviceItemViewModel deviceItemViewModel = ItemContext as DeviceItemViewModel;
                if (deviceItemViewModel != null)
                {
                    WifiDeviceItem wiFiDeviceItem = deviceItemViewModel.Device as WifiDeviceItem;
                    // clearOnRefresh is set only for a Wi-Fi device whose WebDAV device has
                    // IsIPhone true; every other case passes false to the tracker.
                    if (wiFiDeviceItem != null && wiFiDeviceItem.WebdavDevice != null && wiFiDeviceItem.WebdavDevice.IsIPhone)
                    {
                        clearOnRefresh = true;
                    }
                }

                // The timeline setting picks ascending or descending creation time, and FileName
                // breaks ties in ascending order.
                NewItemsViewModel = new NewItemsViewModel(new ItemsListCollectionViewImp(null, new SortDescriptionCollection
                {
                    new SortDescription("ItemCreationTimeForSort", Settings.Default.IsTimelineSortAscending ? ListSortDirection.Ascending : ListSortDirection.Descending),
                    new SortDescription("FileName", ListSortDirection.Ascending)
                }), null, DevicePath, clearOnRefresh, MediaKind.Video);

                // Items already present are handed to the tracker at once, filtered to
                // LibraryItemViewModel.
                NewItemsViewModel.OnItemsAdded(collection.OfType<LibraryItemViewModel>());
            }

            // These keys are added after the base view's own sort keys. Root folders come first,
            // then items ordered by EventName.
            collectionView.SortDescriptions.Add(new SortDescription("IsRootFolder", ListSortDirection.Descending));
            collectionView.SortDescriptions.Add(new SortDescription("EventName", ListSortDirection.Ascending));

            return collectionView;
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);

            DeviceItemViewModel deviceItemViewModel = newValue as DeviceItemViewModel;
            if (deviceItemViewModel != null)
            {
                // The video setting is loaded whenever a device becomes the context. A context of
                // any other type leaves AutoImport unchanged.
                AutoImport = DeviceSettingsViewModel.LoadDeviceSettings(deviceItemViewModel.Device).ImportingVideoSetting.AutoImport;
            }
        }

        protected override IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                yield return MediaKind.Video;
            }
        }

        protected override string ContentType
        {
            get
            {
                return "ContentType.DeviceVideo";
            }
        }

        public string PlaybackString
        {
            get
            {
                return Strings.IDS_PLAY_VIDEOS;
            }
        }
    }
}
