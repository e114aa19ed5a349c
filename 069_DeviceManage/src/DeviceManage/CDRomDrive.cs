/*
 * Holds the description of one CD-ROM drive, read from a WMI management object. Create builds an
 * instance and calls FillProperties. FillProperties copies string properties by name and rebuilds
 * Capabilities by pairing the Capabilities and CapabilityDescriptions arrays by index. Both
 * methods log failures instead of throwing. InterfaceType and IsSupportsWriting are derived from
 * DeviceID and Capabilities, so they reflect whatever FillProperties last stored.
 */
using BackItUp.NLogger;
using DeviceManage.Interface;
using System;
using System.Collections.Generic;
using System.Management;

namespace DeviceManage
{
    /// <summary>
    /// Drive of cd
    /// </summary>
    public class CDRomDrive : ICDRomDrive
    {
        private string id;
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        private string drive;
        public string Drive
        {
            get { return drive; }
            set { drive = value; }
        }

        /// <summary>
        /// Maps each capability code to its description. It starts empty, and FillProperties clears
        /// and refills it on every call with a non-null object.
        /// </summary>
        IDictionary<UInt16, string> capabilities = new Dictionary<UInt16, string>();

        public IDictionary<UInt16, string> Capabilities
        {
            get { return capabilities; }
            set { capabilities = value; }
        }

        private string caption;
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private string deviceID;
        public string DeviceID
        {
            get { return deviceID; }
            set { deviceID = value; }
        }

        private string pnpDeviceID;
        public string PNPDeviceID
        {
            get { return pnpDeviceID; }
            set { pnpDeviceID = value; }
        }

        private string manufacturer;
        public string Manufacturer
        {
            get { return manufacturer; }
            set { manufacturer = value; }
        }

        private string mediaType;
        public string MediaType
        {
            get { return mediaType; }
            set { mediaType = value; }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string serialNumber;
        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        /// <summary>
        /// FillProperties never sets PID or VID, so both stay 0 unless a caller assigns them.
        /// </summary>
        private int pid;
        public int PID
        {
            get { return pid; }
            set { pid = value; }
        }

        private int vid;
        public int VID
        {
            get { return vid; }
            set { vid = value; }
        }

        /// <summary>
        /// Returns the part of DeviceID before its first backslash; for example "IDE\CDROM01" gives
        /// "IDE". A null DeviceID gives an empty string.
        /// </summary>
        public string InterfaceType
        {
            get
            {
                if (DeviceID == null)
                {
                    return string.Empty;
                }

                return DeviceID.Substring(0, DeviceID.IndexOf("\\"));
            }
        }

        /// <summary>
        /// Relies on FillProperties having loaded Capabilities. On a fresh instance the dictionary
        /// is empty, so this is false.
        /// </summary>
        public bool IsSupportsWriting
        {
            get
            {
                return Capabilities.ContainsKey(4);
            }
        }

        /// <summary>
        /// A null object leaves every property unchanged. Values are read with 'as string', so a
        /// missing or non-string value becomes null instead of raising an error.
        /// </summary>
        public void FillProperties(ManagementBaseObject mbo)
        {
            if (mbo == null)
            {
                return;
            }

            try
            {
                Id = mbo["Id"] as string;
                Drive = mbo["Drive"] as string;

                Caption = mbo["Caption"] as string;
                Description = mbo["Description"] as string;
                DeviceID = mbo["DeviceID"] as string;
                PNPDeviceID = mbo["PNPDeviceID"] as string;
                Manufacturer = mbo["Manufacturer"] as string;
                MediaType = mbo["MediaType"] as string;
                Name = mbo["Name"] as string;
                SerialNumber = mbo["SerialNumber"] as string;

                // If either array is absent, the Count check below throws. The catch then logs it:
                // string properties already assigned stay set, and Capabilities stays empty.
                var caps = mbo["Capabilities"] as IList<UInt16>;
                var capsDesc = mbo["CapabilityDescriptions"] as IList<string>;
                Capabilities.Clear();
                // Pairs are added only when both arrays have the same length; for example, 3 codes
                // with 3 descriptions. With 3 codes and 2 descriptions, Capabilities stays empty.
                // A repeated code makes Add throw, which leaves only the pairs added before it.
                if (caps.Count == capsDesc.Count)
                {
                    for (int i = 0; i < caps.Count; i++)
                    {
                        Capabilities.Add(caps[i], capsDesc[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("CDRomDrive FillProperties exception", ex);
            }
        }

        public override string ToString()
        {
            try
            {
                return "Id:" + Id
                    + ";Drive:" + Drive
                    + ";Caption:" + Caption
                    + ";Description:" + Description
                    + ";DeviceID:" + DeviceID
                    + "PNPDeviceID;" + PNPDeviceID
                    + ";Manufacturer:" + Manufacturer
                    + ";MediaType:" + MediaType
                    + "Name:" + Name
                    + ";SerialNumber:" + SerialNumber;
            }
            catch
            {
                return base.ToString();
            }
        }

        /// <summary>
        /// Returns null for a null object or if construction fails; otherwise the drive is logged
        /// through ToString and returned. FillProperties catches its own errors, so a partly filled
        /// drive can still be returned here.
        /// </summary>
        public static CDRomDrive Create(ManagementBaseObject mbo)
        {
            if (mbo == null)
            {
                return null;
            }

            try
            {
                var ret = new CDRomDrive();
                ret.FillProperties(mbo);
                LogHelper.DeviceLogger.Debug(string.Format("CDRomDrive.Create {0}", ret));
                return ret;
            }
            catch (Exception ex)
            {
                LogHelper.DeviceLogger.Debug("Create CDRomDrive by ManagementBaseObject exception", ex);
            }

            return null;
        }
    }
}
