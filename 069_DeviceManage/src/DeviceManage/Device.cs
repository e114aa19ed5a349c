/*
 * Finds Thunderbolt controllers and the disks, partitions and memory cards attached below them,
 * using the Windows configuration-manager device tree and WMI disk records. Controllers come from
 * two SdkTbtDevice sources. GetThunderboltDevice then rebuilds the whole device tree and finds the
 * node whose id is a prefix of the controller id. It climbs to that node's grandparent and matches
 * each leaf below it against Win32_DiskDrive records by PNP device id. A static list of claimed
 * leaf nodes, updated under a lock, keeps one disk from going to two devices. Instances wrap a
 * SetupAPI device-info set that Get opens and Dispose releases.
 */
using NLogger = BackItUp.NLogger;
using DeviceManage.Helper;
using FwUpdateAPI;
using FwUpdateApiSample;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace DeviceManage
{
    /// <summary>
    /// Represents a device listed in the Microsoft Windows device manager.
    /// </summary>
    public class Device : IDisposable
    {
        /// <summary>
        /// Leaf nodes already claimed as disks by GetThunderboltDevice. The list lives across
        /// calls, so a later call for another controller skips these nodes. It is appended to only
        /// while _lock is held in that method.
        /// </summary>
        public static List<DeviceTreeNode> checkedNodes = new List<DeviceTreeNode>();//record devices that has checked
        /// <summary>
        /// Serializes GetThunderboltDevice, so two callers cannot both claim the same leaf node
        /// through checkedNodes.
        /// </summary>
        private static object _lock = new object();

        //structure definition from https://msdn.microsoft.com/en-us/library/dd681989(v=vs.85).aspx
        private struct SP_DEVINFO_DATA
        {
            /// <summary>
            /// Must be set to Marshal.SizeOf of this struct before SetupDiEnumDeviceInfo fills it,
            /// as Get does.
            /// </summary>
            public int cbSize;
            public Guid ClassGuid;
            /// <summary>
            /// Passed to the CM_Get_Parent and CM_Get_Child calls in this class to reach related
            /// devnodes.
            /// </summary>
            public UInt32 DevInst; // DEVINST handle
            public IntPtr Reserved;
        };

        /// <summary>
        /// Bit flags for SetupDiGetClassDevs; Get combines ALLCLASSES with DEVICEINTERFACE.
        /// </summary>
        [Flags]
        private enum DIGCF : uint
        {
            DIGCF_DEFAULT = 0x00000001,  // only valid with DIGCF_DEVICEINTERFACE
            DIGCF_PRESENT = 0x00000002,
            DIGCF_ALLCLASSES = 0x00000004,
            DIGCF_PROFILE = 0x00000008,
            DIGCF_DEVICEINTERFACE = 0x00000010,
        }

        [DllImport("setupapi.dll", SetLastError = true)]
        static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet,
   UInt32 MemberIndex,
   ref SP_DEVINFO_DATA DeviceInfoData);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr SetupDiGetClassDevs(
           IntPtr ClassGuid,
           string Enumerator,
           IntPtr hwndParent,
           DIGCF Flags);

        /// <summary>
        /// Configuration-manager calls return 0 on success. Callers below treat a nonzero result as
        /// an error or, in sibling walks, as the end of the list.
        /// </summary>
        [DllImport("setupapi.dll")]
        static extern int CM_Get_Parent(out uint pdnDevInst, uint dnDevInst, uint ulFlags);

        [DllImport("setupapi.dll")]
        static extern int CM_Locate_DevNode(out uint pdnDevInst, IntPtr dnDevInst, uint ulFlags);

        /// <summary>
        /// Writes the device instance id into a buffer the caller allocates; GetDeviceId sizes that
        /// buffer and reads the id back.
        /// </summary>
        [DllImport("setupapi.dll")]
        static extern int CM_Get_Device_ID(uint dnDevInst, IntPtr Buffer, int BufferLen, uint ulFlags);

        [DllImport("setupapi.dll")]
        static extern int CM_Get_Child(out uint pdnDevInst, uint dnDevInst, uint ulFlags);

        /// <summary>
        /// Gives the next sibling of a devnode. Chained from a first child, it walks all children
        /// of one parent until it returns nonzero.
        /// </summary>
        [DllImport("setupapi.dll")]
        static extern int CM_Get_Sibling(out uint pdnDevInst, uint dnDevInst, uint ulFlags);

        [DllImport("setupapi.dll")]
        static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        //structure definition from https://msdn.microsoft.com/en-us/library/ff545881(v=vs.85).aspx
        struct DEVPROPKEY
        {
            public Guid fmtid;
            public uint pid;

            /// <summary>
            /// The parent and children keys share one format id and differ only in pid, 8 and 9.
            /// </summary>
            public static readonly DEVPROPKEY DEVPKEY_Device_Parent = new DEVPROPKEY
            {
                fmtid = new Guid("{4340A6C5-93FA-4706-972C-7B648008A5A7}"),
                pid = 8
            };

            public static readonly DEVPROPKEY DEVPKEY_Device_Children = new DEVPROPKEY
            {
                fmtid = new Guid("{4340A6C5-93FA-4706-972C-7B648008A5A7}"),
                pid = 9
            };
        }

        /// <summary>
        /// Bound to the wide-character entry point, so string properties come back as UTF-16 and
        /// are read with PtrToStringUni.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetDevicePropertyW", SetLastError = true)]
        static extern bool SetupDiGetDeviceProperty(
           IntPtr DeviceInfoSet,
           ref SP_DEVINFO_DATA DeviceInfoData,
           ref DEVPROPKEY propertyKey,
           out int propertyType,
           IntPtr propertyBuffer,
           int propertyBufferSize,
           out int requiredSize,
           int flags);

        /// <summary>
        /// SetupAPI device-info set owned by this instance; Dispose destroys it and zeroes the
        /// field.
        /// </summary>
        private IntPtr _hDevInfo;
        /// <summary>
        /// Element of that set that describes this device. It is passed by ref to the property
        /// calls, and its DevInst goes to the CM calls.
        /// </summary>
        private SP_DEVINFO_DATA _data;

        /// <summary>
        /// Only Get constructs instances, after SetupDiEnumDeviceInfo has succeeded.
        /// </summary>
        private Device(IntPtr hDevInfo, SP_DEVINFO_DATA data)
        {
            _hDevInfo = hDevInfo;
            _data = data;
        }

        public static void Init()
        {
        }

        /// <summary>
        /// Turns a colon-separated id of four parts into one hex number. Parts are taken last to
        /// first, lowercased, stripped of a leading 0x, and dropped if made only of 'f'. For
        /// example, "0x1:ab:ffff:2" builds "0x" + "2" + "ab" + "1" = "0x2ab1", which goes to
        /// Utility.HexStringToInt64. Any part count other than four yields 0.
        /// </summary>
        private static long GetDeviceUUID(string strUUID)
        {
            string[] parts = strUUID.Split(':');
            if (parts.Length != 4)
            {
                return 0;
            }
            string mixed = "0x";
            for (int i = 3; i >= 0; i--)
            {
                string p = parts[i].ToLower();
                if (p.StartsWith("0x"))
                {
                    p = p.Substring(2);
                }
                // A part whose every character is 'f' counts as filler and is skipped. An empty
                // part also passes this test, because both counts are zero.
                if (p.Count(ch => ch == 'f') != p.Length)
                {
                    mixed += p;
                }
            }
            return Utility.HexStringToInt64(mixed);
        }


        /// <summary>
        /// Selects every Win32_DiskDrive instance without a filter; GetMemoryCard and
        /// GetThunderboltDisks pick the wanted disk by comparing properties in code.
        /// </summary>
        const string RemovableDiskQuery = "SELECT * from Win32_DiskDrive";
        const int INVALID_HANDLE_VALUE = -1;
        const int ERROR_NO_MORE_ITEMS = 259;
        /// <summary>
        /// GetDeviceId allocates one byte more than this, for the terminating null.
        /// </summary>
        const int MAX_DEVICE_ID_LEN = 200;

        /// <summary>
        /// Set only by Get, to the id it was called with.
        /// </summary>
        public string PnpDeviceId
        {
            get;
            private set;
        }

        /// <summary>
        /// Resolves the parent devnode of this device and returns its instance id. A nonzero CM
        /// result is logged and thrown, with the code in the message.
        /// </summary>
        public string ParentPnpDeviceId
        {
            get
            {
                uint dnDevInstParent;
                int result = CM_Get_Parent(out dnDevInstParent, _data.DevInst, 0);
                if (result != 0)
                {
                    NLogger.LogHelper.DeviceLogger.Info("CM_Get_Parent error");
                    throw new Exception("CM Error:" + result.ToString());
                }
                return GetDeviceId(dnDevInstParent);
            }
        }

        /// <summary>
        /// Reads a devnode's instance id into a 201-byte unmanaged buffer (MAX_DEVICE_ID_LEN plus
        /// the terminator) and decodes it as ANSI. The buffer is freed in finally, even when a
        /// nonzero CM result is thrown.
        /// </summary>
        private static string GetDeviceId(uint inst)
        {
            IntPtr buffer = Marshal.AllocHGlobal(MAX_DEVICE_ID_LEN + 1);
            try
            {
                int result = CM_Get_Device_ID(inst, buffer, MAX_DEVICE_ID_LEN + 1, 0);
                if (result != 0)
                {
                    throw new Exception("CM Error:" + result.ToString());
                }
                return Marshal.PtrToStringAnsi(buffer);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Collects the instance ids of this device's direct children. The first child is read
        /// here, then a background task follows the sibling chain while this thread checks
        /// isGetResult every 10 ms. After 502 sleeps, about five seconds, the getter stops waiting
        /// and returns whatever ids have been added so far.
        /// </summary>
        public string[] ChildrenPnpDeviceIds
        {
            get
            {
                NLogger.LogHelper.DeviceLogger.Error("ChildrenPnpDeviceIds get start.");
                uint dnDevInstChild;
                int result = CM_Get_Child(out dnDevInstChild, _data.DevInst, 0);
                // No first child means no children, so an empty array is returned without starting
                // the task.
                if (result != 0)
                {
                    return new string[0];
                }
                List<string> ids = new List<string>();
                string strch = GetDeviceId(dnDevInstChild);
                NLogger.LogHelper.DeviceLogger.InfoFormat("Add child: {0}", strch);
                ids.Add(strch);
                bool isGetResult = false;
                Task.Factory.StartNew(
                    () =>
                    {
                        try
                        {
                            while (true)
                            {
                                // Each step feeds the previous sibling handle back in. A nonzero
                                // result marks the end of the chain and sets the flag the caller
                                // is polling.
                                result = CM_Get_Sibling(out dnDevInstChild, dnDevInstChild, 0);
                                NLogger.LogHelper.DeviceLogger.InfoFormat("CM_Get_Sibling cr: {0}", result);
                                if (result != 0)
                                {
                                    NLogger.LogHelper.DeviceLogger.Error("ChildrenPnpDeviceIds get end.");
                                    isGetResult = true;
                                    break;
                                }
                                strch = GetDeviceId(dnDevInstChild);
                                NLogger.LogHelper.DeviceLogger.InfoFormat("Add child: {0}", strch);
                                ids.Add(strch);
                            }
                        }
                        catch (Exception exx)
                        {
                            // A failing GetDeviceId also sets the flag, so the caller returns at
                            // once with the ids gathered before the failure.
                            NLogger.LogHelper.DeviceLogger.Error(exx.ToString());
                            isGetResult = true;
                        }
                    }
                    );
                int i = 0;
                while (!isGetResult)
                {
                    Thread.Sleep(TimeSpan.FromMilliseconds(10));
                    if (i > 500)
                    {
                        NLogger.LogHelper.DeviceLogger.Info("get ChildrenPnpDeviceIds, timeout");
                        break;
                    }
                    i++;
                }

                return ids.ToArray();
            }
        }

        /// <summary>
        /// True on Windows NT version 6.0 or later.
        /// </summary>
        private static bool IsVistaOrHiger
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.CompareTo(new Version(6, 0)) >= 0;
            }
        }

        /// <summary>
        /// Reads a multi-string device property in two calls. The first call passes no buffer and
        /// only reports requiredSize; a size of zero means the property is absent, and an empty
        /// array is returned. The filled buffer holds UTF-16 strings, each ended by a null, with
        /// the list ended by an empty string.
        /// </summary>
        private string[] GetStringListProperty(DEVPROPKEY key)
        {
            int propertyType, requiredSize;
            // The return value of this sizing call is ignored; only requiredSize is used.
            SetupDiGetDeviceProperty(_hDevInfo, ref _data, ref key, out propertyType, IntPtr.Zero, 0, out requiredSize, 0);
            if (requiredSize == 0)
            {
                return new string[0];
            }
            IntPtr propertyBuffer = Marshal.AllocHGlobal(requiredSize);
            try
            {
                if (!SetupDiGetDeviceProperty(_hDevInfo, ref _data, ref key, out propertyType, propertyBuffer, requiredSize, out requiredSize, 0))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                List<string> lists = new List<string>();

                IntPtr currentStr = propertyBuffer;
                while (true)
                {
                    string str = Marshal.PtrToStringUni(currentStr);
                    if (string.IsNullOrEmpty(str))
                    {
                        break;
                    }
                    lists.Add(str);
                    // Advances past the string and its terminator at two bytes per character. For
                    // "AB" the pointer moves 6 bytes to the next entry, and an empty string there
                    // ends the loop.
                    currentStr += (1 + str.Length) * 2;
                }

                return lists.ToArray();
            }
            finally
            {
                Marshal.FreeHGlobal(propertyBuffer);
            }
        }

        /// <summary>
        /// Uses the same two-call pattern as GetStringListProperty for a single string. It returns
        /// null instead of an empty array when the property reports zero size.
        /// </summary>
        private string GetStringProperty(DEVPROPKEY key)
        {
            int propertyType, requiredSize;
            SetupDiGetDeviceProperty(_hDevInfo, ref _data, ref key, out propertyType, IntPtr.Zero, 0, out requiredSize, 0);
            if (requiredSize == 0)
            {
                return null;
            }
            IntPtr propertyBuffer = Marshal.AllocHGlobal(requiredSize);
            try
            {
                if (!SetupDiGetDeviceProperty(_hDevInfo, ref _data, ref key, out propertyType, propertyBuffer, requiredSize, out requiredSize, 0))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                return Marshal.PtrToStringUni(propertyBuffer);
            }
            finally
            {
                Marshal.FreeHGlobal(propertyBuffer);
            }
        }

        /// <summary>
        /// Builds one ThunderboltController per device from each of two SdkTbtDevice sources,
        /// appending both to the same list in that order. A device reported by both sources appears
        /// twice. A failure in either source is swallowed or logged, so the method returns whatever
        /// was gathered instead of throwing.
        /// </summary>
        public static List<ThunderboltController> GetThunderboltController()
        {
            List<ThunderboltController> controllers = new List<ThunderboltController>();
            Dictionary<string, FwUpdateAPI.SdkTbtDevice> wmiDevices = new Dictionary<string, FwUpdateAPI.SdkTbtDevice>();
            try
            {
                // Any exception here is discarded, and the loop below runs over the empty
                // dictionary created above.
                wmiDevices = FwUpdateAPI.SdkTbtDevice.GetDevicesFromWmi();
            }
            catch (Exception)
            {
            }
            foreach (string key in wmiDevices.Keys)
            {
                FwUpdateAPI.SdkTbtDevice tbtDevice = wmiDevices[key];
                ThunderboltController controller = new ThunderboltController();
                controller.controllerId = tbtDevice.ControllerId;
                controller.vendorId = tbtDevice.VendorId;
                controller.vendorName = tbtDevice.VendorName;
                controller.modelName = tbtDevice.ModelName;
                controller.modelId = tbtDevice.ModelId;
                controller.uuid = tbtDevice.UUID;
                controller.positionInChain = tbtDevice.PositionInChain;
                // This source exposes no link speed directly, so it is read by reflection; 0 comes
                // back when that fails.
                controller.linkSpeed = GetLinkSpeed(tbtDevice);
                controllers.Add(controller);
                // A zero vendor id that comes with this specific vendor name, compared
                // case-insensitively, is replaced with 3.
                if (controller.vendorId == 0 && string.Compare(controller.vendorName, "Lacie", true) == 0)
                {
                    controller.vendorId = 3;
                }
                // The vendor id logged is the source value, from before the replacement above.
                string log = string.Format("GetThunderboltController: ControllerId = {0}, vendorId ={1}, vendorName= {2}, modelName = {3}, modelId = {4}, originalUUID = {5}, uuid = {6}",
                    tbtDevice.ControllerId, tbtDevice.VendorId, tbtDevice.VendorName, tbtDevice.ModelName, tbtDevice.ModelId, tbtDevice.UUID, controller.uuid);
                NLogger.LogHelper.DeviceLogger.Info(log);
            }
            try
            {
                // Exceptions from this second source, including a failed type initializer, are
                // logged, and the controllers from the first source are kept.
                Dictionary<string, FwUpdateApiSample.SdkTbtDevice> sampleDevices = FwUpdateApiSample.SdkTbtDevice.GetDevices();
                foreach (string key in sampleDevices.Keys)
                {
                    FwUpdateApiSample.SdkTbtDevice tbtDevice = sampleDevices[key];
                    ThunderboltController controller = new ThunderboltController();
                    controller.controllerId = tbtDevice.ControllerId;
                    controller.modelId = tbtDevice.ModelId;
                    controller.modelName = tbtDevice.ModelName;
                    controller.positionInChain = tbtDevice.PositionInChain;
                    controller.vendorId = tbtDevice.VendorId;
                    controller.vendorName = tbtDevice.VendorName;
                    controller.uuid = tbtDevice.UUID;
                    // This source provides the link speed directly, so no reflection is needed
                    // here.
                    controller.linkSpeed = tbtDevice.LinkSpeed;
                    controllers.Add(controller);
                    if (controller.vendorId == 0 && string.Compare(controller.vendorName, "Lacie", true) == 0)
                    {
                        controller.vendorId = 3;
                    }
                    string log = string.Format("GetThunderboltController of new: ControllerId = {0}, vendorId ={1}, vendorName= {2}, modelName = {3}, modelId = {4}, originalUUID = {5}, uuid = {6}",
                        tbtDevice.ControllerId, tbtDevice.VendorId, tbtDevice.VendorName, tbtDevice.ModelName, tbtDevice.ModelId, tbtDevice.UUID, controller.uuid);
                    NLogger.LogHelper.DeviceLogger.Info(log);
                }
            }
            catch (TypeInitializationException tie)
            {
                NLogger.LogHelper.DeviceLogger.Error(string.Format("GetThunderboltController System.TypeInitializationException, exx: {0}", tie));
            }
            catch (Exception ex)
            {
                NLogger.LogHelper.DeviceLogger.ErrorFormat("new tbt GetThunderboltController ex: {0}", ex.ToString());
            }
            return controllers;
        }

        /// <summary>
        /// Reads the LinkSpeed WMI property through reflection and converts it to uint. It looks
        /// for a property named Mo, public or not, on the base class of the device's runtime type.
        /// Any failure along the way, such as a missing property or a null object, is logged and
        /// returns 0, which GetTbtConnectionType maps to Unknown.
        /// </summary>
        public static uint GetLinkSpeed(FwUpdateAPI.SdkTbtDevice con)
        {
            try
            {
                object target = con;
                Type baseType = target.GetType().BaseType;
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                ManagementObject mo = baseType.GetProperty("Mo", flags).GetValue(target) as ManagementObject;
                return Convert.ToUInt32(mo.Properties["LinkSpeed"].Value);
            }
            catch (Exception ex)
            {
                NLogger.LogHelper.DeviceLogger.Error("GetLinkSpeed ex: " + ex.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Builds a DeviceInfo for the disks behind one controller. The controller's node is found
        /// in a freshly enumerated device tree, and its grandparent becomes the subtree root. Each
        /// leaf below that root is matched to a Win32_DiskDrive record. The result is null when the
        /// controller is missing from the tree, its VID/PID is not allowed, it has no grandparent,
        /// no disk is accepted, or an exception occurs.
        /// </summary>
        public static DeviceInfo GetThunderboltDevice(ThunderboltController controller)
        {
            try
            {
                lock (_lock)
                {
                DeviceTreeNode root = GetControllerNode(null, controller.controllerId);
                if (root == null)
                {
                    NLogger.LogHelper.DeviceLogger.Error("GetThunderboltDevice: Can't get tbt controller node from device tree");
                    return null;
                }

                DeviceInfo device = new DeviceInfo();
                device.DiskParts = new List<DasBasicPart>();
                List<DeviceTreeNode> nodeList = new List<DeviceTreeNode>();

                device.IsRemovableMedia = false;
                device.VID = controller.vendorId;
                device.PID = controller.modelId;
                // Only VID and PID are set at this point, so those two values alone decide whether
                // the device may connect.
                if (!DeviceInfoHelper.IsAllowedToConnect(device))
                {
                    NLogger.LogHelper.DeviceLogger.Info("GetThunderboltDevice: Not match with device xml");
                    return null;
                }
                device.UsbConnectionType = GetTbtConnectionType(controller.linkSpeed);
                device.DeviceID = controller.uuid;
                device.PNPDeviceID = controller.controllerId;
                device.Model = controller.modelName;
                device.ParentDeviceID = "";
                if (!string.IsNullOrEmpty(controller.uuid))
                {
                    // The serial number is the uuid with its colons removed; for example,
                    // "12:34:ab" gives "1234ab".
                    device.SerialNumber = controller.uuid.Replace(":", string.Empty);
                }
                device.FW_revision = "";
                if (root.parent == null || root.parent.parent == null)
                {
                    NLogger.LogHelper.DeviceLogger.Info("GetThunderboltDevice: Tbt controller node no grandparent");
                    return null;
                }
                // Climbing to the grandparent widens the search to every leaf under it, including
                // branches beside the controller node.
                List<DeviceTreeNode> nodes = GetFamilyLeafNode(root.parent.parent);
                if (nodes == null)
                {
                    NLogger.LogHelper.DeviceLogger.Info("GetThunderboltDevice: Tbt controller node no leaf node");
                    return null;
                }
                foreach (var node in nodes)
                {
                    // Leaves with no matching disk record are skipped.
                    DasBasicPart diskPart = GetThunderboltDisks(node.deviceId);
                    if (diskPart == null)
                    {
                        continue;
                    }
                    NLogger.LogHelper.DeviceLogger.InfoFormat("GetThunderboltDevice: add disk {0}, {1}", diskPart.PNPDeviceID, diskPart.SerialNumber);
                    // Disks reported on the USB interface, or with the external hard disk media
                    // type, are left out of this device.
                    if (diskPart.InterfaceType.ToUpper() == "USB")
                    {
                        NLogger.LogHelper.DeviceLogger.Info("diskpart Interface is USB, maybe a CF or SD card, not a partition.");
                        continue;
                    }
                    if (diskPart.MediaType.ToUpper() == "External hard disk media".ToUpper())
                    {
                        NLogger.LogHelper.DeviceLogger.Info("diskpart MediaType is 'External hard disk media', may be connected by TBT line. not a partition.");
                        continue;
                    }
                    // A leaf claimed by an earlier call, or earlier in this loop, is not used
                    // again.
                    var nodeExist = checkedNodes.Count > 0 ? checkedNodes.FirstOrDefault(c => c.deviceId == node.deviceId) : null;
                    if (nodeExist != null)
                    {
                        continue;
                    }
                    // After the first disk is accepted, a later leaf is accepted only if its
                    // parent has the same id as the parent of a leaf already accepted. This keeps
                    // the device's disks under one parent node.
                    if ((nodeList.Count > 0) && (nodeList.FirstOrDefault(d => d.parent.deviceId == node.parent.deviceId) == null))
                    {
                        continue;
                    }
                    device.DiskParts.Add(diskPart);
                    // PNPDeviceID and DeviceID are overwritten by each accepted disk, so they end
                    // up holding the last disk's values. Capacity sums the Size of every accepted
                    // disk.
                    device.PNPDeviceID = diskPart.PNPDeviceID;
                    device.DeviceID = diskPart.DeviceID;
                    checkedNodes.Add(node);
                    nodeList.Add(node);
                    device.Capacity += diskPart.Size;

                    var parts = DeviceInfoHelper.GetDevicePartitionInfo(diskPart.Model, diskPart.DeviceID);
                    if (parts != null && parts.Count > 0)
                    {
                        // The partition collection is created on the first disk that reports
                        // partitions.
                        if (device._partitions == null)
                        {
                            device._partitions = new System.Collections.ObjectModel.ObservableCollection<IDevicePartitions>();
                        }
                        foreach (IDevicePartitions partition in parts)
                        {
                            // Partitions without a drive letter are not added here, unlike in
                            // GetThunderboltDeviceByParentDeviceID.
                            if (string.IsNullOrEmpty(partition.DriveLetter))
                            {
                                NLogger.LogHelper.DeviceLogger.Info("GetThunderboltDevice: partition driveletter is null");
                                continue;
                            }
                            NLogger.LogHelper.DeviceLogger.InfoFormat("GetThunderboltDevice: add partition {0}, {1}", partition.DriveLetter, partition.VolumeNumber);
                            device._partitions.Add(partition);
                        }
                    }
                }

                
                if (device.DiskParts != null && device.DiskParts.Count > 0)
                {
                    return device;
                }
                }
            }
            catch(Exception ex)
            {
                NLogger.LogHelper.DeviceLogger.ErrorFormat("GetThunderboltDevice ex: {0}", ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Maps the link speed to a connection type: 10 gives Tbt100, 20 gives Tbt200 and 40 gives
        /// Tbt300. Every other value, including the 0 returned on failure, gives Unknown.
        /// </summary>
        public static UsbConnectionTypes GetTbtConnectionType(uint speed)
        {
            switch (speed)
            {
                case 10:
                    return UsbConnectionTypes.Tbt100;
                case 20:
                    return UsbConnectionTypes.Tbt200;
                case 40:
                    return UsbConnectionTypes.Tbt300;
                default:
                    return UsbConnectionTypes.Unknown;
            }
        }

        /// <summary>
        /// Runs the same search as GetThunderboltDevice, but only for the leaf whose id equals
        /// pnpDeviceID. It neither takes _lock nor reads or updates checkedNodes, so a disk already
        /// claimed can be returned again. DeviceID stays empty and UsbConnectionType is not set.
        /// </summary>
        public static DeviceInfo GetThunderboltDeviceByParentDeviceID(ThunderboltController controller,string pnpDeviceID)
        {
            try
            {
                DeviceTreeNode root = GetControllerNode(null, controller.controllerId);
                if (root == null)
                {
                    NLogger.LogHelper.DeviceLogger.Error("GetThunderboltDevice: Can't get tbt controller node from device tree");
                    return null;
                }

                DeviceInfo device = new DeviceInfo();
                device.DiskParts = new List<DasBasicPart>();

                device.IsRemovableMedia = false;
                device.VID = controller.vendorId;
                device.PID = controller.modelId;
                if (!DeviceInfoHelper.IsAllowedToConnect(device))
                {
                    NLogger.LogHelper.DeviceLogger.Info("GetThunderboltDevice: Not match with device xml");
                    return null;
                }
                device.DeviceID = "";
                device.PNPDeviceID = controller.controllerId;
                device.Model = controller.modelName;
                device.ParentDeviceID = "";
                if (!string.IsNullOrEmpty(controller.uuid))
                {
                    device.SerialNumber = controller.uuid.Replace(":", string.Empty);
                }
                device.FW_revision = "";
                if (root.parent == null || root.parent.parent == null)
                {
                    NLogger.LogHelper.DeviceLogger.Info("GetThunderboltDevice: Tbt controller node no grandparent");
                    return null;
                }
                List<DeviceTreeNode> nodes = GetFamilyLeafNode(root.parent.parent);
                if (nodes == null)
                {
                    NLogger.LogHelper.DeviceLogger.Info("GetThunderboltDevice: Tbt controller node no leaf node");
                    return null;
                }
                foreach (var node in nodes)
                {
                    // Ordinal, case-sensitive comparison, unlike the case-insensitive match inside
                    // GetThunderboltDisks.
                    if(node.deviceId != pnpDeviceID)
                    {
                        continue;
                    }
                    DasBasicPart diskPart = GetThunderboltDisks(node.deviceId);
                    if (diskPart == null)
                    {
                        continue;
                    }
                    NLogger.LogHelper.DeviceLogger.InfoFormat("GetThunderboltDevice: add disk {0}, {1}", diskPart.PNPDeviceID, diskPart.SerialNumber);
                    if (diskPart.InterfaceType.ToUpper() == "USB")
                    {
                        NLogger.LogHelper.DeviceLogger.Info("diskpart Interface is USB, maybe a CF or SD card, not a partition.");
                        continue;
                    }
                    if (diskPart.MediaType.ToUpper() == "External hard disk media".ToUpper())
                    {
                        NLogger.LogHelper.DeviceLogger.Info("diskpart MediaType is 'External hard disk media', may be connected by TBT line. not a partition.");
                        continue;
                    }

                    device.DiskParts.Add(diskPart);
                    device.Capacity += diskPart.Size;

                    var parts = DeviceInfoHelper.GetDevicePartitionInfo(diskPart.Model, diskPart.DeviceID);
                    if (parts != null && parts.Count > 0)
                    {
                        if (device._partitions == null)
                        {
                            device._partitions = new System.Collections.ObjectModel.ObservableCollection<IDevicePartitions>();
                        }
                        // Every partition is added here, including ones without a drive letter.
                        foreach (IDevicePartitions partition in parts)
                        {
                            NLogger.LogHelper.DeviceLogger.InfoFormat("GetThunderboltDevice: add partition {0}, {1}", partition.DriveLetter, partition.VolumeNumber);
                            device._partitions.Add(partition);
                        }
                    }
                }


                if (device.DiskParts != null && device.DiskParts.Count > 0)
                {
                    return device;
                }
            }
            catch (Exception ex)
            {
                NLogger.LogHelper.DeviceLogger.ErrorFormat("GetThunderboltDevice ex: {0}", ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Decides whether a memory card sits under a device. It climbs three levels above the
        /// device's controller node, then searches downward up to five levels, or seven when the
        /// device has more than two slots. The result travels through the static _isFoundNode flag,
        /// which is reset here before each search. Any exception is logged and gives false.
        /// </summary>
        public static bool CheckIsMemoryCardBelongsToDevice(IDeviceInfo device, IDeviceInfo memoryCard)
        {
            try
            {
                var tbtConParentNode = GetControllerNode(null, device.PNPDeviceID);
                // Gives null if the parent chain ends first; CheckIsChild then dereferences that
                // null, and the catch turns the result into false.
                var levelNode = GetPreNodeByLevel(tbtConParentNode, 3);
                int level = 5;
                if(device.Slots.Count > 2)
                {
                    level = 7;// get memory card in SC
                }
                _isFoundNode = false;
                CheckIsChild(levelNode, memoryCard.PNPDeviceID, 0, level);
                return _isFoundNode;
            }
            catch(Exception ex)
            {
                NLogger.LogHelper.DeviceLogger.Error("CheckIsMemoryCardBelongsToDevice ex: " + ex.ToString());
            }
            return false;
        }
        /// <summary>
        /// Shared result of CheckIsChild; CheckIsMemoryCardBelongsToDevice resets it before each
        /// search.
        /// </summary>
        private static bool _isFoundNode = false;
        /// <summary>
        /// Searches depth-first from root for a node whose deviceId equals deviceID exactly. Root
        /// counts as level 0, and nodes deeper than maxLevel are not examined. Once the node is
        /// found, the flag cuts short every remaining call. For example, with maxLevel 5 a match at
        /// depth 5 is found, but one at depth 6 is not.
        /// </summary>
        public static void CheckIsChild(DeviceTreeNode root, string deviceID, int level, int maxLevel)
        {
            if (_isFoundNode)
            {
                return;
            }
            if (level > maxLevel)
            {
                return;// is over level, end checking
            }
            if(root.deviceId == deviceID)
            {
                _isFoundNode = true;
                return;
            }

            foreach (var val in root.childrens)
            {
                CheckIsChild(val, deviceID, level + 1, maxLevel);
            }
        }
        /// <summary>
        /// Visits every node depth-first, building a prefix of five dashes per level.
        /// </summary>
        private static void writeNodeValue(DeviceTreeNode root, int level)
        {
            string levelStr = string.Empty;
            for (int i = 0; i < level; i++)
            {
                levelStr += "-----";
            }
            if (root.childrens != null && root.childrens.Count > 0)
            {
                foreach (var child in root.childrens)
                {
                    writeNodeValue(child, level + 1);
                }
            }
        }
        /// <summary>
        /// Climbs level parents from node. A level of 0 or less returns node itself, and running
        /// out of parents returns null. For example, with level 3 and a node whose parent is the
        /// tree root, the walk reaches the root, then the root's null parent, and returns null.
        /// </summary>
        private static DeviceTreeNode GetPreNodeByLevel(DeviceTreeNode node, int level)
        {
            if(node == null)
            {
                return null;
            }
            if (level <= 0)
            {
                return node;
            }
            DeviceTreeNode preNode = node;
            for (int i = 0; i < level; i++)
            {
                if (preNode == null)
                {
                    NLogger.LogHelper.DeviceLogger.Info("Get top level node");
                    return preNode;
                }
                preNode = preNode.parent;
            }
            return preNode;

        }
        /// <summary>
        /// Returns true when memoryCardDeviceID equals one of the leaf nodes under the grandparent
        /// of the controller's node, the same subtree GetThunderboltDevice searches. Every failure,
        /// including a controller node with no parent, ends in false.
        /// </summary>
        public static bool CheckBelongToParentDevice(string parentControllerID, string memoryCardDeviceID)
        {
            try
            {
                DeviceTreeNode root = GetControllerNode(null, parentControllerID);
                if (root == null)
                {
                    NLogger.LogHelper.DeviceLogger.Error("CheckBelongToParentDevice: Can't get tbt controller node from device tree");
                    return false;
                }
                List<DeviceTreeNode> nodes = GetFamilyLeafNode(root.parent.parent);
                if (nodes == null)
                {
                    NLogger.LogHelper.DeviceLogger.Info("CheckBelongToParentDevice: Tbt controller node no leaf node");
                    return false;
                }
                foreach (var node in nodes)
                {
                    if(node.deviceId == memoryCardDeviceID)
                    {
                        NLogger.LogHelper.DeviceLogger.Info("CheckBelongToParentDevice: found result");
                        return true;
                    }
                }
            }
            catch(Exception ex)
            {
                NLogger.LogHelper.DeviceLogger.Error("CheckBelongToParentDevice ex: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Copies Win32_DiskDrive properties into a DasBasicPart. Absent or non-string text
        /// properties become null through as, and null numeric ones convert to 0. Any exception is
        /// logged and returns null.
        /// </summary>
        public static DasBasicPart GetDisk(ManagementBaseObject moDisk)
        {
            try
            {
                return new DasBasicPart
                {
                    DeviceID = moDisk["DeviceID"] as string,
                    Model = moDisk["Model"] as string,
                    Description = moDisk["Description"] as string,
                    Name = moDisk["Name"] as string,
                    Caption = moDisk["Caption"] as string,
                    PNPDeviceID = moDisk["PNPDeviceID"] as string,
                    InterfaceType = moDisk["InterfaceType"] as string,
                    MediaType = moDisk["MediaType"] as string,
                    FirmwareRevision = moDisk["FirmwareRevision"] as string,
                    SerialNumber = moDisk["SerialNumber"] as string,
                    Index = Convert.ToInt32(moDisk["Index"]),
                    Size = Convert.ToInt64(moDisk["Size"]),
                    Partitions = Convert.ToInt32(moDisk["Partitions"]),
                };
            }
            catch(Exception ex)
            {
                NLogger.LogHelper.DeviceLogger.ErrorFormat("GetDisk ex: {0}", ex.ToString());
            }
            return null;
        }
        /// <summary>
        /// Copies a WMI volume record into RemovableMedia and leaves Size null when no size is
        /// reported. GetRemovableMediaAction relies on that null to tell an empty slot from
        /// inserted media.
        /// </summary>
        public static RemovableMedia GetRemovableMedia(ManagementBaseObject moDisk)
        {
            if (moDisk == null)
            {
                return null;
            }
            try
            {
                /*
                 * UInt64 -> long; 
                 * UInt32 -> int; 
                 * UInt16 -> short; 
                 * 
                 * UInt32/64 to int/long, is to avoid the inconsistency with some unknown devices (in AU540 platform)
                 */
                RemovableMedia removableMedia = new RemovableMedia();
                removableMedia.Caption = moDisk["Caption"]?.ToString();
                removableMedia.Description = moDisk["Description"]?.ToString();
                removableMedia.DeviceID = moDisk["DeviceID"]?.ToString();
                removableMedia.DriveType = moDisk["DriveType"]?.ToString();
                removableMedia.FileSystem = moDisk["FileSystem"]?.ToString();
                // The Size block below runs later and always overwrites this value, so the final
                // Size comes only from the Size property.
                if (moDisk["FreeSpace"] != null)
                {
                    removableMedia.Size = Convert.ToInt64(moDisk["FreeSpace"].ToString());
                }
                else
                {
                    removableMedia.Size = null;
                }
                removableMedia.Name = moDisk["Name"]?.ToString();
                removableMedia.PNPDeviceID = moDisk["PNPDeviceID"]?.ToString();
                if (moDisk["Size"] != null)
                {
                    removableMedia.Size = Convert.ToInt64(moDisk["Size"].ToString());
                }
                else
                {
                    removableMedia.Size = null;
                }
                // A missing VolumeDirty is read as false. A value other than True or False makes
                // bool.Parse throw, and the catch turns that into null.
                removableMedia.VolumeDirty = bool.Parse(moDisk["VolumeDirty"]?.ToString() ?? "False");
                removableMedia.VolumeName = moDisk["VolumeName"]?.ToString();
                removableMedia.VolumeSerialNumber = moDisk["VolumeSerialNumber"]?.ToString();
                return removableMedia;
            }
            catch(Exception ex)
            {
                NLogger.LogHelper.DeviceLogger.ErrorFormat("GetRemovableMedia ex: {0}", ex.ToString());
            }
            return null;
        }
        /// <summary>
        /// Scans every disk drive and returns the first one whose DeviceId string equals driveID
        /// exactly. It returns null when none matches or the query throws.
        /// </summary>
        public static DasBasicPart GetMemoryCard(string driveID)
        {
            try
            {
                ManagementObjectSearcher oquery = new ManagementObjectSearcher(RemovableDiskQuery);
                foreach (ManagementObject mo in oquery.Get())
                {
                    if (driveID == Convert.ToString(mo.Properties["DeviceId"].Value))
                    {
                        return new DasBasicPart
                        {
                            DeviceID = driveID,
                            Model = mo.Properties["Model"].Value as string,
                            Description = mo.Properties["Description"].Value as string,
                            Name = mo.Properties["Name"].Value as string,
                            Caption = mo.Properties["Caption"].Value as string,
                            PNPDeviceID = mo.Properties["PNPDeviceID"].Value as string,
                            InterfaceType = mo.Properties["InterfaceType"].Value as string,
                            MediaType = mo.Properties["MediaType"].Value as string,
                            FirmwareRevision = mo.Properties["FirmwareRevision"].Value as string,
                            SerialNumber = mo.Properties["SerialNumber"].Value as string,
                            Index = Convert.ToInt32(mo.Properties["Index"].Value),
                            Size = Convert.ToInt64(mo.Properties["Size"].Value),
                            Partitions = Convert.ToInt32(mo.Properties["Partitions"].Value),
                        };
                    }
                }
            }
            catch(Exception ex)
            {
                NLogger.LogHelper.DeviceLogger.Error("GetMemoryCard ex: " + ex.ToString());
            }
            return null;
        }
        /// <summary>
        /// Compares two snapshots of the same media. A size going from a value to null is a
        /// removal, and from null to a value is a connection. Any other case, including either
        /// snapshot being null, returns Null.
        /// </summary>
        public static RemovableMediaAction GetRemovableMediaAction(RemovableMedia targetRM, RemovableMedia previousRM)
        {
            RemovableMediaAction action = RemovableMediaAction.Null;
            if (targetRM == null || previousRM == null)
            {
                return action;
            }
            if(targetRM.Size == null)
            {
                if(previousRM.Size != null)
                {
                    action = RemovableMediaAction.Remove;// remove
                    return action;
                }
            }
            if (targetRM.Size != null)
            {
                if(previousRM.Size == null)
                {
                    action = RemovableMediaAction.Connect;// connect
                    return action;
                }
            }
            return action;
        }
        /// <summary>
        /// Scans every Win32_DiskDrive record and returns the first whose PNPDeviceID matches
        /// pnpDeviceId, ignoring case. Every exception is swallowed and returns null, so a failed
        /// query looks the same as no match.
        /// </summary>
        public static DasBasicPart GetThunderboltDisks(string pnpDeviceId)
        {
            try
            {
                string query = string.Format(RemovableDiskQuery, pnpDeviceId);
                using (ManagementObjectSearcher objs = new ManagementObjectSearcher(RemovableDiskQuery))
                {
                    if (objs != null)
                    {
                        foreach (ManagementObject mo in objs.Get())
                        {
                            DasBasicPart disk = GetDisk(mo);
                            if (string.Compare(disk.PNPDeviceID, pnpDeviceId, true) == 0)
                            {
                                return disk;
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {

            }

            return null;
        }
        /// <summary>
        /// Collects every leaf under node in depth-first order; a node with no children is its own
        /// only leaf. For example, children A (with A1 and A2) and B (with none) yield A1, A2, B. A
        /// null node gives null.
        /// </summary>
        public static List<DeviceTreeNode> GetFamilyLeafNode(DeviceTreeNode node)
        {
            try
            {
                List<DeviceTreeNode> childrenLeftNodeList = new List<DeviceTreeNode>();
                if (node == null)
                {
                    return null;
                }
                if ((node.childrens != null) && (node.childrens.Count > 0))
                {
                    foreach (DeviceTreeNode child in node.childrens)
                    {
                        List<DeviceTreeNode> ret = GetFamilyLeafNode(child);
                        if (ret != null)
                        {
                            childrenLeftNodeList.AddRange(ret);
                        }
                    }
                }
                else
                {
                    childrenLeftNodeList.Add(node);
                }
                return childrenLeftNodeList;
            }
            catch(Exception ex)
            {
                NLogger.LogHelper.DeviceLogger.ErrorFormat("GetFamilyLeafNode ex: {0}", ex.ToString());
            }
            return null;
        }
        /// <summary>
        /// Searches depth-first for the first node whose device id is a case-insensitive prefix of
        /// controllerId. Each child is tested before its own children, and the starting node itself
        /// is never tested. With root null, the whole device tree is enumerated first, so each such
        /// call rebuilds the tree.
        /// </summary>
        public static DeviceTreeNode GetControllerNode(DeviceTreeNode root, string controllerId)
        {
            DeviceTreeNode node = (root == null) ? EnumDeviceTree() : root;
            if (node.childrens != null)
            {
                foreach (DeviceTreeNode child in node.childrens)
                {
                    // Prefix test: the controller id "abc\def\1" matches a node "ABC\DEF", or a
                    // shorter node "ABC" if that node is reached first.
                    if (controllerId.ToLower().StartsWith(child.deviceId.ToLower()))
                    {
                        return child;
                    }
                    else
                    {
                        DeviceTreeNode ret = GetControllerNode(child, controllerId);
                        if (ret != null)
                        {
                            return ret;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Locates the root devnode and builds the complete tree beneath it; returns null when the
        /// root cannot be located.
        /// </summary>
        public static DeviceTreeNode EnumDeviceTree()
        {
            uint dnDevInstRoot;
            if (CM_Locate_DevNode(out dnDevInstRoot, IntPtr.Zero, 0) == 0)
            {
                if (dnDevInstRoot != 0)
                {
                    DeviceTreeNode root = new DeviceTreeNode();
                    root.devInstId = dnDevInstRoot;
                    root.deviceId = GetDeviceId(dnDevInstRoot);
                    root.childrens = EnumTreeNode(root);
                    root.parent = null;
                    NLogger.LogHelper.DeviceLogger.InfoFormat("Device root {0}", root.deviceId);
                    return root;
                }
            }
            NLogger.LogHelper.DeviceLogger.Info("Device root null");
            return null;
        }
        /// <summary>
        /// Builds the child list of node from its first child, then follows siblings until
        /// CM_Get_Sibling fails, recursing into each child before moving on. Each child's parent
        /// points back to node, so the tree can be walked in both directions. With no children, the
        /// result is an empty list rather than null.
        /// </summary>
        public static List<DeviceTreeNode> EnumTreeNode(DeviceTreeNode node)
        {
            List<DeviceTreeNode> childrenNodeList = new List<DeviceTreeNode>();
            uint dnDevInstNode;
            // Only the returned handle is checked, not the result code; a zero handle is taken to
            // mean no child.
            CM_Get_Child(out dnDevInstNode, node.devInstId, 0);
            if (dnDevInstNode != 0)
            {
                DeviceTreeNode subFirst = new DeviceTreeNode();
                subFirst.devInstId = dnDevInstNode;
                subFirst.deviceId = GetDeviceId(dnDevInstNode);
                subFirst.childrens = EnumTreeNode(subFirst);
                subFirst.parent = node;
                childrenNodeList.Add(subFirst);

                while (CM_Get_Sibling(out dnDevInstNode, dnDevInstNode, 0) == 0)
                {
                    DeviceTreeNode subNext = new DeviceTreeNode();
                    subNext.devInstId = dnDevInstNode;
                    subNext.deviceId = GetDeviceId(dnDevInstNode);
                    subNext.childrens = EnumTreeNode(subNext);
                    subNext.parent = node;
                    childrenNodeList.Add(subNext);
                }
            }
            return childrenNodeList;
        }
        /// <summary>
        /// Opens a SetupAPI device-info set for pnpDeviceId and keeps its first element. It returns
        /// null when the last error is ERROR_NO_MORE_ITEMS and throws for any other error. The
        /// returned Device owns the set handle until Dispose.
        /// </summary>
        public static Device Get(string pnpDeviceId)
        {
            if (pnpDeviceId == null)
            {
                throw new ArgumentNullException("pnpDeviceId");
            }

            // The id is passed as the enumerator filter, with all classes included.
            IntPtr hDevInfo = SetupDiGetClassDevs(IntPtr.Zero, pnpDeviceId, IntPtr.Zero, DIGCF.DIGCF_ALLCLASSES | DIGCF.DIGCF_DEVICEINTERFACE);

            if (hDevInfo == (IntPtr)INVALID_HANDLE_VALUE)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            SP_DEVINFO_DATA data = new SP_DEVINFO_DATA();
            // SetupAPI requires cbSize to hold the struct size before the enumerate call.
            data.cbSize = Marshal.SizeOf(data);
            if (!SetupDiEnumDeviceInfo(hDevInfo, 0, ref data))
            {
                CM_Locate_DevNode(out data.DevInst, hDevInfo, 0);
                int error = Marshal.GetLastWin32Error();
                if (error == ERROR_NO_MORE_ITEMS)
                {
                    return null;
                }
                throw new Win32Exception(error);
            }

            return new Device(hDevInfo, data) { PnpDeviceId = pnpDeviceId };
        }




        /// <summary>
        /// Zeroing the handle after destroying it makes a second Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_hDevInfo != IntPtr.Zero)
            {
                SetupDiDestroyDeviceInfoList(_hDevInfo);
                _hDevInfo = IntPtr.Zero;
            }
        }



    }
}
