namespace Ellemex.DeviceManagerLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.MediaLibrary;

    /// <summary>
    /// A device that the device monitor reports (USB storage, media players, phones, cameras). Its
    /// volumes are the ones mounted for it; a volume that is mounted at a drive is worked on through
    /// the file system. The device connector that would tell its capabilities is absent: they
    /// follow from the schema of its URI.
    /// </summary>
    public class MoveitDeviceItem : DeviceItem
    {
        /// <summary>
        /// The file, in the library folder, in which the hub keeps each device's settings.
        /// </summary>
        private const string DevicesSettingsFileName = "DevicesSettings.xml";

        /// <summary>
        /// The mounted volumes.
        /// </summary>
        private readonly List<VolumeInfo> volumes = new List<VolumeInfo>();

        public MoveitDeviceItem(Uri deviceUri)
            : base(deviceUri)
        {
            this.DeviceUri = deviceUri;
            this.UpdateDeviceCapabilities(deviceUri);
        }

        public override int VolumeCount
        {
            get { return this.volumes.Count; }
        }

        public override ReadOnlyCollection<VolumeInfo> Volumes
        {
            get { return this.volumes.ToList().AsReadOnly(); }
        }

        /// <summary>
        /// Reads the index folders that the hub's device settings keep for a device: one entry per
        /// volume, keyed by the serialized volume descriptor, whose value is a colon-separated folder
        /// list. Returns false when the device has no settings.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool GetDeviceIndexFolders(string deviceId, Dictionary<string, string> indexFolders)
        {
            if (indexFolders == null)
            {
                throw new ArgumentNullException("indexFolders");
            }

            string filePath = Path.Combine(Ellemex.Framework.MediaLibrary.MediaLibrary.DefaultLibraryFolder, DevicesSettingsFileName);
            if (string.IsNullOrEmpty(deviceId) || !File.Exists(filePath))
            {
                return false;
            }

            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(filePath);
                XmlElement deviceNode = document.SelectSingleNode("Settings/Id" + deviceId) as XmlElement;
                if (deviceNode == null)
                {
                    return false;
                }

                foreach (XmlElement volumeNode in deviceNode.SelectNodes("IndexFolders/Volume"))
                {
                    indexFolders[volumeNode.GetAttribute("VolumeDescription")] = volumeNode.GetAttribute("Folders");
                }

                return true;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return false;
            }
        }

        public override void UpdateDeviceCapabilities(Uri deviceUri)
        {
            if (deviceUri == null)
            {
                throw new ArgumentNullException("deviceUri");
            }

            var capabilities = DeviceQueriedCapabilities.DEV_CAP_WRITEABLE;
            switch (deviceUri.Scheme)
            {
                case "usb":
                    this.DeviceType = DeviceType.MassStorage;
                    capabilities |= DeviceQueriedCapabilities.DEV_CAP_IS_USB_AND_SPECIAL;
                    break;
                case "psp":
                    this.DeviceType = DeviceType.PSP;
                    capabilities |= DeviceQueriedCapabilities.DEV_CAP_IS_USB_AND_SPECIAL;
                    break;
                case "wpd":
                    this.DeviceType = DeviceType.PortableMediaPlayer;
                    capabilities |= DeviceQueriedCapabilities.DEV_CAP_MS_TAGS_NOT_AVAILABLE;
                    break;
                case "dcim":
                case "wia":
                    this.DeviceType = DeviceType.DigitalCamera;
                    capabilities = DeviceQueriedCapabilities.DEV_CAP_IS_DIGITAL_CAMERA_DEVICE;
                    break;
                case "as":
                    this.DeviceType = DeviceType.AppleDevice;
                    break;
                case "nokia":
                    this.DeviceType = DeviceType.Nokia;
                    break;
                case "scom":
                    this.DeviceType = DeviceType.SEPhone;
                    break;
                case "upnp":
                    this.DeviceType = DeviceType.UPnP;
                    capabilities |= DeviceQueriedCapabilities.DEV_CAP_IS_UPNP_DEVICE;
                    break;
                case "nc":
                    this.DeviceType = DeviceType.CloudStorage;
                    capabilities |= DeviceQueriedCapabilities.DEV_CAP_IS_CLOUD_DEVICE;
                    break;
                default:
                    this.DeviceType = DeviceType.Unknown;
                    break;
            }

            this.DeviceCapabilities = (int)capabilities;
            this.DeviceFSCapabilities = this.CanWrite ? (int)DeviceFSOperation.DEV_OP_CAP_COPY_LOCAL_ONTO_DEVICE : 0;
        }

        public override bool FolderExists(Uri folderUri)
        {
            string path = GetLocalPath(folderUri);
            return path != null && Directory.Exists(path);
        }

        public override bool FileExists(Uri filePath)
        {
            string path = GetLocalPath(filePath);
            return path != null && File.Exists(path);
        }

        /// <summary>
        /// Copies a file onto or off the device; returns the path of the copy, or null when one side
        /// is on no mounted drive.
        /// </summary>
        public override string CopyFile(Uri sourceUri, Uri targetUri, IUIMediaItem mediaItem, int options, NMDataServicesLib.INMDSProgressCallback callback)
        {
            string source = GetLocalPath(sourceUri);
            string target = GetLocalPath(targetUri);
            if (source == null || target == null)
            {
                return null;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(source, target, true);
            return target;
        }

        /// <summary>
        /// Progress of the device connector's WPD transfers; copies through the file system report
        /// none.
        /// </summary>
        public override void SetWPDCallback(DeviceConnectorLib.IDCProgressCallback callback)
        {
        }

        public override bool CreateFolder(Uri folderUri)
        {
            string path = GetLocalPath(folderUri);
            if (path == null)
            {
                return false;
            }

            Directory.CreateDirectory(path);
            return true;
        }

        public override void DeleteFolder(Uri folderUri)
        {
            string path = GetLocalPath(folderUri);
            if (path != null && Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        public override void DeleteFile(MediaKind mediaKind, Uri sourceUri)
        {
            string path = GetLocalPath(sourceUri);
            if (path != null)
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Ejecting is the device connector's; without it the device stays until it is unplugged.
        /// </summary>
        public override void Eject()
        {
        }

        /// <summary>
        /// Placeholders are translated by the device connector's translator; without one there is
        /// no translation.
        /// </summary>
        public override TranslationAndScore GetTranslatorPath(string placeholder, Uri volumeUri)
        {
            return null;
        }

        /// <summary>
        /// The volume with the most free space becomes the current one.
        /// </summary>
        public override void EvaluateVolumeInfo()
        {
            VolumeInfo largest = this.volumes.OrderByDescending(volume => volume.FreeSpace).FirstOrDefault();
            this.InternalCurrentVolumeInfo = largest;
            this.MaxFlashFreeSpaceVolumeInfo = largest;
            this.HasMultipleKindVolumes = false;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override void UpdateVolumeSpace()
        {
            // Only volumes whose drive is there are measured.
            foreach (VolumeInfo volume in this.volumes.Where(item => item.FilePath != null && Directory.Exists(Path.GetPathRoot(item.FilePath.LocalPath))))
            {
                try
                {
                    DriveInfo drive = new DriveInfo(Path.GetPathRoot(volume.FilePath.LocalPath));
                    volume.TotalSpace = drive.TotalSize;
                    volume.FreeSpace = drive.AvailableFreeSpace;
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }

            this.TotalSpace = this.volumes.Sum(volume => volume.TotalSpace);
            this.FreeSpace = this.volumes.Sum(volume => volume.FreeSpace);
        }

        /// <summary>
        /// Adds a volume that was mounted for the device.
        /// </summary>
        internal void AddVolume(Uri volumeUri)
        {
            if (volumeUri == null || this.volumes.Any(volume => volume.Equals(volumeUri)))
            {
                return;
            }

            Uri fileUri = VolumeIdPathMapper.TranslateToFileUri(volumeUri);
            this.volumes.Add(new VolumeInfo
            {
                Uri = volumeUri,
                FilePath = fileUri,
                VolumeName = volumeUri.AbsoluteUri,
                VolumeDisplayName = this.Name,
                IsWritable = this.CanWrite,
            });
            this.UpdateVolumeSpace();
            this.EvaluateVolumeInfo();
            this.ReportPropertyChanged("Volumes", "VolumeCount");
        }

        /// <summary>
        /// Removes a volume that was unmounted; returns how many are left.
        /// </summary>
        internal int RemoveVolume(Uri volumeUri)
        {
            if (this.volumes.RemoveAll(volume => volume.Equals(volumeUri)) > 0)
            {
                this.UpdateVolumeSpace();
                this.EvaluateVolumeInfo();
                this.ReportPropertyChanged("Volumes", "VolumeCount");
            }

            return this.volumes.Count;
        }

        /// <summary>
        /// The local path of a location on a volume mounted at a drive, or null.
        /// </summary>
        private static string GetLocalPath(Uri uri)
        {
            if (uri == null)
            {
                return null;
            }

            Uri fileUri = VolumeIdPathMapper.TranslateToFileUri(uri);
            return fileUri != null ? fileUri.LocalPath : null;
        }
    }
}
