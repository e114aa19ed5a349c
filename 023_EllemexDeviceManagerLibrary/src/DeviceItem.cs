/*
 * Models a connected device as an abstract base class that subclasses fill in with capabilities,
 * volumes and file operations. Boolean capability properties decode two integer bitmasks,
 * DeviceCapabilities and DeviceFSCapabilities, through HasBits, and a few others test DeviceType
 * instead. GetTargetPath builds a destination path from a volume, a media-kind folder taken from
 * settings and an optional subfolder, and creates that folder through the subclass's FolderExists
 * and CreateFolder. Volume, space, name and status properties raise PropertyChanged through
 * ReportPropertyChanged. Two items are equal when their DeviceUri values are equal, and the hash
 * code follows the same rule.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;

using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.DeviceManagerLibrary.Properties;

using System.ComponentModel;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using Ellemex.MediaLibrary;

namespace Ellemex.DeviceManagerLibrary
{
    /// <summary>
    /// Pairs a translated string with an integer score; GetTranslatorPath returns it, and the class
    /// has no behavior of its own.
    /// </summary>
    public sealed class TranslationAndScore
    {
        public string Translation { get; set; }
        public int Score { get; set; }
    } 
    /// <summary>
    /// Base class of device. It implements basic functions of a device.
    /// </summary>
    public abstract class DeviceItem : INotifyPropertyChanged
    {
        /// <summary>
        /// IsAndroidDevice resolves each of these names against every volume's Uri, and one folder
        /// found on any volume is enough.
        /// </summary>
        private readonly string[] foldersInAndroidRoot = new string[] { ".android_secure", "android", ".android" };
        /// <summary>
        /// This is built from settings when the type is first used, so a malformed setting makes
        /// the Uri constructor throw and surfaces as a TypeInitializationException.
        /// </summary>
        public static readonly Uri ITunesUri = new Uri(Settings.Default.ITunesUri);
        VolumeInfo maxFlashFreeSpaceVolumeInfo;
        VolumeInfo maxMemoryFreeSpaceVolumeInfo;
        /// <summary>
        /// This is the subclass-maintained fallback; CurrentVolumeInfo exposes it only while the
        /// public currentVolumeInfo below is still null.
        /// </summary>
        private VolumeInfo _internalCurrentVolumeInfo;
        VolumeInfo currentVolumeInfo;
        bool isKwikDevice;
        public event PropertyChangedEventHandler PropertyChanged;
        long totalSpace;
        string name;
        long freeSpace;
        DeviceConnectorLib.NMDevS_EVENT_TYPE deviceStatus;

        /// <summary>
        /// Do some initialization.
        /// </summary>
        /// <param name="deviceUri"></param>
        /// 
        protected DeviceItem(Uri deviceUri)
        {
            // The argument is only checked here, not stored, so DeviceUri stays null until someone
            // assigns it through its setter.
            if (null == deviceUri)
            {
                throw new ArgumentNullException("deviceUri");
            }
            // Every device starts with this flag set, and callers must clear it explicitly.
            SuppressAddToLibraryInfo = true;
        }

        /// <summary>
        /// compute the target path
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="extension"></param>
        /// <param name="volumeUri"></param>
        /// <param name="mediaKind"></param>
        /// <returns>the target path, fileName+Extension</returns>
        public string GetTargetPath(string fileName, string extension, Uri volumeUri, MediaKind mediaKind)
        {
            // assume input is not escaped!
            return GetTargetPath(fileName, extension, volumeUri, mediaKind, true, "");
        }

        // if not escaped -> assumed escaped
        public string GetTargetPath(string fileName, string extension, Uri volumeUri, MediaKind mediaKind, bool escaped, string folderStructurePath)
        {
            // Returns null when volumeUri is null, when fileName or extension is empty, or when
            // the media kind maps to no folder, so callers must handle a null path.
            if(volumeUri != null && !string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(extension))
            {
                string folderInVolume = GetFolderByMediaKind(mediaKind);
                if (!string.IsNullOrEmpty(folderInVolume))
                {
                    string fullFolderPath = Path.Combine(volumeUri.AbsoluteUri, folderInVolume);
                    if (!string.IsNullOrEmpty(folderStructurePath))
                    {
                        fullFolderPath = Path.Combine(fullFolderPath, folderStructurePath);
                    }

                    Uri folderUri = new Uri(fullFolderPath, UriKind.Absolute);
                    
                    // Computing a path creates the folder as a side effect, so a call can leave a
                    // new directory on the device even if no file is ever copied there. The result
                    // of CreateFolder is not checked.
                    if(!FolderExists(folderUri))
                    {
                        CreateFolder(folderUri);
                    }

                    // The extension is concatenated as given, so it must carry its own leading
                    // dot, for example "song" + ".mp3".
                    string targetPath = fileName + extension;
                    if (escaped)
                    {
                        // Only the file name is percent-encoded, never the folder part. For
                        // example, "a b.mp3" becomes "a%20b.mp3".
                        targetPath = Uri.EscapeDataString(targetPath);
                    }

                    targetPath = Path.Combine(fullFolderPath, targetPath);
                    return targetPath;
                }
            }
            return null;
        }

        /// <summary>
        /// Audio, Photo and Video map to configured folder names, and any other kind yields null,
        /// which makes GetTargetPath return null. Subclasses may override this mapping.
        /// </summary>
        public virtual string GetFolderByMediaKind(MediaKind mediaKind)
        {            
            switch (mediaKind)
            {
                case MediaKind.Audio:
                    return Settings.Default.DefaultMusicFolder;
                case MediaKind.Photo:
                    return Settings.Default.DefaultPhotoFolder;
                case MediaKind.Video:
                    return Settings.Default.DefaultVideoFolder;
                default:
                    return null;
            }
        }

        public virtual bool HasOtherFolderExceptDCIM()
        {
            return false; // default, if device does not provide special handling within the class
        }

        /// <summary>
        /// A ManualresetEvent is used to save the result of device scanning and inserting process.
        /// </summary>
        public ManualResetEvent ManualResetEvent
        {
            // This auto-property has no initial value and stays null until a caller assigns an
            // event.
            get;
            set;
        }

        /// <summary>
        /// Does this device has standard file. If it has standard file, AV files will be copy to first;
        /// </summary>
        public bool HasStandardFile
        {
            // Only subclasses can set this value, and it is false until they do.
            get;
            protected set;
        }

        public bool IsConnectedAtStartup
        {
            get;
            set;
        }

        public VolumeInfo MaxFlashFreeSpaceVolumeInfo
        {
            get { return maxFlashFreeSpaceVolumeInfo; }

            // A null value is ignored, so once set the property can never be cleared again. The
            // change event fires only when the new value differs from the stored one.
            protected set
            {
                if (value != null)
                {
                    if (maxFlashFreeSpaceVolumeInfo != value)
                    {
                        maxFlashFreeSpaceVolumeInfo = value;
                        ReportPropertyChanged("MaxFlashFreeSpaceVolumeInfo");
                    }
                }
            }
        }

        public VolumeInfo MaxMemoryFreeSpaceVolumeInfo
        {
            get { return maxMemoryFreeSpaceVolumeInfo; }

            // The same rule applies as for the flash volume: null is ignored and the event fires
            // only on a real change.
            protected set
            {
                if (value != null)
                {
                    if (maxMemoryFreeSpaceVolumeInfo != value)
                    {
                        maxMemoryFreeSpaceVolumeInfo = value;
                        ReportPropertyChanged("MaxMemoryFreeSpaceVolumeInfo");
                    }
                }
            }
        }

        protected VolumeInfo InternalCurrentVolumeInfo
        {
            get
            {
                return _internalCurrentVolumeInfo;
            }

            // Unlike the public setter, this one accepts null. It raises CurrentVolumeInfo only
            // while no public value overrides it, because otherwise the visible value does not
            // change.
            set
            {
                // VolumeInfo has no == operator, so references are compared: an equal but distinct instance
                // still replaces the old one and raises the event.
                if (_internalCurrentVolumeInfo != value)
                {
                    _internalCurrentVolumeInfo = value;

                    if (null == currentVolumeInfo)
                    {
                        ReportPropertyChanged("CurrentVolumeInfo");
                    }
                }
            }
        }

        public VolumeInfo CurrentVolumeInfo
        {
            get 
            {
                // The public value wins over the internal one whenever it is set.
                return (currentVolumeInfo != null) ? currentVolumeInfo : InternalCurrentVolumeInfo;
            }

            set
            {
                // Null is ignored here, so once a public value is assigned, the internal fallback
                // can never show through this getter again.
                if (value != null)
                {
                    if (currentVolumeInfo != value)
                    {
                        currentVolumeInfo = value;
                        ReportPropertyChanged("CurrentVolumeInfo");
                    }
                }
            }
        }

        public bool IsUSBOrKnownASDevice
        {
            get
            {
                // Returns true for any of the USB capability bits tested by IsUSBDevice, or for
                // any of the six listed device types.
                return (IsUSBDevice ||
                    DeviceType == DeviceType.Pda ||
                    DeviceType == DeviceType.WifiDevice ||
                    DeviceType == DeviceType.CloudStorage ||
                    DeviceType == DeviceType.PCStorage ||
                    DeviceType == DeviceType.PortableMediaPlayer ||
                    DeviceType == DeviceType.UPnP);
            }
        }

        public bool IsAndroidDevice
        {
            get { return (0 == VolumeCount || Volumes.Any(volume => volume.FilePath != null && foldersInAndroidRoot.Any(folder => FolderExists(new Uri(volume.Uri, folder))))); }
        }

        public bool IsKwikDevice
        {
            get
            {
                return (this.isKwikDevice);
            }
            internal set
            {
                // The event is raised only on a real change, and only code in this assembly can
                // set the flag.
                if (value != this.isKwikDevice)
                {
                    this.isKwikDevice = value;
                    ReportPropertyChanged("IsKwikDevice");
                }
            }
        }

        public DeviceConnectorLib.INMDevSPlaceholderTranslator PlaceholderTranslator { get; protected set; }

        public NMDataServicesLib.INMDSFileSystemOperations2 FileSystemOperations2 
        { 
            get 
            {
                // Returns null when FileSystemOperations is null or when the object does not
                // implement the second interface.
                return (this.FileSystemOperations as NMDataServicesLib.INMDSFileSystemOperations2);
            }
        }

        public NMDataServicesLib.INMDSFileSystemOperations FileSystemOperations { get; protected set; }

        public string DeviceId { get; set; }

        public string TypeId { get; protected set; }

        public string MethodId { get; protected set; }

        public bool IsUSBModeSupported { get; protected set; }

        public Uri DeviceUrl { get; protected set; }

        /// <summary>
        /// Returns an bool value that indicates the device whether is an external hard disk
        /// </summary>
        public bool IsExternalHardDisk
        {
            get
            {
                // Uses CurrentVolumeInfo, so the internal fallback volume counts here too. A
                // non-USB device is never reported as an external disk.
                if ((null == CurrentVolumeInfo) || !IsUSBDevice) { return false; };
                return CurrentVolumeInfo.IsOnExternalHardDisk;
            }
        }

        public long TotalSpace
        {
            get { return totalSpace; }
            // Unlike Name, this setter raises the change event on every assignment, even when the
            // value is unchanged.
            protected set
            {
                totalSpace = value;
                ReportPropertyChanged("TotalSpace");
            }
        }

        /// <summary>
        /// True, if device provides a fix memory (e.g. a harddisk).
        /// </summary>
        public bool HasFixedMemory { get; protected set; }


        public string Name
        {
            get { return name; }
            set
            {
                // Null or empty names are ignored, so a name cannot be cleared once it is set.
                if (name != value && !string.IsNullOrEmpty(value))
                {
                    name = value;
                    ReportPropertyChanged("Name");
                }
            }
        }

        public bool HasMultipleKindVolumes { get; protected set; }
        public long FreeSpace
        {
            get { return freeSpace; }
            protected set
            {
                // Like TotalSpace, this setter raises the event on every assignment, even when the
                // value is unchanged.
                freeSpace = value;
                ReportPropertyChanged("FreeSpace");
            }
        }

        public Uri DeviceUri { get; set; }

        /// <summary>
        /// Every flag property below tests bits of this mask. While it is zero, they all return
        /// false.
        /// </summary>
        protected int DeviceCapabilities { get; set; }

        protected int DeviceFSCapabilities { get; set; }

        public bool IsSlowDevice
        {
            get
            {
                return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_MS_TAGS_NOT_AVAILABLE);
            }
        }
        
        public bool IsFileMonitorEnabled
        {
            get
            {
                // Either of two bits is enough. Both are also tested by IsUSBDevice, so any device
                // with file monitoring is also reported as a USB device.
                return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_USB_PMP_DOES_NOTIFY_CHANGES)
                    || HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_HAS_MONITORING_IF);
            }
        }

        // identify MSC or PMP
        public bool IsUSBDevice
        {
            get
            {
                // Adds one more bit to the two tested by IsFileMonitorEnabled, and any single bit
                // makes the result true.
                return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_USB_PMP_DOES_NOTIFY_CHANGES)
                    || HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_HAS_MONITORING_IF)
                    || HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_IS_USB_AND_SPECIAL);
            }
        }

        public bool CanConfigureDevice
        {
            get
            {
                // Depends on DeviceType alone, not on the capability bitmask.
                return (DeviceType == DeviceType.MassStorage) || (DeviceType == DeviceType.PortableMediaPlayer) || (DeviceType == DeviceType.WifiDevice);
            }
        }

        public bool HasRemovableDataCarriers
        {
            get
            {
                return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_CARRIER_CHANGEABLE);
            }
        }

        public bool HasCarrierUniqueIdentifier
        {
            get
            {
                return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_CARRIER_HAS_UNIQUE_NAME);
            }
        }

        public bool HasCarrierSpaceInfo
        {
            get
            {
                return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_GATHERS_CARRIER_SPACE_INFOS);
            }
        }

        public bool HasMultipleVolumes
        {
            get
            {
                // Depends on the subclass's VolumeCount, so this is false for both zero and one
                // volume.
                return VolumeCount > 1;
            }
        }

        public bool HasDeviceUniqueIdentifier
        {
            get
            {
                return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_DEVICE_HAS_UNIQUE_ID);
            }
        }


        /// <summary>
        /// This is virtual, so a subclass may answer without using the bitmask.
        /// </summary>
        public virtual bool CanWrite
        {
            get
            {
                return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_WRITEABLE);
            }
        }

        public bool CanShowPhoto
        {
            get
            {
                return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_CAN_RENDER_PHOTOS);
            }
        }

        public bool CanPlayMusic
        {
            get
            {
                return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_CAN_RENDER_MUSIC);
            }
        }

        public bool CanPlayVideo
        {
            get
            {
                return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_CAN_RENDER_VIDEOS);
            }
        }

        public bool CanSupportCreateStreamOnDevice { get; protected set; }

        public bool CanSupportCopyToLocalFSOperation
        {
            get
            {
                // Reads the separate file-system mask, whose bits come from DeviceFSOperation
                // rather than DeviceQueriedCapabilities.
                return HasBits(DeviceFSCapabilities, (int)DeviceFSOperation.DEV_OP_CAP_COPY_LOCAL_ONTO_DEVICE);
            }
        }

        public bool CanSupportCopyToFileSysOperation
        {
            get
            {
                return HasBits(DeviceFSCapabilities, (int)DeviceFSOperation.DEV_OP_CAP_COPY_LOCAL_FILE_DIR_ON_DEVICE);
            }
        }

        public bool ResultNameMayDiffer
        {
            get
            {
                return HasBits(DeviceFSCapabilities, (int)DeviceFSOperation.DEV_OP_CAP_RESULTNAME_MAY_DIFFER);
            }
        }

        public bool DirectoryNameMayDiffer
        {
            get
            {
                return HasBits(DeviceFSCapabilities, (int)DeviceFSOperation.DEV_OP_CAP_DIRNAME_MAY_DIFFER);
            }
        }

        public bool CanSupportFileSysOperation
        {
            get
            {
                // True when either copy capability bit is set in the file-system mask.
                return this.CanSupportCopyToLocalFSOperation || this.CanSupportCopyToFileSysOperation;
            }
        }

        public bool IsDigitalCameraDevice
        {
            get { return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_IS_DIGITAL_CAMERA_DEVICE); }
        }

        public bool IsDigitalCamcorderDevice
        {
            get { return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_IS_DIGITAL_CAMCORDER_DEVICE); }
        }

        public bool IsCloudDevice
        {
            get { return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_IS_CLOUD_DEVICE);}
        }

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Pn")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pn")]
        public bool IsUPnPDevice
        {
            get { return HasBits(DeviceCapabilities, (int)DeviceQueriedCapabilities.DEV_CAP_IS_UPNP_DEVICE); }
        }

        /// <summary>
        /// Tests whether any of checkedBits is set, not whether all of them are. For example, bits
        /// 0101 and checkedBits 0110 give 0100, which is non-zero, so the result is true.
        /// </summary>
        public static bool HasBits(int bits, int checkedBits)
        {
            return ((bits & checkedBits) != 0);
        }

        public abstract void UpdateDeviceCapabilities(Uri deviceUri);

        public DeviceType DeviceType { get; protected set; }

        public abstract bool FolderExists(Uri folderUri);

        public abstract bool FileExists(Uri filePath);

        public DeviceConnectorLib.NMDevS_EVENT_TYPE DeviceStatus
        {
            get
            {
                return deviceStatus;
            }
            // This setter raises the event on every assignment, even when the status is unchanged.
            set
            {
                deviceStatus = value;
                ReportPropertyChanged("DeviceStatus");
            }
        }

        public DeviceItem CameraDeviceItem
        {
            get
            {
                // Returns null unless this is a camera whose camera URI is currently connected.
                DeviceItem deviceitem = null;

                if (CameraDeviceUri != null)
                {
                    deviceitem = DeviceManager.Instance.GetConnectedDevice(CameraDeviceUri);
                    if (deviceitem != null)
                    {
                        // Reading this property renames the looked-up item to this item's name,
                        // which raises Name on that item when the names differ.
                        deviceitem.Name = Name;
                    }
                }
                return deviceitem;
            }
        }

        public Uri CameraDeviceUri
        {
            get
            {
                // Non-camera devices get null. A USB camera gets a Uri whose scheme is
                // DeviceManager.DCIMFolderName and whose host is DeviceUri's host, so DeviceUri
                // must be set in that case. Any other camera uses DeviceUri itself.
                Uri deviceitem = null;

                if (IsDigitalCameraDevice)
                {
                    if (IsUSBDevice)
                    {
                        deviceitem = new Uri(DeviceManager.DCIMFolderName + "://" + DeviceUri.Host);
                    }
                    else
                    {
                        deviceitem = DeviceUri;
                    }
                }
                return deviceitem;
            }
        }

        public bool IsPortableDevice { get; set; }
        public bool SuppressAddToLibraryInfo { get; set; }

        public bool Equals(string deviceUri)
        {
            // The string must parse as an absolute Uri, or the Uri constructor throws before any
            // comparison is made.
            return Equals(new Uri(deviceUri));
        }

        public bool Equals(Uri deviceUri)
        {
            // Uri overloads ==, so distinct instances with the same address compare equal, and two
            // null DeviceUris also compare equal.
            return (DeviceUri == deviceUri);
        }

        public bool Equals(DeviceItem deviceItem)
        {
            // A null item is never equal.
            return (null != deviceItem) ? (DeviceUri == deviceItem.DeviceUri) : false;
        }

        public override bool Equals(object obj)
        {
            if (null == obj)
            {
                return false;
            }
            // Anything that is not a DeviceItem becomes null through the as cast and compares
            // false, so a Uri passed as object is unequal even where Equals(Uri) would return
            // true.
            return Equals(obj as DeviceItem);
        }

        public override int GetHashCode()
        {
            // Hashes by DeviceUri to stay consistent with Equals, and returns 0 when it is null.
            // DeviceUri has a public setter, so changing it while the item sits in a hashed
            // collection leaves the item under its old hash.
            return (null != DeviceUri) ? DeviceUri.GetHashCode() : 0;
        }

        /// <summary>
        /// These operations are abstract; GetTargetPath relies on FolderExists and CreateFolder,
        /// and IsAndroidDevice relies on FolderExists.
        /// </summary>
        public abstract string CopyFile(Uri sourceUri, Uri targetUri, IUIMediaItem mediaItem, int options, NMDataServicesLib.INMDSProgressCallback callback);
        public abstract void SetWPDCallback(DeviceConnectorLib.IDCProgressCallback callback);
        public abstract bool CreateFolder(Uri folderUri);
        public abstract void DeleteFolder(Uri folderUri);
        public abstract void DeleteFile(MediaKind mediaKind, Uri sourceUri);
        public abstract void Eject();
        public abstract TranslationAndScore GetTranslatorPath(string placeholder, Uri volumeUri);

        public abstract void EvaluateVolumeInfo();

        /// <summary>
        /// Update total/free space
        /// </summary>
        public abstract void UpdateVolumeSpace();

        /// <summary>
        /// IsAndroidDevice and HasMultipleVolumes both depend on this count.
        /// </summary>
        public abstract int VolumeCount { get; }

        public abstract ReadOnlyCollection<VolumeInfo> Volumes { get; }

        /// <summary>
        /// Raises one event per name, in the order given, on the caller's thread. It does nothing
        /// when there are no subscribers or when the array is null.
        /// </summary>
        protected void ReportPropertyChanged(params string[] properties)
        {
            if (PropertyChanged != null && properties != null)
            {
                foreach (var property in properties)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
        }
    }
}
