/*
 * Lists the Name of every USB hub that Windows Management Instrumentation reports through the
 * Win32_USBHub class. GetManagementObjectValues runs a WQL SELECT built from the property and
 * class names and turns each returned object into one string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace NorveBex.Util
{
    public class UsbUtil
    {
        private const string UsbProperty = "Name";
        private const string UsbPath = "Win32_USBHub";

        private const string UsbPortName = "USB ROOT HUB";

        public IEnumerable<string> GetUsbPorts()
        {
            return GetManagementObjectValues(UsbProperty, UsbPath);
        }

        /// <summary>
        /// properties may list several names separated by commas. For each object the non-null
        /// values are joined with single spaces, so "Name, DeviceID" yields the name, a space and
        /// the id, and an object with no values adds an empty string. Any exception, such as WMI
        /// being unavailable, ends the query and returns whatever values were read so far, possibly
        /// none.
        /// </summary>
        private static IEnumerable<string> GetManagementObjectValues(string properties, string path, Func<object, string> formatter = null)
        {
            List<string> retVal = new List<string>();
            ManagementObjectSearcher searcher =
                new ManagementObjectSearcher(string.Format("SELECT {0} FROM {1}", properties, path));
            try
            {
                foreach (ManagementObject obj in searcher.Get())
                {
                    var val = string.Empty;
                    foreach (var prop in properties.Split(',').Select(prop => prop.Trim()))
                    {
                        if (obj[prop] != null)
                        {
                            if (val.Length > 0)
                            {
                                val += " ";
                            }
                            if (formatter != null)
                            {
                                val += formatter(obj[properties]);
                            }
                            val += obj[prop];
                        }
                    }
                    retVal.Add(val.TrimEnd());
                }
            }
            catch (Exception)
            {

                // ignored
            }
            if (retVal.Count < 1)
            {
                return new List<string>();
            }
            
            return retVal;
        }
    }
}
