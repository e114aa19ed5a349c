// Stand-in for HidLibrary's HidDevice: opens the device through HidSharp and sends and reads
// feature reports.
using System;

namespace HidLibrary
{
    public class HidDevice : IDisposable
    {
        private readonly HidSharp.HidDevice _device;
        private HidSharp.HidStream _stream;

        internal HidDevice(HidSharp.HidDevice device)
        {
            _device = device;
            Capabilities = new HidDeviceCapabilities((short)device.GetMaxFeatureReportLength());
        }

        public HidDeviceCapabilities Capabilities { get; private set; }

        public bool IsOpen
        {
            get { return _stream != null; }
        }

        /// <summary>
        /// Opens the device for reports. HidSharp picks the access itself, so the modes only
        /// have to be valid.
        /// </summary>
        public void OpenDevice(DeviceMode readMode, DeviceMode writeMode, ShareMode shareMode)
        {
            if (IsOpen)
            {
                return;
            }

            HidSharp.HidStream stream;
            if (_device.TryOpen(out stream))
            {
                _stream = stream;
            }
        }

        /// <summary>
        /// Sends the bytes (report id first) as a feature report of the device's full length.
        /// </summary>
        public bool WriteFeatureData(byte[] data)
        {
            if (!IsOpen || data == null || data.Length == 0 || data.Length > Capabilities.FeatureReportByteLength)
            {
                return false;
            }

            byte[] report = new byte[Capabilities.FeatureReportByteLength];
            Array.Copy(data, report, data.Length);
            try
            {
                _stream.SetFeature(report);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the feature report with the id; data holds the report id then the report.
        /// </summary>
        public bool ReadFeatureData(out byte[] data, byte reportId = 0)
        {
            data = new byte[Math.Max((int)Capabilities.FeatureReportByteLength, 1)];
            if (!IsOpen)
            {
                return false;
            }

            data[0] = reportId;
            try
            {
                _stream.GetFeature(data);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void CloseDevice()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        public void Dispose()
        {
            CloseDevice();
        }
    }
}
