/*
 * Events the Wi-Fi service pushes to a connected client: device connect and disconnect, the start
 * and end of a backup, restore or removal, and a changed connection string.
 */
using System.ServiceModel;

namespace NBWcfRestLib.WifiControl
{
    public interface IWifiServiceCallback
    {
        /// <summary>
        /// IsOneWay lets the service send the event without waiting for the client to answer.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void WifiDeviceConnected(string deviceId, string deviceModelName);

        [OperationContract(IsOneWay = true)]
        void WifiDeviceDisconnected(string deviceId, string deviceModelName);

        [OperationContract(IsOneWay = true)]
        void WifiDeviceOperationStarted(string deviceId, string deviceModelName, WifiDeviceOperationType operationType);

        [OperationContract(IsOneWay = true)]
        void WifiDeviceOperationEnded(string deviceId, string deviceModelName, WifiDeviceOperationType operationType);

        [OperationContract(IsOneWay = true)]
        void WifiConnectionInfoStringModified(string newConnectionInfoString);
    }
}
