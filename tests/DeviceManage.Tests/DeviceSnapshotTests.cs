/*
 * Checks the snapshot comparison behind DeviceController.RefreshDevice on one hand-built USB disk.
 * A JSON deep copy must rebuild the concrete type and the nested lists and compare equal to the
 * live device. It must stop comparing equal once a child device or a partition status changes.
 */
using System.Collections.Generic;
using System.Linq;
using DeviceManage;
using DeviceManage.Helper;
using Xunit;

namespace DeviceManage.Tests
{
    /// <summary>
    /// DeviceController.RefreshDevice keeps a JSON copy of the device list and compares the live
    /// devices against it with IsSame: an unchanged device must match its copy, a changed one not.
    /// </summary>
    public class DeviceSnapshotTests
    {
        /// <summary>
        /// Builds a disk with one partition and one disk part; the serial goes into SerialNumber,
        /// FullSerialNumber, the PNP id and the disk part.
        /// </summary>
        private static DeviceInfo CreateDevice(string serialNumber)
        {
            var device = new DeviceInfo
            {
                SerialNumber = serialNumber,
                FullSerialNumber = "0000" + serialNumber,
                DeviceID = @"\\.\PHYSICALDRIVE2",
                PNPDeviceID = @"USBSTOR\DISK&VEN_X&PROD_Y&REV_1\" + serialNumber + "&0",
                Capacity = 500000000000,
                VID = 0x0781,
                PID = 0x5581,
                UsbConnectionType = UsbConnectionTypes.Usb300,
                DiskParts = new List<DasBasicPart> { new DasBasicPart { DeviceID = @"\\.\PHYSICALDRIVE2", SerialNumber = serialNumber, Size = 500000000000 } }
            };
            device.Partitions.Add(new DevicePartitions { VolumeNumber = 0x1234, TotalSpace = 1000, FreeSpace = 400, UsedSpace = 600, FileSystem = "NTFS" });
            return device;
        }

        [Fact]
        public void UnchangedDeviceMatchesItsSnapshot()
        {
            List<IDeviceInfo> live = new List<IDeviceInfo> { CreateDevice("ABC123") };

            List<IDeviceInfo> snapshot = live.ToList().DeepCopyViaJson();

            Assert.True(snapshot.IsSameLenght(live));
            // The copy is read back as DeviceInfo rather than only the interface, with its
            // partition and disk part lists filled.
            Assert.IsType<DeviceInfo>(snapshot[0]);
            Assert.Single(snapshot[0].Partitions);
            Assert.Single(snapshot[0].DiskParts);
            Assert.True(live[0].IsSame(snapshot[0]));
        }

        [Fact]
        public void ChangesAfterTheSnapshotAreSeen()
        {
            DeviceInfo device = CreateDevice("ABC123");
            IDeviceInfo snapshot = new List<IDeviceInfo> { device }.DeepCopyViaJson()[0];

            // Adding a child USB device makes the device differ, and removing it restores the
            // match, so the child list takes part in IsSame.
            device.AddToUsbDevices(CreateDevice("CHILD1"));
            Assert.False(device.IsSame(snapshot));

            device.RemoveFromUsbDevices(device.UsbDevices[0]);
            Assert.True(device.IsSame(snapshot));

            // A partition's status is part of the comparison too.
            device.Partitions[0].Status = VolumeStatus.Failed;
            Assert.False(device.IsSame(snapshot));
        }

        [Fact]
        public void NoEarlierListCountsAsChanged()
        {
            List<IDeviceInfo> none = null;

            // A missing earlier list never counts as the same length, not even against an empty
            // live list.
            Assert.False(none.IsSameLenght(new List<IDeviceInfo>()));
        }
    }
}
