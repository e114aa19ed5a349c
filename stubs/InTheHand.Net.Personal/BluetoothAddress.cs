// Stand-in for 32feet.NET's BluetoothAddress: a 48-bit device address, parsed from
// "00:11:22:33:44:55", "00-11-22-33-44-55" or "001122334455" and written as 12 hex digits.
using System;
using System.Globalization;

namespace InTheHand.Net
{
    public sealed class BluetoothAddress
    {
        private readonly long address;

        public BluetoothAddress(long address)
        {
            this.address = address & 0xFFFFFFFFFFFFL;
        }

        public static BluetoothAddress Parse(string bluetoothString)
        {
            if (bluetoothString == null)
                throw new ArgumentNullException("bluetoothString");
            string hex = bluetoothString.Trim().Replace(":", "").Replace("-", "");
            long value;
            if (hex.Length != 12 || !long.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
                throw new FormatException("bluetoothString is not a valid Bluetooth address.");
            return new BluetoothAddress(value);
        }

        public override string ToString()
        {
            return address.ToString("X12", CultureInfo.InvariantCulture);
        }

        public override bool Equals(object obj)
        {
            BluetoothAddress other = obj as BluetoothAddress;
            return other != null && other.address == address;
        }

        public override int GetHashCode()
        {
            return address.GetHashCode();
        }
    }
}
