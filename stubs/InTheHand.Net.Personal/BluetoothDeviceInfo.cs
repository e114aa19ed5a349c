// Stand-in for 32feet.NET's BluetoothDeviceInfo: a device found by an inquiry. Without a radio no
// SDP query can be made, so a device offers no service record.
using System;
using InTheHand.Net.Bluetooth;

namespace InTheHand.Net.Sockets
{
    public class BluetoothDeviceInfo
    {
        public BluetoothDeviceInfo(BluetoothAddress address, string name, ClassOfDevice classOfDevice)
        {
            DeviceAddress = address;
            DeviceName = name;
            ClassOfDevice = classOfDevice;
        }

        public BluetoothAddress DeviceAddress { get; private set; }

        public string DeviceName { get; private set; }

        public ClassOfDevice ClassOfDevice { get; private set; }

        public ServiceRecord[] GetServiceRecords(Guid service)
        {
            return new ServiceRecord[0];
        }
    }
}
