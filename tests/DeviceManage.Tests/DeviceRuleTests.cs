/*
 * Tests device-detection rules as plain calls: partition status, removable-media actions,
 * Thunderbolt and USB connection types, serial trimming, the device filter and Storage Spaces
 * removal events. Private helpers are reached through reflection. DeviceInfoHelper and
 * MSStorageSpaceDetector are shared singletons, so earlier Init calls remain in effect.
 */
using DeviceManage;
using DeviceManage.Helper;
using Xunit;

namespace DeviceManage.Tests
{
    /// <summary>
    /// Rules of detection that run without WMI or hardware: volume status, media change mapping,
    /// link speeds, serial parsing and the device filter.
    /// </summary>
    public class DeviceRuleTests
    {
        [Fact]
        public void VolumeStatusIsDerivedUnlessSet()
        {
            // The partition is 10 GiB in total with 5 GiB free, and its status is expected to be
            // Normal.
            var partition = new DevicePartitions { TotalSpace = 10UL << 30, FreeSpace = 5UL << 30 };
            Assert.Equal(VolumeStatus.Normal, partition.Status);

            // With 100 MiB free out of 10 GiB, the derived status becomes Full.
            partition.FreeSpace = 100UL * 1024 * 1024;
            Assert.Equal(VolumeStatus.Full, partition.Status);

            // The read-only flag takes precedence over the space-based status.
            partition.IsReadOnlySet = true;
            Assert.Equal(VolumeStatus.Readonly, partition.Status);

            // An explicitly assigned status takes precedence over both derived cases.
            partition.Status = VolumeStatus.NoFormat;
            Assert.Equal(VolumeStatus.NoFormat, partition.Status);
        }

        [Fact]
        public void MediaChangeIsMappedFromSize()
        {
            // A null Size stands for a drive with no media inserted.
            var empty = new RemovableMedia { Size = null };
            var inserted = new RemovableMedia { Size = 32000000000 };

            // The first argument is the current media and the second the previous, so going from
            // empty to sized means Connect.
            Assert.Equal(RemovableMediaAction.Connect, Device.GetRemovableMediaAction(inserted, empty));
            Assert.Equal(RemovableMediaAction.Remove, Device.GetRemovableMediaAction(empty, inserted));
            Assert.Equal(RemovableMediaAction.Null, Device.GetRemovableMediaAction(inserted, inserted));
            // A null current media gives no action.
            Assert.Equal(RemovableMediaAction.Null, Device.GetRemovableMediaAction(null, inserted));
        }

        [Fact]
        public void ThunderboltLinkSpeedGivesConnectionType()
        {
            // The value 40 maps to Tbt300, 20 to the Thunderbolt 2.0 name, and 5 to Unknown.
            Assert.Equal(UsbConnectionTypes.Tbt300, Device.GetTbtConnectionType(40));
            Assert.Equal("Thunderbolt 2.0", DeviceInfoHelper.ConvertConnectionTypeToFriendlyName(Device.GetTbtConnectionType(20)));
            Assert.Equal(UsbConnectionTypes.Unknown, Device.GetTbtConnectionType(5));
        }

        [Fact]
        public void Windows7PortSpeedGivesConnectionType()
        {
            // The hub's USB_DEVICE_SPEED: full speed is USB 1.1, high speed USB 2.0.
            var convert = typeof(DeviceInfoHelper).GetMethod("ConvertToConnectionTypeWin7", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // The converter is private and static, so it is invoked through reflection.
            Assert.Equal(UsbConnectionTypes.Usb110, convert.Invoke(null, new object[] { UsbInfo.Enums.UsbDeviceSpeed.UsbFullSpeed }));
            Assert.Equal(UsbConnectionTypes.Usb200, convert.Invoke(null, new object[] { UsbInfo.Enums.UsbDeviceSpeed.UsbHighSpeed }));
        }

        [Fact]
        public void ThunderboltSerialKeepsLastEightOfZeroPadding()
        {
            // Eight leading zeros are stripped, leaving the last eight characters.
            Assert.Equal("1A2B3C4D", Utility.TrimSerialNumber("000000001A2B3C4D"));
            // A serial whose padding is not all zeros is kept whole.
            Assert.Equal("100000001A2B3C4D", Utility.TrimSerialNumber("100000001A2B3C4D"));
        }

        [Fact]
        public void BaseFilterLetsReadDevicesThrough()
        {
            // Init fails when no filter is given.
            Assert.False(DeviceInfoHelper.Init(BackItUp.NLogger.LogHelper.DeviceLogger, null));
            Assert.True(DeviceInfoHelper.Init(BackItUp.NLogger.LogHelper.DeviceLogger, new BaseDeviceFilter()));

            Assert.True(DeviceInfoHelper.IsAllowedToConnect(new DeviceInfo { VID = 3, PID = 0x1A }));
            Assert.True(DeviceInfoHelper.IsAllowedToConnect<Interface.ICDRomDrive>(new CDRomDrive { Drive = "E:" }));
            // A null device is never allowed to connect.
            Assert.False(DeviceInfoHelper.IsAllowedToConnect<DeviceInfo>(null));
        }

        [Fact]
        public void StorageSpaceRemovalReportsWhatWasDetectedOnce()
        {
            string reported = null;
            int reports = 0;
            MSStorageSpaceDetector.Instance.OnStorageSpaceDeviceRemovedEvent += (id, devices) => { reported = id; reports++; };
            DeviceInfoHelper.Init(BackItUp.NLogger.LogHelper.DeviceLogger, new BaseDeviceFilter());

            // Removing a drive that was never detected raises no event.
            MSStorageSpaceDetector.Instance.Remove(@"\\.\PHYSICALDRIVE9");
            Assert.Equal(0, reports);

            MSStorageSpaceDetector.Instance.Detect(@"\\.\PHYSICALDRIVE9", "POOLDISK");
            // The removal matches the detected drive regardless of letter case and reports the id
            // as Remove received it. The second Remove raises nothing further, which shows the
            // entry was dropped after the first.
            MSStorageSpaceDetector.Instance.Remove(@"\\.\physicaldrive9");
            MSStorageSpaceDetector.Instance.Remove(@"\\.\PHYSICALDRIVE9");

            Assert.Equal(1, reports);
            Assert.Equal(@"\\.\physicaldrive9", reported);
        }
    }
}
