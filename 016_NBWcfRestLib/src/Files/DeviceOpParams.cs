/*
 * Wraps the query of a device-level request: construction throws ArgumentException when the device
 * name is blank, and IsValid further requires the name to pass IsValidPathName.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class DeviceOpParams : FileOpParams
    {
        public DeviceOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            if (string.IsNullOrWhiteSpace(DeviceName))
            {
                throw new ArgumentException("Device Name is not acceptable!");
            }
        }

        protected override bool IsValid
        {
            get
            {
                return UtilityFunctions.IsValidPathName(DeviceName);
            }
        }
    }
}
