/*
 * Browses the images on a connected device and tracks which of them are new. Rebuilding the
 * collection view also replaces the new-items tracker. The tracker is sorted by creation time,
 * then by file name, and covers only the current device path and images. The AutoImport flag
 * follows the photo import setting of the device in ItemContext. It is loaded when the context
 * changes and updated when that device's settings are changed.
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
    [Export, ExportViewModel("Moveit.DeviceImageBrowsing")]
    public class DeviceImageBrowsingViewModel : DeviceImageVideoBrowsingViewModel
    {
        public DeviceImageBrowsingViewModel()
        {
            // Settings change events for other devices are ignored by comparing the changed
            // settings' DeviceItem with the device this view shows.
            DeviceSettingsViewModel.DeviceSettingsChanged += (sender, e) =>
                {
                    DeviceSettings deviceSettings = sender as DeviceSettings;
                    DeviceItemViewModel deviceItemViewModel = ItemContext as DeviceItemViewModel;
                    if (deviceSettings != null && deviceItemViewModel != null 
                        && deviceSettings.DeviceItem == deviceItemViewModel.Device)
                    {
                        AutoImport = deviceSettings.ImportingPhotoSetting.AutoImport;
                    }
                };
        }

        protected override ICollectionView CreateCollectionView(IEnumerable collection, GroupDescription groupDescription)
        {
            ICollectionView collectionView = base.CreateCollectionView(collection, groupDescription);
            // Without a device path no tracker is built, and any earlier one stays as it is.
            if (!string.IsNullOrEmpty(DevicePath))
            {
                if (NewItemsViewModel != null)
                {
                    // The earlier tracker is disposed so that only one exists for each built view.
                    NewItemsViewModel.Dispose();
                }

                bool clearOnRefresh = false;
                DeviceItemViewModel deviceItemViewModel = ItemContext as DeviceItemViewModel;
                if (deviceItemViewModel != null)
                {
                    WifiDeviceItem wiFiDeviceItem = deviceItemViewModel.Device as WifiDeviceItem;
                    // Only a Wi-Fi device whose WebDAV device is flagged IsIPhone gets
                    // clearOnRefresh; all other devices, and a context that is not a
                    // DeviceItemViewModel, keep false.
                    if (wiFiDeviceItem != null && wiFiDeviceItem.WebdavDevice != null && wiFiDeviceItem.WebdavDevice.IsIPhone)
                    {
                        clearOnRefresh = true;
                    }                    
                }
                
                // The creation-time direction follows the shared timeline setting, and items with
                // equal times fall back to ascending file name.
                NewItemsViewModel = new NewItemsViewModel(new ItemsListCollectionViewImp(null, new SortDescriptionCollection
                {
                    new SortDescription("ItemCreationTimeForSort", Settings.Default.IsTimelineSortAscending ? ListSortDirection.Ascending : ListSortDirection.Descending),
                    new SortDescription("FileName", ListSortDirection.Ascending)
                }), null, DevicePath, clearOnRefresh, MediaKind.Image);

                // The tracker is seeded with the items already in the collection; elements that
                // are not LibraryItemViewModel are skipped.
                NewItemsViewModel.OnItemsAdded(collection.OfType<LibraryItemViewModel>());
            }

            // These keys go after any sort keys the base view already has; descending on
            // IsRootFolder puts items where it is true before items where it is false.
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
                // Settings are read as soon as a device becomes the context, so AutoImport is
                // right before any change event arrives.
                AutoImport = DeviceSettingsViewModel.LoadDeviceSettings(deviceItemViewModel.Device).ImportingPhotoSetting.AutoImport;
            }
        }

        protected override IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                yield return MediaKind.Image;
            }
        }

        protected override string ContentType
        {
            get
            {
                return "ContentType.DeviceImage";
            }
        }

        public string PlaybackString
        {
            get
            {
                return Strings.IDS_PLAY_PHOTOS;
            }
        }
    }
}
