/*
 * Describes one Wi-Fi device as a data contract with its id, model and state. HostIp is not a data
 * member and is never serialized. The object can also be built from a LitJson object that uses the
 * same keys as the contract.
 */
using System;
using System.Runtime.Serialization;
using LitJson;

namespace NBWcfRestLib
{
    [DataContract]
    public class WifiDeviceInformation
    {
        private const string DataMemberName_DeviceName = "device_name";
        private const string DataMemberName_DeviceModel = "device_model";
        private const string DataMemberName_DeviceState = "device_state";


        /// <summary>
        /// Get Device Id
        /// </summary> 
        [DataMember(Name = DataMemberName_DeviceName)]
        public string Id { get; set; }

        /// <summary>
        /// Get Model Name
        /// </summary>
        [DataMember(Name = DataMemberName_DeviceModel)]
        public string ModelName { get; set; }

        /// <summary>
        /// Get State of device
        /// </summary>
        [DataMember(Name = DataMemberName_DeviceState)]
        public WifiDeviceState DeviceState { get; set; }

        public string HostIp { get; set; }

        public WifiDeviceInformation()
        {
        }

        /// <summary>
        /// Expects the device_name, device_model and device_state keys. Example: a numeric
        /// device_state of 2 becomes (WifiDeviceState)2. A string is parsed as an enum member name,
        /// with case counting, and an unknown name throws.
        /// </summary>
        public WifiDeviceInformation(JsonData param)
        {
            Type type = this.GetType();

            this.Id = (string)param[DataMemberName_DeviceName];
            this.ModelName = (string)param[DataMemberName_DeviceModel];
            JsonData newValue = param[DataMemberName_DeviceState];

            if (newValue.IsString)
            {
                DeviceState = (WifiDeviceState)Enum.Parse(typeof(WifiDeviceState), (string)newValue);
            }
            else
            {
                DeviceState = (WifiDeviceState)(int)newValue;
            }
        }

    }

}
