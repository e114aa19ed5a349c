/*
 * Builds DeviceInfo records for attached disks from WMI queries and the USB device tree, and
 * answers smaller lookups on drive letters, serial numbers and USB speed. GetDeviceDetail is the
 * main path: it turns one DasBasicPart into a DeviceInfo by working out the serial number,
 * VID/PID, partitions, parent hubs and connection speed, and then asks the injected IDeviceFilter
 * whether the device may connect. Init must run before any other member, because _log and
 * _deviceFilter are static and are used without null checks. The speed lookup keeps its result in
 * two static fields that GetUsbConnectionType resets and the recursive GetPort fills in.
 */
using BackItUp.NLogger;
using DeviceManage.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using UsbInfo.Objects;
using DeviceManage.Interface;

namespace DeviceManage
{
    public static class DeviceInfoHelper
    {
        public static string _deviceXmlFileName = "devices.xml";
        /// <summary>
        /// Set only by Init. Almost every method writes to it without checking for null, so a call
        /// made before Init throws; inside a try block that exception is then caught by a catch
        /// that logs through this same field.
        /// </summary>
        private static ILog _log = null;
        /// <summary>
        /// Set only by Init and read only by IsAllowedToConnect, which GetDeviceDetail calls for
        /// every device it builds.
        /// </summary>
        private static IDeviceFilter _deviceFilter = null;
        /// <summary>
        /// Shared by GetUsbConnectionType and GetPort: once a matching port is found, it is set so
        /// that the rest of the recursive walk returns at once.
        /// </summary>
        private static bool isAlreadyGetResult = false;
        /// <summary>
        /// Result slot for the current speed lookup. GetUsbConnectionType resets it to Unknown,
        /// GetPort overwrites it on a match, and GetUsbConnectionType then returns it.
        /// </summary>
        private static UsbConnectionTypes speed = UsbConnectionTypes.Unknown;

        /// <summary>
        /// Both fields are stored even when null. The result is true only when both arguments are
        /// non-null, so a false return still leaves a null field that later calls will dereference.
        /// </summary>
        public static bool Init(ILog log, IDeviceFilter deviceFilter)
        {
            _log = log;
            _deviceFilter = deviceFilter;
            return (_log!= null && _deviceFilter != null);
        }

        /// <summary>
        /// Fills vid and pid from the first "VID_xxxx&amp;PID_xxxx" run in a PnP id. Both are
        /// zeroed first, so a false return always leaves them at 0.
        /// </summary>
        private static bool GetVidPid(string pnpDeviceId, ref int vid, ref int pid)
        {
            vid = 0;
            pid = 0;
            Match m = Regex.Match(pnpDeviceId, @"VID_[0-9|A-F]{4}&PID_[0-9|A-F]{4}");
            if (m.Success)
            {
                // The offsets come from the fixed pattern: "VID_" is 4 characters, so the VID
                // digits start at index 4, and 4 digits plus "&PID_" put the PID digits at index
                // 13. For "USB\VID_0781&PID_5581\X" this gives vid 0x0781 = 1921 and pid 0x5581 =
                // 21889.
                vid = Convert.ToUInt16(m.Value.Substring(4, 4), 16);
                pid = Convert.ToUInt16(m.Value.Substring(13, 4), 16);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks for the hub directly above the device with the given VID/PID, using a single
        /// Win32_USBHub query. A hub whose own PNPDeviceID contains the id is the device itself, so
        /// its parent from GetParentDeviceId is returned. Otherwise a hub that lists the id among
        /// its children is the parent. The first hub in enumeration order that matches wins. With
        /// no match, parentVid and parentPid end at 0 and parentPNPDeviceId is left unchanged.
        /// Exceptions are logged and swallowed.
        /// </summary>
        public static void GetDeviceParent(int vid, int pid, ref string parentPNPDeviceId,ref int parentVid, ref int parentPid)
        {
            // Declared outside the try so that the catch block can dispose the collection if the
            // scan throws.
            ManagementObjectCollection managementObjects = null;
            try
            {
                _log.Error("GetDeviceParent() start.");

                parentVid = 0;
                parentPid = 0;
                // Rebuilds the id text the same way it appears in PnP ids: four upper-case hex
                // digits each. For example, vid 1921 and pid 21889 give "VID_0781&PID_5581".
                string devId = string.Format("VID_{0}&PID_{1}", string.Format("{0:X4}", vid), string.Format("{0:X4}", pid));
                List<USBDeviceInfo> deviceInfos = new List<USBDeviceInfo>();

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_USBHub"))
                {
                    managementObjects = searcher.Get();
                }

                if (managementObjects == null)
                {
                    return;
                }

                foreach (var device in managementObjects)
                {
                    USBDeviceInfo deviceInfo = new USBDeviceInfo((string)device.GetPropertyValue("DeviceID"), (string)device.GetPropertyValue("PNPDeviceID"), (string)device.GetPropertyValue("Description"));
                    deviceInfos.Add(deviceInfo);

                    string pnpDeviceId = (string)device.GetPropertyValue("PNPDeviceID");
                    // Case-insensitive substring test. The hub itself carries this VID/PID, so the
                    // answer is the hub's parent rather than the hub.
                    if (!string.IsNullOrEmpty(pnpDeviceId) &&
                        pnpDeviceId.ToLower().IndexOf(devId.ToLower()) >= 0)
                    {
                        string parent = deviceInfo.GetParentDeviceId();
                        // When a matching hub has no parent, this moves straight to the next hub,
                        // and the child scan below is skipped for this hub.
                        if (parent == null)
                        {
                            continue;
                        }
                        parentPNPDeviceId = parent;
                        // The return value is not checked. A parent id without a VID/PID run still
                        // becomes parentPNPDeviceId, while parentVid and parentPid stay at 0.
                        GetVidPid(parent, ref parentVid, ref parentPid);
                        return;
                    }

                    _log.Error("GetDeviceParent GetChildrenDeviceIds() start.");
                    string[] childDeviceIds = deviceInfo.GetChildrenDeviceIds();
                    _log.Error("GetDeviceParent GetChildrenDeviceIds() end.");
                    if (childDeviceIds != null)
                    {
                        foreach (string childDeviceId in childDeviceIds)
                        {
                            // The device appears among this hub's children, so this hub is the
                            // parent, and its own PNPDeviceID and VID/PID are reported.
                            if (childDeviceId.ToLower().IndexOf(devId.ToLower()) >= 0)
                            {
                                parentPNPDeviceId = pnpDeviceId;
                                GetVidPid(pnpDeviceId, ref parentVid, ref parentPid);
                                return;
                            }
                        }
                    }
                }
                _log.Error("GetDeviceParent() end.");
                managementObjects.Dispose();

            }
            catch (Exception ex)
            {
                // Errors are not passed on to callers. The ref outputs keep whatever values they
                // had reached when the exception was thrown.
                _log.Error(string.Format("GetDeviceParent: {0}", ex));
                if (managementObjects != null)
                {
                    managementObjects.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns a filled DeviceInfo, or null in four cases: the serial cannot be found, the
        /// PNPDeviceID has too few '&amp;' fields, an exception occurs, or the filter rejects the
        /// device. Only in the rejected case is the fully built device handed back through
        /// ignoreDeviceInfo, so callers can tell "ignored" from "failed".
        /// </summary>
        public static DeviceInfo GetDeviceDetail(DasBasicPart deviceBasic, out DeviceInfo ignoreDeviceInfo)
        {
            ignoreDeviceInfo = null;
            try
            {
                _log.InfoFormat("GetDeviceDetail: sn: {0}, id {1}", deviceBasic.SerialNumber, deviceBasic.PNPDeviceID);
                DeviceInfo device = new DeviceInfo();

                device.IsRemovableMedia = false;
                // An empty MediaType is read as a removable reader with no medium in it, so
                // IsSlotEmpty is true. "Removable media" (any case) is removable with a medium
                // present. Any other value stays non-removable.
                if (string.IsNullOrEmpty(deviceBasic.MediaType) ||
                    string.Compare(deviceBasic.MediaType, "Removable media", true) == 0)
                {
                    device.IsRemovableMedia = true;
                    device.IsSlotEmpty = string.IsNullOrEmpty(deviceBasic.MediaType);
                }
                _log.InfoFormat("IsRemovableMedia {0}", device.IsRemovableMedia);

                // This is a short-circuit OR, so MediaType is read only when InterfaceType lacks
                // "USB". If MediaType is null at that point, the call throws and the outer catch
                // returns null.
                if (deviceBasic.InterfaceType.ToUpperInvariant().Contains("USB") ||
                    deviceBasic.MediaType.ToUpperInvariant().Contains("EXTERNAL"))
                {
                    device.IsExternalDevice = true;
                }
                _log.InfoFormat("IsExternalDevice {0}", device.IsExternalDevice);

                device.SerialNumber = string.Empty;
                //get SN
                if (deviceBasic.SerialNumber != null)
                {
                    _log.InfoFormat("deviceBasic.SerialNumber != null");
                    device.SerialNumber = deviceBasic.SerialNumber.Trim();
                    _log.InfoFormat("sn length = {0}, sn={1}.", device.SerialNumber.Length, device.SerialNumber);
                }
                // A trimmed serial of 0 or 1 characters counts as missing, and the serial is then
                // taken from the PNPDeviceID instead.
                if (string.IsNullOrEmpty(device.SerialNumber) ||
                    device.SerialNumber.Length < 2)
                {
                    _log.InfoFormat("Parse from PNPDeviceID");
                    if (string.IsNullOrEmpty(deviceBasic.PNPDeviceID))
                    {
                        _log.Error("deviceBasic.PNPDeviceID is null or empty.");
                        return null;
                    }
                    // For the id in the comment below, the split gives "USBSTOR\DISK",
                    // "VEN_CRUCIAL", "PROD_MX300", "REV_M0CR\183676A4E747" and "0". GetSN then
                    // takes "183676A4E747" from the fourth field.
                    string[] idS = deviceBasic.PNPDeviceID.Split('&');

                    //USBSTOR\DISK&VEN_CRUCIAL&PROD_MX300&REV_M0CR\183676A4E747&0
                    if (idS.Length < 4)
                    {
                        // With fewer than four '&' fields there is no fourth field to read a
                        // serial from, so the device is dropped without going to the filter.
                        _log.InfoFormat("ignore device PNPDeviceID: {0}", deviceBasic.PNPDeviceID);
                        return null;
                    }

                    string manufacturer = idS[1];
                    string pro = idS[2];
                    string serial = idS[3];

                    _log.InfoFormat("{0}, {1}, {2}", manufacturer, pro, serial);
                    device.SerialNumber = GetSN(serial).Trim();
                }

                // GetDeviceVidPidByDeviceID reads both PNPDeviceID and SerialNumber, so both must
                // be set before that call.
                device.DeviceID = deviceBasic.DeviceID;
                device.PNPDeviceID = deviceBasic.PNPDeviceID;

                // On success this may also replace SerialNumber with its reversed form. On failure
                // it only logs, and VID and PID keep whatever values DeviceInfo starts with.
                if (GetDeviceVidPidByDeviceID(device))
                {
                    _log.InfoFormat("GetDeviceVIDPID success, deviceID: " + device.DeviceID + ", PnpDeviceID: " + device.PNPDeviceID);
                }
                else
                {
                    _log.Error("GetDeviceVIDPID failed, deviceID: " + device.DeviceID + ", PnpDeviceID: " + device.PNPDeviceID);
                }

                // FullSerialNumber keeps the serial after any reversal but before trimming.
                // SerialNumber becomes the shorter form returned by Utility.TrimSerialNumber.
                device.FullSerialNumber = device.SerialNumber;
                device.SerialNumber = DeviceManage.Helper.Utility.TrimSerialNumber(device.SerialNumber);
                _log.InfoFormat("full sn: {0}, cut sn: {1}", device.FullSerialNumber, device.SerialNumber);

                // The filter runs here, once the serial and VID/PID are final. Its answer is
                // applied only at the end, so a rejected device is still fully populated for
                // ignoreDeviceInfo and its drive letters are still recorded.
                bool allowedToConnect = IsAllowedToConnect<DeviceInfo>(device);

                device.FW_revision = deviceBasic.FirmwareRevision;
                device.Capacity = deviceBasic.Size;
                // Partitions are found by asking WMI for drives with this Model and keeping the
                // one whose DeviceID matches.
                device._partitions = GetDevicePartitionInfo(deviceBasic.Model, deviceBasic.DeviceID);

                _log.InfoFormat("found device: {0}", device.SerialNumber);

                device.DeviceID = deviceBasic.DeviceID;
                device.PNPDeviceID = deviceBasic.PNPDeviceID;
                device.Model = deviceBasic.Model;

                int parentVid = 0;
                int parentPid = 0;
                string parentPnpDeviceId = string.Empty;
                string nextParentPnpDeviceId = string.Empty;
                string grandfatherPnpDeviceID = string.Empty;
                // This parent comes from the hub scan keyed on VID/PID. The separate
                // GetParentDeviceID call below follows the disk's own PNPDeviceID instead, and the
                // two results feed different fields.
                GetDeviceParent(device.VID, device.PID, ref parentPnpDeviceId, ref parentVid, ref parentPid);
                _log.Error("GetDeviceDetail  GetDeviceParent() end.");

                GetParentDeviceID(deviceBasic.PNPDeviceID, ref nextParentPnpDeviceId, ref grandfatherPnpDeviceID);
                _log.Error("GetDeviceDetail  GetParentDeviceID() end.");

                device.ParentDeviceID = nextParentPnpDeviceId;
                device.GrandfatherPnpDeviceID = grandfatherPnpDeviceID;
                device.ParentPID = parentPid;
                device.ParentVID = parentVid;

                // CheckUsbLevel picks how many hub levels to climb. At 1, the direct hub is used.
                // At 3, for example, the loop runs with i = 1 and 2, so there are two more
                // GetDeviceParent calls, each starting from the previous VID/PID, and the result
                // is the third hub up. At 0 or below, the CheckUsb fields are not touched.
                if (device.CheckUsbLevel == 1)
                {
                    device.CheckUsbDeviceID = parentPnpDeviceId;
                    device.CheckUsbPID = parentPid;
                    device.CheckUsbVID = parentVid;
                }
                else if (device.CheckUsbLevel > 1)
                {
                    int checkPid = parentPid;
                    int checkVid = parentVid;
                    for (int i = 1; i < device.CheckUsbLevel; i++)
                    {
                        // GetDeviceParent leaves this value unchanged when nothing matches, so it
                        // is cleared first. Empty then means the climb has run out of hubs.
                        parentPnpDeviceId = "";
                        GetDeviceParent(checkVid, checkPid, ref parentPnpDeviceId, ref parentVid, ref parentPid);
                        if (string.IsNullOrEmpty(parentPnpDeviceId))
                        {
                            break;
                        }
                        checkPid = parentPid;
                        checkVid = parentVid;
                    }
                    // If any step of the climb failed, parentPnpDeviceId is empty and the CheckUsb
                    // fields keep their defaults, even though earlier levels did resolve.
                    if (!string.IsNullOrEmpty(parentPnpDeviceId))
                    {
                        device.CheckUsbDeviceID = parentPnpDeviceId;
                        device.CheckUsbPID = parentPid;
                        device.CheckUsbVID = parentVid;
                    }
                }

                // The speed is found by matching the disk's parent PnP id against the InstanceID
                // of devices on USB ports.
                device.UsbConnectionType = GetUsbConnectionType(nextParentPnpDeviceId);

                // DiskParts starts with just the part this call was given.
                device.DiskParts = new List<DasBasicPart>();
                device.DiskParts.Add(deviceBasic);

                _log.InfoFormat("parent device id: {0}", device.ParentDeviceID);
                // Both drive-letter records run before the allowedToConnect check, so drives of
                // rejected devices are registered too.
                SaveMemoryCardDriveLetters(device);

                SaveUnsupportedDriveLetters(device);

                if (!allowedToConnect)
                {
                    ignoreDeviceInfo = device;
                    _log.Error("No match with device xml, ignore this device, deviceid: " + device.DeviceID);
                    return null;
                }

                return device;
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("GetDeviceDetail ex: {0}", ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Only removable devices flagged as memory cards are recorded. Each of their partitions'
        /// drive letters goes to Utility.InsertMemoryCardDriveLetter.
        /// </summary>
        private static void SaveMemoryCardDriveLetters(DeviceInfo device)
        {

            if (device == null)
            {
                return;
            }
            if (device.IsRemovableMedia && device.IsMemoryCard)
            {
                foreach (IDevicePartitions part in device.Partitions)
                {
                    DeviceManage.Helper.Utility.InsertMemoryCardDriveLetter(part.DriveLetter);
                }
            }
        }

        /// <summary>
        /// For devices flagged IsOsVersionNotSupported, every partition's drive letter is added to
        /// Utility's unsupported list, whatever the partition's status.
        /// </summary>
        private static void SaveUnsupportedDriveLetters(DeviceInfo device)
        {

            if (device == null)
            {
                return;
            }
            if (device.IsOsVersionNotSupported)
            {
                foreach (IDevicePartitions part in device.Partitions)
                {
                    DeviceManage.Helper.Utility.AddUnsupportedDriveLetter(part.DriveLetter);
                }
            }
        }

        /// <summary>
        /// Returns the trimmed serial without building partitions or checking the filter. A
        /// non-empty SerialNumber is used as given, without Trim. Otherwise the fourth '&amp;'
        /// field of PNPDeviceID is passed to GetSN.
        /// </summary>
        public static string GetSNOnly(DasBasicPart deviceBasic)
        {
            _log.InfoFormat("GetSNOnly sn: {0} {1}", deviceBasic.SerialNumber, deviceBasic.PNPDeviceID);
            string sn = string.Empty;
            if (!string.IsNullOrEmpty(deviceBasic.SerialNumber))
            {
                sn = deviceBasic.SerialNumber;
            }
            else
            {
                _log.InfoFormat("GetSNOnly: {0}", deviceBasic.PNPDeviceID);
                // There is no try block here, so an empty SerialNumber together with a null
                // PNPDeviceID throws to the caller.
                string[] idS = deviceBasic.PNPDeviceID.Split('&');
                // This path needs at least five '&' fields, while GetDeviceDetail needs only four.
                // An id with exactly four fields is rejected here and returns null.
                if (idS.Length < 5)
                {
                    _log.InfoFormat("GetSNOnly not expected device");
                    return null;
                }

                sn = GetSN(idS[3]);
            }

            GetDeviceVIDPID(new DeviceInfo() { SerialNumber = sn });

            sn = DeviceManage.Helper.Utility.TrimSerialNumber(sn);
            _log.InfoFormat("GetSNOnly sn: {0}", sn);
            return sn;
        }

        /// <summary>
        /// check if device pid is in pid list, or in pid range
        /// </summary>

        private static bool IsPIDInclude(int pid, string pidList, string pidRange)
        {
            // PidList is a comma-separated list, and each entry is parsed by
            // Utility.HexStringToInt and compared for equality. PidRange must be exactly
            // "start,end", and the bounds are inclusive: if the entries parse to 4096 and 4351,
            // pids 4096 through 4351 match. A range with any other number of entries is ignored. A
            // parse error is swallowed, giving false.
            try
            {
                if (!string.IsNullOrEmpty(pidList))
                {
                    string[] vids = pidList.Split(',');
                    if (vids != null)
                    {
                        foreach (string v in vids)
                        {
                            if (Utility.HexStringToInt(v) == pid)
                            {
                                return true;
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(pidRange))
                {
                    string[] vRange = pidRange.Split(',');
                    if (vRange.Length == 2)
                    {
                        int start = Utility.HexStringToInt(vRange[0]);
                        int end = Utility.HexStringToInt(vRange[1]);
                        if (pid <= end &&
                            pid >= start)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Forwards to the filter that Init stored. Before Init, the field is null and this throws.
        /// </summary>
        public static bool IsAllowedToConnect<T>(T deviceInfo)
        {
            return _deviceFilter.IsAllowedToConnect<T>(deviceInfo);
        }

        /// <summary>
        /// Returns the first '&amp;' segment that begins with "PROD_" (case-sensitive), for example
        /// "PROD_MX300". It returns null for an empty id or when no segment matches.
        /// </summary>
        private static string GetPROD(string pnpDeviceID)
        {
            if (string.IsNullOrEmpty(pnpDeviceID))
            {
                return null;
            }

            return pnpDeviceID.Split('&').FirstOrDefault(p => p.StartsWith("PROD_"));
        }

        private static MemoryCardTypes ConvertStrToMemoryCardType(string memoryCardType)
        {
            try
            {
                // Enum.Parse is case-sensitive here, and the input is upper-cased first, so only
                // members with upper-case names can be matched. A null string or an unknown name
                // throws, is logged, and gives Other.
                return (MemoryCardTypes)Enum.Parse(typeof(MemoryCardTypes), memoryCardType.ToUpper());
            }
            catch (Exception ex)
            {
                _log.Error("ConvertStrToMemoryCardType ex: " + ex.ToString());
            }
            return MemoryCardTypes.Other;
        }

        /// <summary>
        /// Scans every Win32_PnPEntity that has a VID/PID run and compares the end of its
        /// PNPDeviceID with the serial, ignoring case. A direct match sets VID/PID and the scan
        /// goes on, so a later direct match overwrites it. A match with the reversed serial adopts
        /// that serial, sets VID/PID and stops the scan.
        /// </summary>
        private static bool GetDeviceVIDPID(DeviceInfo device)
        {
            bool gotVidPid = false;
            try
            {
                // The alternative form produced by Utility.ReverseString. It is checked only when
                // the tail does not equal the serial as given.
                string sn_new = DeviceManage.Helper.Utility.ReverseString(device.SerialNumber);

                //Search through Pnp Entities
                ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity");
                ManagementObjectCollection managementObjectCollection = mos.Get();
                if (managementObjectCollection != null)
                {
                    foreach (ManagementObject mo in managementObjectCollection)
                    {
                        string PNPDeviceID = mo["PNPDeviceID"] as string;
                        Match m = Regex.Match(PNPDeviceID, @"VID_[0-9|A-F]{4}&PID_[0-9|A-F]{4}");
                        if (m.Success)
                        {
                            // The tail has the same length as the serial. An id shorter than the
                            // serial makes Substring throw, which ends the whole scan through the
                            // catch, and the result reached so far is returned.
                            string sn = PNPDeviceID.Substring(PNPDeviceID.Length - device.SerialNumber.Length);
                            if (string.Compare(device.SerialNumber, sn, true) == 0)
                            {
                                device.VID = Convert.ToUInt16(m.Value.Substring(4, 4), 16);
                                device.PID = Convert.ToUInt16(m.Value.Substring(13, 4), 16);

                                gotVidPid = true;
                            }
                            else if (string.Compare(sn_new, sn, true) == 0)
                            {
                                device.SerialNumber = sn_new;
                                device.VID = Convert.ToUInt16(m.Value.Substring(4, 4), 16);
                                device.PID = Convert.ToUInt16(m.Value.Substring(13, 4), 16);

                                gotVidPid = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("GetDeviceVIDPID ex: {0}", ex.ToString());
            }
            return gotVidPid;
        }

        /// <summary>
        /// Reads VID/PID from the PnP parent of the device's PNPDeviceID rather than from a WMI
        /// scan. It returns false when the device, its PNPDeviceID or its serial is missing, when
        /// the parent id has no VID/PID run, or on any exception.
        /// </summary>
        public static bool GetDeviceVidPidByDeviceID(DeviceInfo device)
        {
            if (device == null || string.IsNullOrEmpty(device.PNPDeviceID) || string.IsNullOrEmpty(device.SerialNumber))
            {
                return false;
            }

            try
            {
                // For a parent such as "USB\VID_0781&PID_5581\4C530001" and serial "4C530001", the
                // 8-character tail matches. VID becomes 1921 and PID 21889.
                string PnpDeviceID = DeviceManage.Device.Get(device.PNPDeviceID).ParentPnpDeviceId;

                string sn = PnpDeviceID.Substring(PnpDeviceID.Length - device.SerialNumber.Length);
                // The serial is swapped for its reversed form only when the parent id ends with
                // that form. When neither form matches, the serial is kept and VID/PID are still
                // taken from the parent.
                if (string.Compare(device.SerialNumber, sn, true) != 0)
                {
                    string sn_new = DeviceManage.Helper.Utility.ReverseString(device.SerialNumber);
                    if (string.Compare(sn_new, sn, true) == 0)
                    {
                        device.SerialNumber = sn_new;
                    }
                }
                Match m = Regex.Match(PnpDeviceID, @"VID_[0-9|A-F]{4}&PID_[0-9|A-F]{4}");
                if (m.Success)
                {
                    device.VID = Convert.ToUInt16(m.Value.Substring(4, 4), 16);
                    device.PID = Convert.ToUInt16(m.Value.Substring(13, 4), 16);
                    return true;
                }
            }
            catch (Exception ex)
            {
                _log.Error("GetDeviceVidPidByDeviceID ex: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Returns the status of one drive letter from Win32_LogicalDisk, with the letter escaped
        /// by WQLHelper for the WQL string. The checks run in a fixed order and a later one
        /// overwrites an earlier one: Full, then NoFormat, then Readonly or ReadDeny. A missing
        /// file system therefore hides low space, and an access result hides both.
        /// </summary>
        public static VolumeStatus GetVolumeStatue(string driveLetter)
        {
            VolumeStatus status = VolumeStatus.NoMap;

            using (ManagementObjectSearcher moSearch = new ManagementObjectSearcher("select * from Win32_LogicalDisk where Name='" + DeviceManage.Helper.WQLHelper.EscapeContent(driveLetter) + "'"))
            {
                string format = null;
                foreach (ManagementObject mo in moSearch.Get())
                {
                    if (mo["Name"] != null)
                    {
                        string letter = mo["Name"].ToString();
                    }

                    if (mo["FileSystem"] != null)
                    {
                        format = mo["FileSystem"].ToString();
                    }

                    if (mo["FreeSpace"] != null)
                    {
                        ulong freespace = (ulong)mo["FreeSpace"];
                        // The threshold is 100 * 1024 * 1024 = 104,857,600 bytes, so a volume with
                        // less than 100 MiB free is reported Full. The value is boxed as a ulong,
                        // which is why it is unboxed with a ulong cast.
                        if ((ulong)mo["FreeSpace"] < 100 * 1024 * 1024)
                        {
                            status = VolumeStatus.Full;
                        }
                    }

                    if (string.IsNullOrEmpty(format))
                    {
                        status = VolumeStatus.NoFormat;
                    }

                    if (mo["Access"] != null)
                    {
                        // In the Win32_LogicalDisk Access encoding, 1 means readable only.
                        if ((UInt16)mo["Access"] == 1)
                        {
                            status = VolumeStatus.Readonly;
                        }
                        else
                        {
                            try
                            {
                                // Only a Deny rule for Authenticated Users whose rights equal
                                // exactly Read or ReadData counts. A rule that combines more
                                // rights does not equal either value. If the ACL cannot be read at
                                // all, the volume is also reported ReadDeny.
                                var dirSecurity = new DirectoryInfo(driveLetter).GetAccessControl();
                                AuthorizationRuleCollection aurthRules = dirSecurity.GetAccessRules(true, true, typeof(NTAccount));
                                foreach (FileSystemAccessRule auth in aurthRules)
                                {
                                    if (auth.IdentityReference.Value == @"NT AUTHORITY\Authenticated Users")
                                    {
                                        if (auth.AccessControlType == AccessControlType.Deny)
                                        {
                                            if (auth.FileSystemRights == FileSystemRights.Read ||
                                                auth.FileSystemRights == FileSystemRights.ReadData)
                                            {
                                                status = VolumeStatus.ReadDeny;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                status = VolumeStatus.ReadDeny;
                            }
                        }
                    }
                    // A matching disk with none of the Full, NoFormat, Readonly or ReadDeny
                    // results above is Normal. Only an empty result set leaves the initial NoMap.
                    if (status == VolumeStatus.NoMap)
                    {
                        status = VolumeStatus.Normal;
                    }
                    try
                    {
                        // Each result object is disposed as soon as it has been read. A failure
                        // while disposing is logged and does not change the status.
                        mo.Dispose();
                        _log.InfoFormat("Dispose Mbo_Logical");
                    }
                    catch (Exception ex)
                    {
                        _log.Error(string.Format("GetVolumeStatue:{0}-{1}", driveLetter, ex));
                    }
                }

            }
            return status;
        }
        /// <summary>
        /// Lists the partitions of the disk whose Model and DeviceID match, walking
        /// Win32_DiskDrive, then its Win32_DiskPartition entries, then their Win32_LogicalDisk
        /// entries. The result is never null: it is empty when nothing matches, and on an exception
        /// it holds whatever was collected before the exception.
        /// </summary>
        public static ObservableCollection<IDevicePartitions> GetDevicePartitionInfo(string model, string deviceId)
        {
            ObservableCollection<IDevicePartitions> partitions = new ObservableCollection<IDevicePartitions>();

            try
            {
                _log.InfoFormat("GetDevicePartitionInfo, deviceId:{0}, model:{1}",
                    deviceId, model);

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                            string.Format("SELECT DeviceID from Win32_DiskDrive WHERE Model='{0}'", DeviceManage.Helper.WQLHelper.EscapeContent(model))))
                {
                    ManagementObjectCollection devices = searcher.Get();
                    foreach (ManagementObject device in devices)
                    {
                        string PNPDeviceID = device["DeviceID"].ToString();
                        // Several drives can share a Model, so the DeviceID is compared
                        // case-insensitively to pick the requested one.
                        if (string.Compare(deviceId, PNPDeviceID, true) != 0)
                        {
                            continue;
                        }

                        // A partition whose Type is null is skipped completely.
                        foreach (ManagementObject part in device.GetRelated("Win32_DiskPartition"))
                        {
                            if (part["Type"] != null)
                            {
                                bool hasDriveLetter = false;
                                string type = part["Type"].ToString();
                                // Each logical disk on the partition becomes one entry. A
                                // partition with no logical disk leaves hasDriveLetter false and
                                // is classified below.
                                foreach (ManagementObject logical in part.GetRelated("Win32_LogicalDisk"))
                                {
                                    hasDriveLetter = true;
                                    DevicePartitions partition = new DevicePartitions();
                                    partition.IsWritable = true;
                                    if (logical["Name"] != null)
                                    {
                                        partition.DriveLetter = logical["Name"].ToString();
                                    }

                                    if (logical["FileSystem"] != null)
                                    {
                                        partition.FileSystem = logical["FileSystem"].ToString();
                                    }

                                    if (logical["FreeSpace"] != null)
                                    {
                                        partition.FreeSpace = (ulong)logical["FreeSpace"];
                                    }

                                    if (logical["Size"] != null)
                                    {
                                        partition.TotalSpace = (ulong)logical["Size"];
                                    }
                                    partition.IsReadOnlySet = false;

                                    partition.VolumeName = DeviceManage.Helper.Utility.GetVolumeName(partition.DriveLetter);

                                    // Status and writability are judged separately. A missing file
                                    // system gives NoFormat and skips all access checks. Access 1,
                                    // or a Deny of exactly Write or WriteData, marks the partition
                                    // read-only but keeps status Normal. A Deny of exactly Read or
                                    // ReadData, or a failure to read the ACL, gives ReadDeny.
                                    partition._status = VolumeStatus.Normal;

                                    if (string.IsNullOrEmpty(partition.FileSystem))
                                    {
                                        partition._status = VolumeStatus.NoFormat;
                                    }
                                    else if (logical["Access"] != null)
                                    {
                                        if ((UInt16)logical["Access"] == 1)
                                        {
                                            partition.IsReadOnlySet = true;
                                            partition.IsWritable = false;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                var dirSecurity = new DirectoryInfo(partition.DriveLetter).GetAccessControl();
                                                AuthorizationRuleCollection aurthRules = dirSecurity.GetAccessRules(true, true, typeof(NTAccount));
                                                foreach (FileSystemAccessRule auth in aurthRules)
                                                {
                                                    if (auth.IdentityReference.Value == @"NT AUTHORITY\Authenticated Users")
                                                    {
                                                        if (auth.AccessControlType == AccessControlType.Deny)
                                                        {
                                                            if (auth.FileSystemRights == FileSystemRights.Write ||
                                                                auth.FileSystemRights == FileSystemRights.WriteData)
                                                            {
                                                                partition.IsReadOnlySet = true;
                                                                partition.IsWritable = false;
                                                            }

                                                            if (auth.FileSystemRights == FileSystemRights.Read ||
                                                                auth.FileSystemRights == FileSystemRights.ReadData)
                                                            {
                                                                partition._status = VolumeStatus.ReadDeny;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                partition._status = VolumeStatus.ReadDeny;
                                            }
                                        }
                                    }

                                    // This guards against ulong wrap-around when free space is not
                                    // below total. For example, a total of 32,000,000,000 with
                                    // 12,000,000,000 free gives 20,000,000,000, and a free value
                                    // of 32,000,000,000 or more gives 0.
                                    partition.UsedSpace = partition.TotalSpace > partition.FreeSpace ? partition.TotalSpace - partition.FreeSpace : 0;
                                    partition.VolumeNumber = DeviceManage.Helper.Utility.GetVolumnSNLong(partition.DriveLetter);
                                    partitions.Add(partition);
                                    _log.InfoFormat("GetDevicePartitionInfo found partition: {0}, {1}, {2}, {3}, volume number:{4}", partition.DriveLetter, partition.FileSystem, partition.FreeSpace, partition.TotalSpace, Utility.Int64ToHexString(partition.VolumeNumber));
                                }

                                // Partitions without a drive letter are classified by their WMI
                                // Type string, ignoring case. Data partition types become NoMap,
                                // "MS-DOS V4 Huge" becomes NoFormat, system, extended, unused and
                                // unknown types are skipped, and any other type becomes
                                // Unreadable. Only the partition's Size is filled in for these
                                // entries.
                                if (!hasDriveLetter)
                                {
                                    if (string.Compare(type, "Installable File System", true) == 0 ||
                                        string.Compare(type, "GPT: Basic Data", true) == 0)
                                    {
                                        DevicePartitions partition = new DevicePartitions();
                                        partition._status = VolumeStatus.NoMap;
                                        if (part["Size"] != null)
                                        {
                                            partition.TotalSpace = (ulong)part["Size"];
                                        }
                                        partitions.Add(partition);
                                        _log.InfoFormat("GetDevicePartitionInfo found no map partition: {0}", partition.TotalSpace);
                                    }
                                    else if (string.Compare(type, "MS-DOS V4 Huge", true) == 0)
                                    {
                                        DevicePartitions partition = new DevicePartitions();
                                        partition._status = VolumeStatus.NoFormat;
                                        if (part["Size"] != null)
                                        {
                                            partition.TotalSpace = (ulong)part["Size"];
                                        }
                                        partitions.Add(partition);
                                        _log.InfoFormat("GetDevicePartitionInfo found no format partition: {0}", partition.TotalSpace);
                                    }
                                    else if (string.Compare(type, "GPT: System", true) == 0 ||
                                        string.Compare(type, "Extended w/Extended Int 13", true) == 0 ||
                                        string.Compare(type, "Unused", true) == 0 ||
                                        string.Compare(type, "Win95 w/Extended Int 13", true) == 0 ||
                                         string.Compare(type, "Unknown", true) == 0 ||
                                        string.Compare(type, "Extended Partition", true) == 0)//This type be found by diskpart for the extented partition in MBR
                                    {
                                        _log.InfoFormat("Ignore");
                                    }
                                    else
                                    {
                                        DevicePartitions partition = new DevicePartitions();
                                        partition._status = VolumeStatus.Unreadable;
                                        if (part["Size"] != null)
                                        {
                                            partition.TotalSpace = (ulong)part["Size"];
                                        }
                                        partitions.Add(partition);
                                        _log.InfoFormat("GetDevicePartitionInfo found no driver partition: {0}", partition.TotalSpace);
                                    }
                                }
                            }
                        }
                        // Processing stops after the first drive with a matching DeviceID, so any
                        // later duplicate in the results is ignored.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("GetDevicePartitionInfo ex: {0}", ex.ToString());
            }

            return partitions;
        }

        /// <summary>
        /// Returns the text after the first backslash: "REV_M0CR\183676A4E747" gives
        /// "183676A4E747". With no backslash it returns empty, and with several backslashes only
        /// the second segment is used. Null input throws.
        /// </summary>
        private static string GetSN(string ver_sn)
        {
            _log.InfoFormat("Get sn: {0}", ver_sn);
            string[] retPros = ver_sn.Split('\\');

            if (retPros.Length > 1)
            {
                return retPros[1];
            }

            return string.Empty;
        }

        /// <summary>
        /// Takes two parent hops through Device.Get. It returns empty when the input is empty, when
        /// the first hop gives no parent, or when an exception is thrown.
        /// </summary>
        public static string GetGrandfatherPnpDeviceID(string PnpDeviceID)
        {
            string grandfatherPnpDeviceID = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(PnpDeviceID))
                {
                    string parentPnpDeviceId = Device.Get(PnpDeviceID).ParentPnpDeviceId;
                    if (!string.IsNullOrEmpty(parentPnpDeviceId))
                    {
                        grandfatherPnpDeviceID = Device.Get(parentPnpDeviceId).ParentPnpDeviceId;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(string.Format("GetGrandfatherPnpDeviceID ex: {0}", ex));
            }

            return grandfatherPnpDeviceID;
        }

        /// <summary>
        /// Makes the same two hops as GetGrandfatherPnpDeviceID but writes both levels through the
        /// ref arguments. An empty input leaves both untouched, and if there is no parent,
        /// grandfatherDeviceID keeps its incoming value.
        /// </summary>
        private static bool GetParentDeviceID(string PnpDeviceID, ref string parentDeviceID, ref string grandfatherDeviceID)
        {
            bool hasParentDeviceID = false;
            try
            {
                if (!string.IsNullOrEmpty(PnpDeviceID))
                {
                    if (!string.IsNullOrEmpty(PnpDeviceID))
                    {
                        parentDeviceID = Device.Get(PnpDeviceID).ParentPnpDeviceId;
                        if (!string.IsNullOrEmpty(parentDeviceID))
                        {
                            grandfatherDeviceID = Device.Get(parentDeviceID).ParentPnpDeviceId;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(string.Format("GetParentDeviceID ex: {0}", ex));
            }

            return hasParentDeviceID;
        }

        /// <summary>
        /// Both shared fields are reset before the walk, so nothing from an earlier lookup carries
        /// over. The controllers are searched in order, and the search stops at the first one whose
        /// tree contains the device. If nothing matches or an error occurs, the result is Unknown.
        /// </summary>
        private static UsbConnectionTypes GetUsbConnectionType(string deviceID)
        {
            speed = UsbConnectionTypes.Unknown;
            isAlreadyGetResult = false;
            try
            {
                var controllers = UsbHost.GetControllers();
                if (controllers != null && controllers.Count() > 0)
                {
                    foreach (var controller in controllers.ToList())
                    {
                        if (isAlreadyGetResult)
                        {
                            break;
                        }

                        var rootHub = controller.GetRootHub();
                        GetPort(deviceID, rootHub);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(string.Format("GetUsbConnectionType ex: {0}", ex));
            }


            return speed;
        }

        /// <summary>
        /// A depth-first walk over a hub's ports: the attached device's InstanceID is compared with
        /// deviceID by exact, case-sensitive equality, and a port holding a hub recurses into that
        /// hub. The flag is checked on entry, so once any branch finds the device, every remaining
        /// call returns at once.
        /// </summary>
        private static void GetPort(string deviceID, UsbHub rootHub)
        {
            if (isAlreadyGetResult)
            {
                return;
            }

            var ports = rootHub.GetPorts();
            if (ports != null)
            {
                foreach (var port in ports)
                {
                    if (port.IsDeviceConnected)
                    {
                        if (!port.IsHub)
                        {
                            var device = port.GetDevice();
                            if (device != null)
                            {
                                if (!string.IsNullOrEmpty(device.InstanceID) && device.InstanceID == deviceID)
                                {
                                    bool bWin7 = DeviceManage.Helper.Utility.IsWin7();
                                    // On Windows 7 the port's Speed enum is mapped, and elsewhere
                                    // RealSpeed is mapped. Both give full speed as Usb110 and high
                                    // speed as Usb200; low speed on Windows 7 maps to Usb110, while
                                    // RealSpeed 2, 3 and 4 map to 1.1, 2.0 and 3.0.
                                    speed = bWin7 == true ? ConvertToConnectionTypeWin7(port.Speed) : ConvertToConnectionType(port.RealSpeed);

                                    _log.InfoFormat(string.Format("get usb connection type: deviceID: {0}, RealSpeed:{1}, Speed(maybe useful for win7):{2} convert speed: {3}, isWin7: {4}",
                                        deviceID, port.RealSpeed, port.Speed.ToString(), speed.ToString(), bWin7.ToString()));
                                    // Setting the flag here is what stops both the sibling ports
                                    // in the enclosing calls and the remaining controllers in
                                    // GetUsbConnectionType.
                                    isAlreadyGetResult = true;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            if (port.IsHub && port.IsDeviceConnected)
                            {
                                GetPort(deviceID, port.GetHub());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any value other than 2, 3 or 4, including 0 and 1, is left as Unknown. For example, 3
        /// gives Usb200.
        /// </summary>
        private static UsbConnectionTypes ConvertToConnectionType(int realSpeed)
        {
            UsbConnectionTypes usbType = UsbConnectionTypes.Unknown;
            switch (realSpeed)
            {
                case 2:
                    usbType = UsbConnectionTypes.Usb110;
                    break;
                case 3:
                    usbType = UsbConnectionTypes.Usb200;
                    break;
                case 4:
                    usbType = UsbConnectionTypes.Usb300;
                    break;
                default:
                    break;
            }
            return usbType;
        }

        /// <summary>
        /// Low and full speed map to Usb110, high speed to Usb200 (USB_DEVICE_SPEED 0, 1 and 2). Any
        /// other value maps to Unknown.
        /// </summary>
        private static UsbConnectionTypes ConvertToConnectionTypeWin7(UsbInfo.Enums.UsbDeviceSpeed speed)
        {
            switch (speed)
            {
                case UsbInfo.Enums.UsbDeviceSpeed.UsbLowSpeed:
                    return UsbConnectionTypes.Usb110;
                case UsbInfo.Enums.UsbDeviceSpeed.UsbFullSpeed:
                    return UsbConnectionTypes.Usb110;
                case UsbInfo.Enums.UsbDeviceSpeed.UsbHighSpeed:
                    return UsbConnectionTypes.Usb200;
                default:
                    return UsbConnectionTypes.Unknown;
            }
        }

        /// <summary>
        /// Converts a connection type to display text. Unknown, and any value that has no case of
        /// its own, gives "Unknown".
        /// </summary>
        public static string ConvertConnectionTypeToFriendlyName(UsbConnectionTypes usbType)
        {
            switch (usbType)
            {
                case UsbConnectionTypes.Usb110:
                    return "USB 1.1";
                case UsbConnectionTypes.Usb200:
                    return "USB 2.0";
                case UsbConnectionTypes.Usb300:
                    return "USB 3.0";
                case UsbConnectionTypes.Tbt100:
                    return "Thunderbolt 1.0";
                case UsbConnectionTypes.Tbt200:
                    return "Thunderbolt 2.0";
                case UsbConnectionTypes.Tbt300:
                    return "Thunderbolt 3.0";
                case UsbConnectionTypes.Unknown:
                default:
                    return "Unknown";
            }
        }
    }
}
