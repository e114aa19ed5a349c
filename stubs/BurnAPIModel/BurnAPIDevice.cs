// Stand-in for a recorder of the native burn engine: a drive whose disc content is the folder at
// its mount point (the drive's root for a real drive).
using System.Collections.Generic;
using System.IO;
using Ellemex.Framework.Burn.ViewModel;

namespace Ellemex.Framework.Burn.BurnAPIModel
{
    public class BurnAPIDevice : OpticalDevice
    {
        public BurnAPIDevice(string folder, char driveLetter, IEnumerable<MediaType> writeSupport)
        {
            MountPoint = driveLetter == 0 ? folder : "";
            DriveLetter = driveLetter;
            Folder = folder;
            ProductName = "Optical Drive";
            VendorName = "BurnAPI";
            BusName = "Virtual Bus";
            DeviceID = folder;
            SortIndex = driveLetter == 0 ? 26f : driveLetter - 'A';
            MediaWriteSupport = new HashSet<MediaType>(writeSupport);
            MediaReadSupport = new HashSet<MediaType>(writeSupport);
            bool canWrite = MediaWriteSupport.Count > 0;
            SetRecorderType(!canWrite, canWrite, MediaWriteSupport.Contains(MediaType.DVD_R), MediaWriteSupport.Contains(MediaType.BD_R));
            CurrentDriveStatus = Directory.Exists(folder) ? DriveStatus.Drive_Accessible : DriveStatus.DriveNotConnected;
            DiscRecognitionStatus = DiscRecognitionStatus.NoDisc;
        }

        /// <summary>
        /// The folder that holds the content of the disc in the drive.
        /// </summary>
        public string Folder { get; private set; }

        /// <summary>
        /// Puts a blank or partly written disc into the drive; its free space is what the folder
        /// does not use yet.
        /// </summary>
        public void InsertDisc(MediaType mediaType, long totalBytes)
        {
            var capacity = new MediaCapacity();
            capacity.totalCapacity.Bytes = totalBytes;
            capacity.freeCapacity.Bytes = totalBytes - BurnAPIAction.FolderSize(Folder);
            CurrentDiscInDrive = new OpticalMedia { MediaType = mediaType, Capacity = capacity };
            DiscRecognitionStatus = DiscRecognitionStatus.DiscRecognized;
        }

        public void EjectDisc()
        {
            CurrentDiscInDrive = null;
            DiscRecognitionStatus = DiscRecognitionStatus.NoDisc;
        }

        public override bool LockTray(bool _lock)
        {
            return CurrentDriveStatus == DriveStatus.Drive_Accessible;
        }
    }
}
