/*
 * Base for the request parameters of file operations. It merges the request's query string or JSON
 * body into one JsonData, reads and trims the device name, and turns the base path and device name
 * into URIs. Subclasses read their own keys from QueryParams in their constructors and define
 * IsValid. Callers then call CheckValid, which tests the device name before the subclass rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;

using System.Collections.Specialized;

namespace NBWcfRestLib.Files
{
    abstract class FileOpParams
    {

        public const string DeviceNameKey = "device_name";

        public static readonly char[] InvalidFileNameChars = Path.GetInvalidFileNameChars();

        public JsonData QueryParams { get; private set; }

        /// <summary>
        /// The query string takes precedence: the body is read only when there are no query values,
        /// and null is returned when neither is present. Each query value is stored as a JsonData
        /// string, so later casts to string work for both sources.
        /// </summary>
        public static JsonData ParseParameters(NameValueCollection requestQueryParams, Stream requestBody = null)
        {
            JsonData queryParamters = null;

            if (requestQueryParams != null && requestQueryParams.Count > 0)
            {
                queryParamters = new JsonData();
                foreach (string item in requestQueryParams.AllKeys)
                {
                    queryParamters[item] = (JsonData)requestQueryParams[item];
                }
            }
            else if (requestBody != null)
            {
                StreamReader reader = new StreamReader(requestBody, Encoding.UTF8);
                char[] buffer = new char[Constant.MaxMessageSize];

                // Reads until the body ends or Constant.MaxMessageSize characters are held. Only
                // what was read is parsed.
                int size = reader.ReadBlock(buffer, 0, Constant.MaxMessageSize);
                queryParamters = JsonMapper.ToObject(new String(buffer, 0, size));
            }

            return queryParamters;
        }



        public FileOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
        {
            QueryParams = ParseParameters(requestQueryParams, requestBody);

            BasePath = new Uri(basePath + "/");

            try
            {
                // A missing device_name key leaves DeviceName null, which CheckValid reports as
                // InvalidDeviceName.
                DeviceName = (string)QueryParams[DeviceNameKey];
            }
            catch (KeyNotFoundException)
            {
                //Nothing to do, DeviceName = null;
            }

            // Trim removes invalid file-name characters only at the ends. Example: "/phone1/"
            // becomes "phone1", while "a/b" is left as it is.
            if (DeviceName != null)
                DeviceName = DeviceName.Trim(InvalidFileNameChars);
        }


        public string DeviceName { get; protected set; }
        public Uri BasePath { get; private set; }
        public Uri DevicePath
        {
            get
            {
                // Built on every read from BasePath and the current DeviceName. Uri resolves
                // segments such as "..", so the result can lie outside BasePath; FileTransfer
                // checks it with IsInsideDeviceFolder.
                return new Uri(BasePath, DeviceName + "/");
            }
        }

        protected abstract bool IsValid { get; }

        public ErrorCode CheckValid()
        {
            if (string.IsNullOrWhiteSpace(DeviceName))
                return ErrorCode.InvalidDeviceName;

            if (!this.IsValid)
                return ErrorCode.InvalidParams;

            return ErrorCode.OK;
        }
    }
}
