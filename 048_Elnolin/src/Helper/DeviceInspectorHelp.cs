/*
 * Builds a display path for a media item that is a library item on a connected device, joining
 * device name, volume display name, unescaped folder name and file name with the platform
 * directory separator. Returns null when the item is null, is not a library item, or maps to no
 * connected device.
 */
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Elnolin.Core.MediaLibrary;
using Elnolin.Sdk.Services;
using Elnolin.Sdk.ViewModels;
using System;
using System.Linq;

namespace Elnolin.Helper
{
    public static class DeviceInspectorHelp
    {
        public static string AddDeviceRelatedInfo(IMediaItem item)
        {
            if (item == null) { return null; }
            
            string resultExtraInfo = null;            
            string volumeDisplayName = "";
            LibraryItemViewModel libraryItem = item as LibraryItemViewModel;
            DeviceItem device = DeviceManager.Instance.GetConnectedDevice(item.Uri);
            if(libraryItem != null && device != null) {
                // Volumes are matched by exact, case-sensitive equality of the URI's original
                // string with RawDriveName.
                var volume = device.Volumes.FirstOrDefault(vol => vol.Uri.OriginalString.Equals(libraryItem.RawDriveName));
                if(volume != null) {
                    volumeDisplayName = volume.VolumeDisplayName;                    
                }
                // With no matching volume or an empty display name, the last segment is used:
                // "E:/Music" gives "Music"; without '/', index -1 plus 1 keeps the whole name.
                if (string.IsNullOrEmpty(volumeDisplayName))
                {
                    String name = libraryItem.RawDriveName.RemoveTrailingAltDirectorySeparator();                    
                    volumeDisplayName = name.Substring(name.LastIndexOf(System.IO.Path.AltDirectorySeparatorChar) + 1);
                }
                // No separator is inserted between folder and file name.
                resultExtraInfo = "" + device.Name + System.IO.Path.DirectorySeparatorChar + volumeDisplayName + System.IO.Path.DirectorySeparatorChar + libraryItem.RawFolderName.TryUnescapeDataString() + libraryItem.RawFileName;
                resultExtraInfo = resultExtraInfo.Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar);
            }           
            
            return resultExtraInfo;
        }       
    }
}
