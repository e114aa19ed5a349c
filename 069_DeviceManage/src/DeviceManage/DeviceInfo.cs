namespace DeviceManage
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Converter;
    using Helper;

    /// <summary>
    /// Defines the <see cref="DeviceInfo" />
    /// </summary>
    public class DeviceInfo : IDeviceInfo
    {
        #region Fields

        #region 以下为修改前的属性
        /// <summary>
        /// Defines the serial_number
        /// </summary>
        private string _serialNumber;

        /// <summary>
        /// Defines the full_serial_number
        /// </summary>
        private string _fullSerialNumber;

        /// <summary>
        /// Defines the hid_serial_number
        /// </summary>
        private string _hidSerialNumber;

        /// <summary>
        /// Defines the _caption
        /// </summary>
        private string _caption;

        /// <summary>
        /// Defines the _enabledModules
        /// </summary>
        private List<string> _enabledModules = new List<string>();

        /// <summary>
        /// Defines the _capacity
        /// </summary>
        private long _capacity;

        /// <summary>
        /// Defines the _partitions
        /// </summary>
        public ObservableCollection<IDevicePartitions> _partitions;

        /// <summary>
        /// Defines the _pid
        /// </summary>
        private int _pid;

        /// <summary>
        /// Defines the _vid
        /// </summary>
        private int _vid;

        /// <summary>
        /// Defines the _fw_revision
        /// </summary>
        private string _fw_revision;

        /// <summary>
        /// Defines the _image
        /// </summary>
        private string _image;

        /// <summary>
        /// Defines the _drivecard_image
        /// </summary>
        private string _drivecard_image;

        /// <summary>
        /// Defines the _headercard_image_png
        /// </summary>
        private string _headercard_image_png;

        /// <summary>
        /// Defines the _headercard_image_jpg
        /// </summary>
        private string _headercard_image_jpg;

        /// <summary>
        /// Defines the _usbDevices
        /// </summary>
        private ObservableCollection<IDeviceInfo> _usbDevices = new ObservableCollection<IDeviceInfo>();

        /// <summary>
        /// Defines the _slots
        /// </summary>
        private List<Slot> _slots = new List<Slot>();

        /// <summary>
        /// Defines the _memoryCards
        /// </summary>
        private ObservableCollection<IDeviceInfo> _memoryCards = new ObservableCollection<IDeviceInfo>();

        #region Serial Number ===========================

        /// <summary>
        /// Gets or sets the SerialNumber
        /// </summary>
        public string SerialNumber
        {
            get => _serialNumber;
            set
            {
                // Every setter in this class only assigns a value and raises no change
                // notification. The check for inequality makes no difference to the result.
                if (_serialNumber != value)
                {
                    _serialNumber = value;
                }
            }
        }

        #endregion

        #region FullSerialNumber ===========================

        /// <summary>
        /// Gets or sets the FullSerialNumber
        /// </summary>
        public string FullSerialNumber
        {
            get => _fullSerialNumber;
            set
            {
                if (_fullSerialNumber != value)
                {
                    _fullSerialNumber = value;
                }
            }
        }

        #endregion

        #region HidSerialNumber ===========================

        /// <summary>
        /// Gets or sets the HidSerialNumber
        /// </summary>
        public string HidSerialNumber
        {
            get => _hidSerialNumber;
            set
            {
                if (_hidSerialNumber != value)
                {
                    _hidSerialNumber = value;
                }
            }
        }

        #endregion

        #region Caption ===========================

        /// <summary>
        /// Gets or sets the Caption
        /// </summary>
        public string Caption
        {
            get => _caption;
            set
            {
                if (_caption != value)
                {
                    _caption = value;
                }
            }
        }

        #endregion

        #region EnabledModules ===========================

        /// <summary>
        /// Gets or sets the EnabledModules
        /// </summary>
        public List<string> EnabledModules
        {
            get => _enabledModules;
            set
            {
                // The setter compares references only, so assigning a different list that holds
                // the same items still replaces the stored list.
                if (_enabledModules != value)
                {
                    _enabledModules = value;
                }
            }
        }

        #endregion

        #region Capacity ===========================

        /// <summary>
        /// Gets or sets the Capacity
        /// </summary>
        public long Capacity
        {
            get => _capacity;
            set
            {
                if (_capacity != value)
                {
                    _capacity = value;
                }
            }
        }

        /// <summary>
        /// Gets the CapacityString
        /// </summary>
        public string CapacityString
        {
            // The two flags are passed straight to Utility.CoverterCapacityToString; their meaning
            // is defined there.
            get => Utility.CoverterCapacityToString(Capacity, true, true);
        }

        /// <summary>
        /// Gets the Partitions
        /// </summary>
        public ObservableCollection<IDevicePartitions> Partitions
        {
            get
            {
                // The list is created lazily, so Partitions never returns null. The field is
                // public, though, and can still be set to null directly; the next read then
                // creates a new, empty collection.
                if (_partitions == null)
                {
                    _partitions = new ObservableCollection<IDevicePartitions>();
                }

                return _partitions;
            }
        }

        #endregion

        #region PID / VID ===========================

        /// <summary>
        /// Gets or sets the PID
        /// </summary>
        public int PID
        {
            get => _pid;
            set
            {
                if (_pid != value)
                {
                    _pid = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the VID
        /// </summary>
        public int VID
        {
            get => _vid;
            set
            {
                if (_vid != value)
                {
                    _vid = value;
                }
            }
        }

        #endregion

        #region FW_revision ===========================

        /// <summary>
        /// Gets or sets the FW_revision
        /// </summary>
        public string FW_revision
        {
            get => _fw_revision;
            set
            {
                if (_fw_revision != value)
                {
                    _fw_revision = value;
                }
            }
        }

        #endregion

        #region Image ===========================

        /// <summary>
        /// Gets or sets the Image
        /// </summary>
        public string Image
        {
            get => _image;
            set
            {
                if (_image != value)
                {
                    _image = value;
                }
            }
        }

        #endregion

        #region DrivecardImage ===========================

        /// <summary>
        /// Gets or sets the DrivecardImage
        /// </summary>
        public string DrivecardImage
        {
            get => _drivecard_image;
            set
            {
                if (_drivecard_image != value)
                {
                    _drivecard_image = value;
                }
            }
        }

        #endregion

        #region HeadercardImagePng ===========================

        /// <summary>
        /// Gets or sets the HeadercardImagePng
        /// </summary>
        public string HeadercardImagePng
        {
            get => _headercard_image_png;
            set
            {
                if (_headercard_image_png != value)
                {
                    _headercard_image_png = value;
                }
            }
        }

        #endregion

        #region HeadercardImageJpg ===========================

        /// <summary>
        /// Gets or sets the HeadercardImageJpg
        /// </summary>
        public string HeadercardImageJpg
        {
            get => _headercard_image_jpg;
            set
            {
                if (_headercard_image_jpg != value)
                {
                    _headercard_image_jpg = value;
                }
            }
        }

        #endregion

        #endregion

        #region ParentPID / ParentVID ===========================

        /// <summary>
        /// Gets or sets the _parentPID
        /// </summary>
        public int ParentPID { get; set; }

        /// <summary>
        /// Gets or sets the _parentVID is a 16-bit unsigned number that uniquely identifies the device vendor.
        /// </summary>
        public int ParentVID { get; set; }

        #endregion

        #region ParentDeviceID ===========================

        /// <summary>
        /// Gets or sets the ParentDeviceID
        /// </summary>
        public string ParentDeviceID { get; set; }

        #endregion

        #region DeviceID ===========================

        /// <summary>
        /// Gets or sets the DeviceID
        /// </summary>
        public string DeviceID { get; set; }

        #endregion

        #region PNPDeviceID ===========================

        /// <summary>
        /// Gets or sets the PNPDeviceID
        /// </summary>
        public string PNPDeviceID { get; set; }

        #endregion

        #region Model ===========================

        /// <summary>
        /// Gets or sets the Model
        /// </summary>
        public string Model { get; set; }

        #endregion

        #region IsRemovableMedia ===========================

        /// <summary>
        /// Gets or sets a value indicating whether the Media has a Removable FlashDrive
        /// True if has, False if not.
        /// </summary>
        public bool IsRemovableMedia { get; set; }
        #endregion

        #region IsExternalDevice ===========================

        /// <summary>
        /// Gets or sets a value indicating whether The Device is External [USB/FireWire]
        /// False when device External connection is false / InternalDevice
        /// </summary>
        public bool IsExternalDevice { get; set; }

        #endregion

        #region IsThunderboltDevice ===========================

        /// <summary>
        /// Gets or sets a value indicating whether The Device is connected to Thunderbolt 3 port.
        /// </summary>
        public bool IsThunderboltDevice { get; set; }

        #endregion
        #region Checkusb ===========================

        public int CheckUsbLevel { get; set; }

        public string CheckUsbDeviceID { get; set; }

        public int CheckUsbPID { get; set; }

        public int CheckUsbVID { get; set; }

        #endregion
        #region UsbDevices ===========================

        /// <summary>
        /// Gets or sets the _usbDevices
        /// </summary>
        public ObservableCollection<IDeviceInfo> UsbDevices
        {
            get => _usbDevices;
            set
            {
                // Assigning null is allowed. AddToUsbDevices recreates the list, but IsSame and
                // callers that read Count will then see null.
                if (_usbDevices != value)
                {
                    _usbDevices = value;
                }
            }
        }

        /// <summary>
        /// Add a USB device to UsbDevices
        /// </summary>
        /// <param name="usbDevice"></param>
        /// <returns></returns>
        public bool AddToUsbDevices(IDeviceInfo usbDevice)
        {
            // When UsbDevices was set to null from outside, a fresh collection is created so that
            // the lock below always has an object to lock on.
            if (UsbDevices == null)
            {
                UsbDevices = new ObservableCollection<IDeviceInfo>();
            }

            // The lock uses the collection instance itself. Replacing UsbDevices through the
            // setter while another thread holds the lock lets the two threads lock different
            // objects.
            lock (UsbDevices)
            {
                // Devices are told apart by SerialNumber only. A second device with the same
                // serial number is refused and false is returned, even when its other fields
                // differ. A null usbDevice throws here when the list is non-empty.
                foreach (IDeviceInfo di in UsbDevices)
                {
                    if (di.SerialNumber == usbDevice.SerialNumber)
                    {
                        return false;
                    }
                }

                // Adding raises CollectionChanged on the calling thread, while the lock is still
                // held.
                UsbDevices.Add(usbDevice);
            }

            return true;
        }

        /// <summary>
        /// Remove a USB device from UsbDevices
        /// </summary>
        /// <param name="usbDevice"></param>
        /// <returns></returns>
        public bool RemoveFromUsbDevices(IDeviceInfo usbDevice)
        {
            if (UsbDevices != null)
            {
                lock (UsbDevices)
                {
                    int index = -1;
                    // The loop runs from the end, so when serial numbers repeat, the last matching
                    // entry is the one removed and any earlier duplicates stay in the list.
                    for (int i = UsbDevices.Count - 1; i >= 0; i--)
                    {
                        if (UsbDevices[i].SerialNumber == usbDevice.SerialNumber)
                        {
                            index = i;
                            break;
                        }
                    }

                    if (index >= 0)
                    {
                        UsbDevices.RemoveAt(index);
                        return true;
                    }
                }
            }

            // False means either that the list was null or that no entry had a matching
            // SerialNumber.
            return false;
        }

        #endregion

        #region DiskParts ===========================

        /// <summary>
        /// Gets or sets DiskPartitions
        /// </summary>
        public List<DasBasicPart> DiskParts { get; set; }

        #endregion

        #region IsMemoryCard ===========================
        
        /// <summary>
        /// Gets or sets a value indicating whether IsMemoryCard
        /// </summary>
        public bool IsMemoryCard { get; set; }

        #endregion
        #region MemoryCardType ===========================

        /// <summary>
        /// Gets or sets MemoryCardType
        /// </summary>
        public MemoryCardTypes MemoryCardType { get; set; }

        #endregion

        #region IsExistSlots ==============================

        /// <summary>
        /// Gets or sets a value indicating whether IsExistSlots
        /// </summary>
        public bool IsExistSlots { get; set; }

        #endregion

        #region Slots ==============================

        /// <summary>
        /// Gets or sets the _slots
        /// </summary>
        public List<Slot> Slots
        {
            get => _slots;
            set
            {
                if (_slots != value)
                {
                    _slots = value;
                }
            }
        }

        #endregion

        #region MemoryCards ===========================

        /// <summary>
        /// Gets or sets the _memoryCards
        /// </summary>
        public ObservableCollection<IDeviceInfo> MemoryCards
        {
            get => _memoryCards;
            set
            {
                if (_memoryCards != value)
                {
                    _memoryCards = value;
                }
            }
        }

        #endregion

        #region IsSlotEmpty ===========================

        /// <summary>
        ///  Gets or sets a value indicating whether IsSlotEmpty
        /// </summary>
        public bool IsSlotEmpty { get; set; }
#endregion
        #region GrandfatherPnpDeviceID ===========================

        /// <summary>
        /// Gets or sets GrandfatherPnpDeviceID
        /// </summary>
        public string GrandfatherPnpDeviceID { get; set; }

        #endregion
        #region UsbConnectionType ===========================

        /// <summary>
        /// Gets or sets UsbConnectionType
        /// </summary>
        public UsbConnectionTypes UsbConnectionType { get; set; }

        #endregion
        #region Driver properties ===========================

        /// <summary>
        /// Gets or sets a value indicating whether the device is ejectable
        /// </summary>
        public bool IsEjectable { get; set; } = true;

        /// <summary>
        /// Device is Valid.
        /// When Any of the partitions is in a valid state.
        /// </summary>
        public bool IsValid
        {
            // Once IsOsVersionNotSupported is set, it overrides everything else and the device is
            // never valid. A device with no partitions counts as valid. Otherwise at least one
            // partition must be in one of the listed statuses; Unreadable and Failed are counted
            // as valid too, so any other status on every partition makes the device invalid.
            get
            {
                if (IsOsVersionNotSupported)
                {
                    return false;
                }

                if (Partitions.Count > 0)
                {
                    bool valid = false;
                    foreach (var partition in Partitions)
                    {
                        if (partition.Status == VolumeStatus.Full
                           || partition.Status == VolumeStatus.Formatted
                           || partition.Status == VolumeStatus.Readonly
                           || partition.Status == VolumeStatus.Unreadable
                           || partition.Status == VolumeStatus.Failed)
                        {
                            valid = true;
                            break;
                        }
                    }

                    return valid;
                }

                return true;
            }
        }

        #endregion

        #region Xbox - OS Version [Not supported]

        /// <summary>
        /// Gets or sets a value indicating whether IsOsVersionNotSupported is usefull for checking Xbox system version
        /// and disabling commands based on that version.
        /// </summary>
        public bool IsOsVersionNotSupported { get; set; }

        /// <summary>
        /// Gets or sets MinSupportedOsVersion
        /// </summary>
        public string MinSupportedOsVersion { get; set; }

        #endregion

        #region Xbox format ===========================

        /// <summary>
        /// Gets or sets a value indicating whether IsXboxFormat is a Xbox Drive. 
        /// True if it is.
        /// </summary>
        public bool IsXboxFormat { get; set; }        

        /// <summary>
        /// Gets or sets a value indicating whether the device is a storage pool device
        /// </summary>
        public bool IsStoragePoolDevice { get; set; }
        #endregion      

        #region Properties to use internally on driver ====================

        /// <summary>
        /// Check if device compares
        /// </summary>
        /// <param name="compareOne"></param>
        /// <returns></returns>
        public bool IsSame(IDeviceInfo compareOne)
        {
            // Every scalar field listed here must match exactly; string fields are compared by
            // ordinal value, so a null and an empty string count as different. CheckUsbLevel and
            // EnabledModules are left out, so a change to either alone does not make two
            // descriptions differ. Slots is left out as well.
            if (DeviceID != compareOne.DeviceID
                || PNPDeviceID != compareOne.PNPDeviceID
                || Model != compareOne.Model
                || SerialNumber != compareOne.SerialNumber
                || FullSerialNumber != compareOne.FullSerialNumber
                || HidSerialNumber != compareOne.HidSerialNumber
                || Caption != compareOne.Caption
                || Image != compareOne.Image
                || DrivecardImage != compareOne.DrivecardImage
                || HeadercardImagePng != compareOne.HeadercardImagePng

                || HeadercardImageJpg != compareOne.HeadercardImageJpg
                || IsThunderboltDevice != compareOne.IsThunderboltDevice
                || Capacity != compareOne.Capacity

                || PID != compareOne.PID
                || VID != compareOne.VID
                || ParentPID != compareOne.ParentPID
                || ParentVID != compareOne.ParentVID

                || ParentDeviceID != compareOne.ParentDeviceID
                || FW_revision != compareOne.FW_revision

                || IsRemovableMedia != compareOne.IsRemovableMedia
                || IsExternalDevice != compareOne.IsExternalDevice

                || IsMemoryCard != compareOne.IsMemoryCard
                || MemoryCardType != compareOne.MemoryCardType
                || IsExistSlots != compareOne.IsExistSlots
                || IsSlotEmpty != compareOne.IsSlotEmpty

                || GrandfatherPnpDeviceID != compareOne.GrandfatherPnpDeviceID
                || UsbConnectionType != compareOne.UsbConnectionType

                || IsEjectable != compareOne.IsEjectable
                || IsOsVersionNotSupported != compareOne.IsOsVersionNotSupported
                || MinSupportedOsVersion != compareOne.MinSupportedOsVersion
                || IsXboxFormat != compareOne.IsXboxFormat
                || CheckUsbDeviceID != compareOne.CheckUsbDeviceID
                || CheckUsbPID != compareOne.CheckUsbPID
                || CheckUsbVID != compareOne.CheckUsbVID
                || IsStoragePoolDevice != compareOne.IsStoragePoolDevice

            )
            {
                return false;
            }

            // The four child-list checks share one shape: when both lists have the same length and
            // are non-empty, each non-null entry must have a match in the other list that is also
            // the same, found here by SerialNumber; otherwise only the lengths are compared, so
            // two lists of equal length with nothing in them pass. What IsSameLenght returns when
            // one or both lists are null is decided by Extensions, not here.
            if (Extensions.IsSameLenght(UsbDevices, compareOne.UsbDevices) && UsbDevices.Count > 0)
            {
                foreach (IDeviceInfo device in UsbDevices)
                {
                    if (device != null)
                    {
                        // The match is looked up by SerialNumber, so when two USB devices share a
                        // serial number, every entry is checked against the first one found in the
                        // other list. Null entries in this list are skipped, while null entries in
                        // the other list still count towards its length.
                        IDeviceInfo same = compareOne.UsbDevices.FirstOrDefault(x => x.SerialNumber == device.SerialNumber);

                        // The recursive call runs as same.IsSame(device), with the other side as
                        // the receiver, so the nested comparison of child lists starts from the
                        // other object's lists.
                        if (same == null || (!same.IsSame(device)))
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                if (!Extensions.IsSameLenght(UsbDevices, compareOne.UsbDevices))
                {
                    return false;
                }
            }

            // Partitions are matched by VolumeNumber, not by position. Reading Partitions on
            // either side creates an empty collection when none exists yet, so this check never
            // sees a null list from this class.
            if (Extensions.IsSameLenght(Partitions, compareOne.Partitions) && Partitions.Count > 0)
            {
                bool diffList = true;

                foreach (IDevicePartitions partition in Partitions)
                {
                    if (partition != null)
                    {
                        // When VolumeNumber repeats within a list, each of those partitions is
                        // compared only against the first one in the other list that has that
                        // number.
                        IDevicePartitions same = compareOne.Partitions.FirstOrDefault(x => x.VolumeNumber == partition.VolumeNumber);

                        if (same == null || (!same.IsSame(partition)))
                        {
                            diffList = false;
                            break;
                        }
                    }
                }

                if (diffList == false)
                {
                    return false;
                }
            }
            else
            {
                if (!Extensions.IsSameLenght(Partitions, compareOne.Partitions))
                {
                    return false;
                }
            }

            // DiskParts has no default value and may be null. Calling DiskParts.Count is reached
            // only after IsSameLenght returns true, so whether a null list fails here depends on
            // how IsSameLenght treats nulls.
            if (Extensions.IsSameLenght(DiskParts, compareOne.DiskParts) && DiskParts.Count > 0)
            {
                bool diffList = true;

                foreach (DasBasicPart partition in DiskParts)
                {
                    if (partition != null)
                    {
                        // Disk parts are matched by SerialNumber, following the same rule as USB
                        // devices.
                        DasBasicPart same = compareOne.DiskParts.FirstOrDefault(x => x.SerialNumber == partition.SerialNumber);

                        if (same == null || (!same.IsSame(partition)))
                        {
                            diffList = false;
                            break;
                        }
                    }
                }

                if (diffList == false)
                {
                    return false;
                }
            }
            else
            {
                if (!Extensions.IsSameLenght(DiskParts, compareOne.DiskParts))
                {
                    return false;
                }
            }

            // Memory cards are compared in the same way, matched by SerialNumber and checked with
            // a recursive IsSame.
            if (Extensions.IsSameLenght(MemoryCards, compareOne.MemoryCards) && MemoryCards.Count > 0)
            {
                bool diffList = true;

                foreach (IDeviceInfo device in MemoryCards)
                {
                    if (device != null)
                    {
                        IDeviceInfo same = compareOne.MemoryCards.FirstOrDefault(x => x.SerialNumber == device.SerialNumber);

                        if (same == null || (!same.IsSame(device)))
                        {
                            diffList = false;
                            break;
                        }
                    }
                }

                if (diffList == false)
                {
                    return false;
                }
            }
            else
            {
                if (!Extensions.IsSameLenght(MemoryCards, compareOne.MemoryCards))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Override ToString for DeviceInfo (debugging purpose)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Partitions never returns null, so the null-conditional here always yields a number.
            return $"SerialNumber:{SerialNumber},"
                   + $"VID:{Utility.IntToHexString(VID)}, PID:{Utility.IntToHexString(PID)}, Partitions count:{Partitions?.Count}, "
                   + $"IsExternalDevice:{IsExternalDevice}, IsRemovableMedia:{IsRemovableMedia}, IsThunderboltDevice: {IsThunderboltDevice}";
        }
        #endregion   
        #endregion
    }
}
