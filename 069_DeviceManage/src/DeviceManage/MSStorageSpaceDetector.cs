/*
 * Walks the WMI storage associations from a disk to its virtual disk, then to the pool behind it
 * and the pool's physical disks, turning each physical disk into a DeviceInfo. Detect stores the
 * list it returns under the virtual disk's id in a shared map, replacing any earlier result.
 * Remove takes that list out again and raises the removal event with it. Init may swap the logger
 * before use; the map is the only state shared between calls and is guarded by one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using BackItUp.NLogger;

namespace DeviceManage
{
    /// <summary>
    /// Finds the physical disks behind a Microsoft Storage Space (a virtual disk of a storage
    /// pool) through the Windows storage WMI classes, and remembers them per virtual disk so that
    /// removing the virtual disk reports the devices that went with it.
    /// </summary>
    public class MSStorageSpaceDetector
    {
        /// <summary>
        /// WMI namespace of the MSFT_ storage classes queried below.
        /// </summary>
        private const string StorageScope = @"root\Microsoft\Windows\Storage";

        /// <summary>
        /// With a disk number appended this forms the ids compared and built below; for example, 2
        /// gives \\.\PHYSICALDRIVE2.
        /// </summary>
        private const string PhysicalDrivePrefix = @"\\.\PHYSICALDRIVE";

        /// <summary>
        /// MSFT_PhysicalDisk BusType of a USB disk.
        /// </summary>
        private const int BusTypeUsb = 7;

        private static readonly MSStorageSpaceDetector _instance = new MSStorageSpaceDetector();

        /// <summary>
        /// Maps a virtual disk id to the devices last detected behind it; ids match regardless of
        /// case.
        /// </summary>
        private readonly Dictionary<string, List<IDeviceInfo>> _detectedDevices = new Dictionary<string, List<IDeviceInfo>>(StringComparer.OrdinalIgnoreCase);

        private readonly object _locker = new object();

        /// <summary>
        /// Default logger, used until Init supplies another.
        /// </summary>
        private ILog _log = LogHelper.DeviceLogger;

        public static MSStorageSpaceDetector Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Raised by Remove with the virtual disk's id and the devices detected behind it.
        /// </summary>
        public event Action<string, List<IDeviceInfo>> OnStorageSpaceDeviceRemovedEvent;

        private MSStorageSpaceDetector()
        {
        }

        /// <summary>
        /// A null log keeps the current logger.
        /// </summary>
        public void Init(ILog log)
        {
            if (log != null)
            {
                _log = log;
            }
        }

        /// <summary>
        /// The physical disks of the pool that holds the virtual disk deviceId ("\\.\PHYSICALDRIVEn"),
        /// each as a device the filter lets through. Empty when none is found or WMI fails.
        /// </summary>
        public List<IDeviceInfo> Detect(string deviceId, string serialNumber)
        {
            List<IDeviceInfo> devices = new List<IDeviceInfo>();
            try
            {
                var scope = new ManagementScope(StorageScope);
                // Every disk is queried and filtered in code, so several disks matching by number
                // or serial are each walked.
                foreach (ManagementObject disk in Query(scope, "SELECT * FROM MSFT_Disk"))
                {
                    if (!IsVirtualDisk(disk, deviceId, serialNumber))
                    {
                        continue;
                    }

                    foreach (ManagementObject virtualDisk in Related(disk, "MSFT_VirtualDiskToDisk"))
                    {
                        foreach (ManagementObject pool in Related(virtualDisk, "MSFT_StoragePoolToVirtualDisk"))
                        {
                            foreach (ManagementObject physicalDisk in Related(pool, "MSFT_StoragePoolToPhysicalDisk"))
                            {
                                DeviceInfo device = CreateDevice(physicalDisk);
                                // A device is added only if it has a serial,
                                // DeviceInfoHelper.IsAllowedToConnect lets it through and no
                                // device with the same serial (ignoring case) is already listed,
                                // so a disk reached twice appears once.
                                if (device != null
                                    && DeviceInfoHelper.IsAllowedToConnect(device)
                                    && !devices.Any(d => string.Compare(d.SerialNumber, device.SerialNumber, true) == 0))
                                {
                                    devices.Add(device);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The list is declared outside the try, so devices found before a WMI failure are
                // still returned and stored.
                _log.ErrorFormat("MSStorageSpaceDetector.Detect {0} ex: {1}", deviceId, ex);
            }

            lock (_locker)
            {
                // An empty result is stored too and overwrites an earlier detection; a null or
                // empty id is not stored, so Remove can't report it.
                if (!string.IsNullOrEmpty(deviceId))
                {
                    _detectedDevices[deviceId] = devices;
                }
            }

            _log.InfoFormat("MSStorageSpaceDetector.Detect {0}: {1} device(s)", deviceId, devices.Count);
            return devices;
        }

        /// <summary>
        /// Forgets the virtual disk and reports the devices detected behind it; a disk never
        /// detected reports nothing.
        /// </summary>
        public void Remove(string deviceId)
        {
            List<IDeviceInfo> removed;
            lock (_locker)
            {
                if (string.IsNullOrEmpty(deviceId) || !_detectedDevices.TryGetValue(deviceId, out removed))
                {
                    return;
                }

                // The event is raised after the lock is released, so handlers run without holding
                // it.
                _detectedDevices.Remove(deviceId);
            }

            OnStorageSpaceDeviceRemovedEvent?.Invoke(deviceId, removed);
        }

        private static bool IsVirtualDisk(ManagementBaseObject disk, string deviceId, string serialNumber)
        {
            // First test: deviceId \\.\PHYSICALDRIVE3 matches the disk whose Number is 3,
            // regardless of case.
            string number = Convert.ToString(disk["Number"]);
            if (!string.IsNullOrEmpty(deviceId) && !string.IsNullOrEmpty(number)
                && string.Compare(deviceId, PhysicalDrivePrefix + number, true) == 0)
            {
                return true;
            }

            // Fallback: serials are compared trimmed and regardless of case; a disk without a
            // serial gives null, which matches no non-empty serial.
            string sn = (disk["SerialNumber"] as string)?.Trim();
            return !string.IsNullOrEmpty(serialNumber) && string.Compare(sn, serialNumber.Trim(), true) == 0;
        }

        private static DeviceInfo CreateDevice(ManagementBaseObject physicalDisk)
        {
            string serialNumber = (physicalDisk["SerialNumber"] as string)?.Trim();
            // The serial is the dedupe key in Detect, so a disk without one is skipped.
            if (string.IsNullOrEmpty(serialNumber))
            {
                return null;
            }

            string name = physicalDisk["FriendlyName"] as string;
            // Model falls back to the friendly name when WMI reports none.
            string model = (physicalDisk["Model"] as string) ?? name;
            // The DeviceId of MSFT_PhysicalDisk holds the disk number as text, which gets the
            // prefix below; an empty value leaves DeviceID null.
            string number = Convert.ToString(physicalDisk["DeviceId"]);

            var device = new DeviceInfo
            {
                FullSerialNumber = serialNumber,
                SerialNumber = Helper.Utility.TrimSerialNumber(serialNumber),
                Caption = name,
                Model = model,
                Capacity = Convert.ToInt64(physicalDisk["Size"] ?? 0L),
                DeviceID = string.IsNullOrEmpty(number) ? null : PhysicalDrivePrefix + number,
                FW_revision = physicalDisk["FirmwareVersion"] as string,
                IsExternalDevice = Convert.ToInt32(physicalDisk["BusType"] ?? 0) == BusTypeUsb,
                DiskParts = new List<DasBasicPart>()
            };

            return device;
        }

        private static ManagementObjectCollection Query(ManagementScope scope, string query)
        {
            using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery(query)))
            {
                return searcher.Get();
            }
        }

        private static ManagementObjectCollection Related(ManagementObject mo, string associationClass)
        {
            // Only the association class is given; the other filters are left open.
            return mo.GetRelated(null, associationClass, null, null, null, null, false, null);
        }
    }
}
