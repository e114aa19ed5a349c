using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.DeviceOperations;

namespace Elnolin.Helper
{
    /// <summary>
    /// Items dragged from a device's view onto a library view: imported into the library folder of
    /// their kind (and into the collection dropped on).
    /// </summary>
    public static class DeviceToPCHelper
    {
        /// <summary>
        /// Whether the drop may go ahead: not when every dragged item is already imported.
        /// </summary>
        public static bool ConfirmDrop(IEnumerable<IMediaItem> items)
        {
            var deviceItems = (items ?? Enumerable.Empty<IMediaItem>()).OfType<IUIMediaItem>().ToList();
            if (deviceItems.Count == 0)
            {
                return false;
            }

            var imported = MediaLibraries.LocalLibrary.Invoke(
                mediaLibrary => mediaLibrary.Entities.File.Where(file => !string.IsNullOrEmpty(file.HashValueAtImport)).Select(file => file.HashValueAtImport).ToList(),
                DispatcherPriority.Normal);
            return deviceItems.Any(item => !imported.Contains(MediaTransferHelper.GetImportHash(item, IsIPhone(item))));
        }

        /// <summary>
        /// How many of the dragged items are items of a connected device of the kind.
        /// </summary>
        public static int CanDrop(DragEventArgs e, MediaKind mediaKind)
        {
            return GetDeviceItems(e, mediaKind).Count();
        }

        public static void Drop(DragEventArgs e, MediaKind mediaKind, string kindName)
        {
            Drop(e, mediaKind, 0, kindName);
        }

        /// <summary>
        /// Imports the dragged device items of the kind into the library folder of the kind; with a
        /// collection key (not 0) they join that collection. The kind name only names the kind.
        /// </summary>
        public static void Drop(DragEventArgs e, MediaKind mediaKind, long playlistKey, string kindName)
        {
            foreach (var byDevice in GetDeviceItems(e, mediaKind).GroupBy(pair => pair.Item1, pair => pair.Item2))
            {
                MediaTransferHelper.ImportInto(byDevice.Key, byDevice.ToList(), MediaTransferHelper.GetImportTargetPath(mediaKind), false,
                    playlistKey != 0 ? playlistKey : (long?)null);
            }
        }

        private static bool IsIPhone(IUIMediaItem item)
        {
            var device = item.Uri == null ? null : DeviceManager.Instance.GetConnectedDevice(item.Uri) as WifiDeviceItem;
            return device != null && device.WebdavDevice != null && device.WebdavDevice.IsIPhone;
        }

        private static IEnumerable<Tuple<DeviceItem, IUIMediaItem>> GetDeviceItems(DragEventArgs e, MediaKind mediaKind)
        {
            var list = e == null || e.Data == null ? null : e.Data.GetData(typeof(DragDropHelper)) as IList;
            if (list == null)
            {
                yield break;
            }

            // Movies and TV shows are videos on a device.
            var kind = mediaKind == MediaKind.Movie || mediaKind == MediaKind.TVShow ? MediaKind.Video : mediaKind;
            foreach (var item in list.OfType<IUIMediaItem>().Where(item => item.MediaKind == kind && item.Uri != null && !item.Uri.IsFile))
            {
                var device = DeviceManager.Instance.GetConnectedDevice(item.Uri);
                if (device != null)
                {
                    yield return Tuple.Create(device, item);
                }
            }
        }
    }
}
