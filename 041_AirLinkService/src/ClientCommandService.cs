/*
 * Builds the commands AirLinkService sends to a device, passing each one through that service's
 * SendCommand.
 */
using LitJson;
using System;

namespace AirLinkService
{
    class ClientCommandService
    {
        private AirLinkService airLinkService;
        public ClientCommandService(AirLinkService service)
        {
            if (service == null)
                throw new ArgumentNullException();

            this.airLinkService = service;
        }

        public void GetDevice(uint deviceId)
        {
            if (deviceId == 0)
                throw new ArgumentOutOfRangeException("Device id must bigger than 0");

            // Sent with an empty parameter string; a reply on this command id is handled by
            // abServer_OnTextMessage.
            airLinkService.SendCommand(deviceId, AirLinkCommand.Cmd_Device_Base);
        }

        public void SendWifiServerInfo(uint deviceId)
        {
            var connectionString = WifiSyncController.Instance.GetConnectionInfo();

            var json = new JsonData();
            json["connectionStr"] = connectionString;

            // The string is already encrypted, or empty when the Wi-Fi service is unavailable, and
            // is sent as the connectionStr member.
            airLinkService.SendCommand(deviceId, AirLinkCommand.Cmd_WifiSync_GetServerInfo, json.ToJson());
        }
    }
}
