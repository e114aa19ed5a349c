/*
 * Read-mostly contract for one detected disk: identity, image, USB and capacity details, and child
 * collections; the few setters let detection code mark slot, storage-pool and memory-card state
 * after the object exists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DeviceManage
{
    /// <summary>
    /// One detected disk device (USB, Thunderbolt, storage-pool member or memory card) with its
    /// partitions and the USB devices and memory cards found behind it.
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        /// MSStorageSpaceDetector fills this as \\.\PHYSICALDRIVE followed by the disk number.
        /// </summary>
        string DeviceID { get; }
        string PNPDeviceID { get; }
        string Model { get; }
        /// <summary>
        /// As MSStorageSpaceDetector fills them, FullSerialNumber holds the whole serial and
        /// SerialNumber the form returned by Helper.Utility.TrimSerialNumber; that detector tells
        /// devices apart by SerialNumber.
        /// </summary>
        string SerialNumber { get; }
        string FullSerialNumber { get; }
        string HidSerialNumber { get; }
        string Caption { get; }
        string Image { get; }
        string DrivecardImage { get; }
        string HeadercardImagePng { get; }
        string HeadercardImageJpg { get; }
        bool IsThunderboltDevice { get; }
        long Capacity { get; }
        int PID { get; }
        int VID { get; }
        int ParentPID { get; }
        int ParentVID { get; }
        string ParentDeviceID { get; }
        string FW_revision { get; }
        bool IsRemovableMedia { get; }
        /// <summary>
        /// MSStorageSpaceDetector sets this only for disks on the USB bus.
        /// </summary>
        bool IsExternalDevice { get; }
        bool IsMemoryCard { get; }
        MemoryCardTypes MemoryCardType { get; }
        bool IsExistSlots { get; set; }
        bool IsSlotEmpty { get; set; }
        string GrandfatherPnpDeviceID { get; }
        UsbConnectionTypes UsbConnectionType { get; }
        bool IsEjectable { get; }
        bool IsOsVersionNotSupported { get; }
        string MinSupportedOsVersion { get; }
        bool IsXboxFormat { get; }
        string CheckUsbDeviceID { get; }
        int CheckUsbPID { get; }
        int CheckUsbVID { get; }
        bool IsStoragePoolDevice { get; set; }
        /// <summary>
        /// Observable, so bound views see devices being added or removed.
        /// </summary>
        ObservableCollection<IDeviceInfo> UsbDevices { get; }
        ObservableCollection<IDevicePartitions> Partitions { get; }
        List<DasBasicPart> DiskParts { get; }
        ObservableCollection<IDeviceInfo> MemoryCards { get; set; }
        List<Slot> Slots { get; }

        bool IsSame(IDeviceInfo compareOne);
        bool AddToUsbDevices(IDeviceInfo usbDevice);
        bool RemoveFromUsbDevices(IDeviceInfo usbDevice);
    }
}
