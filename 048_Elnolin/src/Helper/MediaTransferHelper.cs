using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.DeviceOperations;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;
using File = Ellemex.Framework.MediaLibrary.File;

namespace Elnolin.Helper
{
    /// <summary>
    /// The hub's transfers of media between the devices and this computer: import into the
    /// library (with the import settings the user confirms), copies for viewing, copies onto a device.
    /// </summary>
    public static class MediaTransferHelper
    {
        /// <summary>
        /// The name with every character a file name can't hold replaced by '_', trimmed.
        /// </summary>
        public static string GetValidFolderName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            var invalid = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray()).Trim();
        }

        /// <summary>
        /// The folder a media kind is imported to: the user's Music, Videos or Pictures folder.
        /// </summary>
        public static string GetImportTargetPath(MediaKind mediaKind)
        {
            switch (mediaKind)
            {
                case MediaKind.Audio:
                    return Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                case MediaKind.Video:
                    return Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
                default:
                    return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }
        }

        /// <summary>
        /// The collection an import goes into by default: the device's name and today's date (as the
        /// import settings offer it), for every media kind.
        /// </summary>
        public static string GetImportCollectionName(string deviceName, MediaKind mediaKind)
        {
            return deviceName + " " + DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// Imports the items of the device: the import settings of the view mode's kind are shown (or
        /// the saved automatic ones taken); the items are then copied into the chosen folder, entered
        /// in the library as imported (so they no longer count as new) and added to the chosen
        /// collection. The device's new items (newItems) are not read: the items are the ones to import.
        /// </summary>
        public static void Import(IEnumerable<IUIMediaItem> items, IEnumerable<IUIMediaItem> newItems, DeviceItem device, string viewMode, bool autoImport, bool importNewOrAll)
        {
            if (device == null || items == null)
            {
                return;
            }

            var container = CompositionHelper.Default.Container;
            var settings = container.GetExportedValueOrDefault<DeviceImportViewModel>(viewMode) ?? container.GetExportedValue<DeviceImportViewModel>();
            if (!settings.CanImport(device, autoImport, importNewOrAll))
            {
                return;
            }

            ImportInto(device, items, settings.DestinationFolder, settings.DeleteSource, settings.AddToPlaylist ? settings.PlaylistKey : (long?)null);
        }

        /// <summary>
        /// Copies the items of the device into the folder and enters them in the library as imported
        /// (in the collection, when one is given).
        /// </summary>
        internal static void ImportInto(DeviceItem device, IEnumerable<IUIMediaItem> items, string targetFolder, bool deleteSource, long? playlistKey)
        {
            var wifiDevice = device as WifiDeviceItem;
            bool isIPhone = wifiDevice != null && wifiDevice.WebdavDevice != null && wifiDevice.WebdavDevice.IsIPhone;
            var operatingItems = items.Select(item => new OperatingMediaItem(item) { Device = device }).ToList();
            DeviceTaskManager.Instance.StartImport(device, operatingItems, targetFolder, deleteSource,
                (item, path) => AddImportedFile(item, path, isIPhone, playlistKey), null);
        }

        /// <summary>
        /// Copies the items to the temporary folder and shows the copied pictures in the device's
        /// picture view.
        /// </summary>
        public static void ImportToTemp(IEnumerable<IUIMediaItem> items, DeviceItemViewModel itemContext)
        {
            if (items == null || itemContext == null)
            {
                return;
            }

            var dispatcher = Dispatcher.CurrentDispatcher;
            var operatingItems = items.Select(item => new OperatingMediaItem(item) { Device = itemContext.Device }).ToList();
            DeviceTaskManager.Instance.StartCopyToTemporary(operatingItems, files =>
            {
                var copies = files.Select(path => new GenericMediaItem(path, true)).Where(item => item.MediaKind == MediaKind.Image).ToList();
                if (copies.Count == 0)
                {
                    return;
                }

                dispatcher.BeginInvoke(new Action(() =>
                {
                    CompositionHelper.Default.Container.GetExportedValue<DeviceImageEditViewModel>().SetItems(CollectionViewSource.GetDefaultView(copies), ImageEditMode.Normal);
                    CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>().TrySelectView("Moveit.DeviceImageEdit", itemContext);
                }));
            });
        }

        /// <summary>
        /// Copies the library items onto the device, each into the device's folder of its kind.
        /// </summary>
        public static void CopyToDevice(IEnumerable<IUIMediaItem> items, DeviceItem device)
        {
            if (items == null || device == null)
            {
                return;
            }

            DeviceTaskManager.Instance.StartCopyToDevice(device, items.Select(item => new OperatingMediaItem(item) { Device = device }).ToList());
        }

        /// <summary>
        /// The item's file name in the folder, numbered " (2)", " (3)"... while the name is taken.
        /// </summary>
        internal static Uri GetFreeTarget(string folder, IOperatingMediaItem item)
        {
            var name = Path.GetFileNameWithoutExtension(item.FileName ?? string.Empty);
            if (string.IsNullOrEmpty(name))
            {
                name = Path.GetFileNameWithoutExtension(item.Uri.LocalPath);
            }

            var extension = item.Extension ?? string.Empty;
            var path = Path.Combine(folder, name + extension);
            for (int number = 2; System.IO.File.Exists(path); number++)
            {
                path = Path.Combine(folder, string.Format(CultureInfo.InvariantCulture, "{0} ({1}){2}", name, number, extension));
            }

            return new Uri(path);
        }

        /// <summary>
        /// The import hash of a device's item: its stored name, size and (but for an iPhone reached over
        /// WebDAV) modification time, as the device views compare them with the library's.
        /// </summary>
        internal static string GetImportHash(IUIMediaItem item, bool isIPhone)
        {
            var libraryItem = item as LibraryItemViewModel;
            var name = libraryItem != null ? libraryItem.RawFileName : Uri.EscapeDataString(item.FileName ?? string.Empty);
            return MediaLibrary.GenerateFileHashValueForImport(name, item.FileSize, isIPhone ? DateTime.MinValue : item.FileModificationTime);
        }

        /// <summary>
        /// Enters the imported copy in the local library with the import hash of the device's item
        /// (name, size and, but for an iPhone reached over WebDAV, modification time), and adds it
        /// to the collection.
        /// </summary>
        private static void AddImportedFile(IOperatingMediaItem item, string path, bool isIPhone, long? playlistKey)
        {
            var operating = item as OperatingMediaItem;
            var hash = operating == null ? null : GetImportHash(operating.Source, isIPhone);
            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                var uri = new Uri(path);
                var drive = mediaLibrary.ForceDrive(LibraryPathHelper.GetDriveNamePart(uri), (Ellemex.Framework.SmmContracts.IVolumeDescriptor)null);
                var folder = mediaLibrary.ForceFolder(drive, LibraryPathHelper.GetFolderNamePart(uri));
                var file = folder.GetFile(uri);
                if (file == null)
                {
                    var info = new FileInfo(path);
                    file = File.CreateFile(0, folder.PKFolder, LibraryPathHelper.GetFileNamePart(uri), LibraryPathHelper.GetExtensionPart(uri), info.Length,
                        info.LastWriteTimeUtc, info.CreationTimeUtc, item.MediaKind.ToString(), Path.GetFileName(Path.GetDirectoryName(path)), MediaLibrary.GenerateGuid(), DateTime.Now);
                    mediaLibrary.Entities.AddToFile(file);
                }

                file.HashValueAtImport = hash;
                mediaLibrary.Save(true);
                if (playlistKey.HasValue)
                {
                    var playlist = mediaLibrary.Entities.Playlist.FirstOrDefault(list => list.PKPlaylist == playlistKey.Value);
                    if (playlist != null)
                    {
                        playlist.AddFile(file.PKFile);
                        mediaLibrary.Save(true);
                    }
                }
            }, DispatcherPriority.Normal);
        }
    }
}
