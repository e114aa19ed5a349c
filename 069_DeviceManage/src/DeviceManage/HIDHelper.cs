/*
 * Reads a device's serial number through HID feature reports. It finds the device with the given
 * vendor and product id, sends the serial-number command, then polls feature reads until a report
 * with a non-zero byte arrives or the retry count passes timeout. The 16 bytes after the report id
 * are stripped of zeros, reversed and decoded as ASCII. An empty string is returned when more than
 * one device matches, when none does, or when an exception is thrown.
 */
using System.Linq;
using System.Text;
using BackItUp.NLogger;
using HidLibrary;
using System;
namespace DeviceManage
{
    public static class HIDHelper
    {
        public const int HIDVendorIdForGarvofen = 0x059f;
        public const int HIDProductIdForOneBigDockSSD = 0X10EB;

        public const int ThunderboltVendorIdForGarvofen = 0x03;
        public const int ThunderboltPIdForOneBigDockSSD = 0x1A;

        private const byte SerialNumberCommand = 0x08;
        private const byte VersionCommand = 0x03;      
        private const byte VersionResultFisrtByte = 0x01;
       
        public static string GetSerialNumber(int vid, int pid, ILog log, int timeout = 1000)
        {
            try
            {
                var devices = HidDevices.Enumerate(vid, pid);
                if (devices.Count() > 1)
                {
                    return string.Empty;
                }

                var singleDevice =  devices.FirstOrDefault();
                if (singleDevice != null)
                {
                    singleDevice.OpenDevice(DeviceMode.NonOverlapped, DeviceMode.NonOverlapped, ShareMode.ShareRead);
                    // This one-byte report carries only the command id; the reply is fetched by
                    // the feature reads that follow.
                    singleDevice.WriteFeatureData(new byte[] { SerialNumberCommand });
                    
                    // == read result
                    byte[] data = new byte[singleDevice.Capabilities.FeatureReportByteLength];
                    int count = 0;
                    do
                    {
                        // timeout counts retries, not milliseconds: count runs from 0 to 1000 with
                        // the default, so up to 1001 reads are made, with a 2 ms sleep before
                        // each.
                        System.Threading.Thread.Sleep(2);
                        data[0] = SerialNumberCommand;
                        singleDevice.ReadFeatureData(out data, SerialNumberCommand);
                        var dataString = string.Join(",", data.Select(o => o.ToString()).ToArray());
                        log.InfoFormat($"08 Serial number raw:{dataString}");
                        // An all-zero report is retried. If every read stays zero, the loop ends
                        // anyway, and the zero buffer decodes to an empty serial number.
                        if (!data.All(o => o == 0x00))
                        {
                            break;
                        }
                        else
                        {
                            log.InfoFormat($"get again");
                        }
                        count++;
                    } while (count <= timeout); // retry 1000
                    singleDevice.CloseDevice();
                    singleDevice.Dispose();
                    singleDevice = null;
                    System.Threading.Thread.Sleep(1000);
                    // Skips byte 0, the report id, takes the next 16 bytes, drops every zero byte
                    // and reverses the rest. Example: 0x08, 'C', 'B', 'A', 0, … decodes to "ABC".
                    var serialNumberBuffer = data.Skip(1).Take(16).Where(o=>o!=0).Reverse().ToArray();
                    var serialNumber = Encoding.ASCII.GetString(serialNumberBuffer);
                    log.InfoFormat($"08 Serial number :{serialNumber}");
                    return serialNumber;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are written to the console rather than to the passed log, and the
                // method then falls through to the empty result.
                Console.WriteLine(ex);
            }

            return string.Empty;
        }
    }
}
