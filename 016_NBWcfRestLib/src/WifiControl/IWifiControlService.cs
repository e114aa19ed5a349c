/*
 * Requests from a client go through these operations, while device and connection events come back
 * through IWifiServiceCallback. SessionMode.Required needs a binding that supports sessions, and
 * the callback channel belongs to that session.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace NBWcfRestLib.WifiControl
{
    /// <summary>
    /// Duplex contract of the Wi-Fi control service used by the desktop program and AirLinkService.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IWifiServiceCallback))]
    public interface IWifiControlService
    {
        [OperationContract]
        string GetConnnectionString();

        [OperationContract]
        void SetTargetPath(string targetPath);

        [OperationContract]
        string GetTargetPath();

        [OperationContract]
        void StartMovingBackups();

        [OperationContract]
        void StopMovingBackups();

        [OperationContract]
        List<WifiDeviceInformation> GetConnectedDevices();

        /// <summary>
        /// A device is identified by both its id and its model name.
        /// </summary>
        [OperationContract]
        WifiDeviceState GetDeviceState(string deviceId, string deviceModelName);

        [OperationContract]
        void AddServicePortToWinFireWall();

        [OperationContract]
        bool IsBlockedByFireWall();
    }
}
