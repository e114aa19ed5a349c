/*
 * Plain data holder for the properties of one physical disk. IsSame compares two instances by
 * value to detect whether a disk's reported details have changed. IsMicrosoftStorageSpaceDevice
 * recognises Microsoft Storage Space virtual devices by caption or model.
 */
using System;

namespace DeviceManage
{
    /// <summary>
    /// https://docs.microsoft.com/en-us/previous-versions/windows/desktop/cimwin32a/win32-diskdrive
    /// </summary>
    public class DasBasicPart
    {
        private const string MicrosoftStorageSpaceDevice = "Microsoft Storage Space Device";

        public string DeviceID { get; set; }
        public string Model { get; set; }
        public string Description { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public string SerialNumber { get; set; }
        public Int64 Size { get; set; }
        public int Partitions { get; set; }
        public string PNPDeviceID { get; set; }
        public string InterfaceType { get; set; }
        public string MediaType { get; set; }
        public bool IsSeagateDevice { get; set; }
        public string FirmwareRevision { get; set; }

        //Microsoft Storage Space devices are virtual devices that are not real physical devices
        //their provider does not correctly return TRIM Flag, so we'd like to identify them
        public bool IsMicrosoftStorageSpaceDevice
        {
            get
            {
                // A match on either field is enough. The comparison ignores case using the current
                // culture, and a null Caption or Model simply does not match.
                return MicrosoftStorageSpaceDevice.Equals(this.Caption, StringComparison.CurrentCultureIgnoreCase) || MicrosoftStorageSpaceDevice.Equals(this.Model, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Compares all fourteen settable properties and returns true only when every one matches.
        /// Strings are compared by ordinal value, so a difference only in case, such as "ssd"
        /// against "SSD", makes the parts differ.
        /// </summary>
        public bool IsSame(DasBasicPart compareOne)
        {
            if (this.DeviceID != compareOne.DeviceID || this.Model != compareOne.Model || this.Description != compareOne.Description || this.Index != compareOne.Index || this.Name != compareOne.Name || this.Caption != compareOne.Caption || this.SerialNumber != compareOne.SerialNumber || this.Size != compareOne.Size || this.Partitions != compareOne.Partitions || this.PNPDeviceID != compareOne.PNPDeviceID || this.InterfaceType != compareOne.InterfaceType || this.MediaType != compareOne.MediaType || this.IsSeagateDevice != compareOne.IsSeagateDevice || this.FirmwareRevision != compareOne.FirmwareRevision)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Index, Size, IsSeagateDevice and FirmwareRevision are not in this text, so two parts
        /// that print the same can still differ under IsSame.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return string.Format("DeviceID:{0};Model:{1};Description:{2};Name:{3};Caption:{4};SerialNumber:{5};Partitions:{6};PNPDeviceID:{7};InterfaceType:{8};MediaType:{9}", DeviceID, this.Model, Description, Name, Caption, SerialNumber, Partitions, PNPDeviceID, InterfaceType, MediaType);
            }
            catch
            {
                return base.ToString();
            }
        }
    }
}
