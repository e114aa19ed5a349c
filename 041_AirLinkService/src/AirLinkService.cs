/*
 * Runs an ABServer-based server that keeps track of connected devices and takes each one through a
 * pairing handshake before sending it Wi-Fi sync connection info. Start registers the application
 * and wires four server events. On connect, a DeviceInfo keyed by the client id goes into
 * deviceDic and a base-info request is sent. Text messages are dispatched by command id, with
 * ServerCommandParser reading the JSON and ClientCommandService sending replies back through
 * SendCommand. Server work runs through RunAction, either inline or asynchronously depending on
 * the calling thread's apartment.
 */
using ABServer;
using AirLinkService.Model;
using AirLinkService.Properties;
using BackItUp.Modules.Home.SmartPhone;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using Utilities.Common;

namespace AirLinkService
{
    public class AirLinkService : IDisposable
    {
        /// <summary>
        /// Read from settings in the constructor and passed to RegisterApplication when the server
        /// starts.
        /// </summary>
        private readonly int AppId;
        private const int HeartBeat = 5;

        /// <summary>
        /// Created lazily on the first read of Instance; the constructor is private, so Instance is
        /// the only way to get one.
        /// </summary>
        private static AirLinkService instance;
        public static AirLinkService Instance
        {
            get
            {
                instance = instance ?? new AirLinkService();
                return instance;
            }
        }

        private ABServerClass abServer;
        private bool isServerRunning;
        /// <summary>
        /// Keyed by the ABServer client id, filled on connect and replaced with the parsed object
        /// when base info arrives.
        /// </summary>
        private IDictionary<uint, DeviceInfo> deviceDic = new Dictionary<uint, DeviceInfo>();

        private ServerCommandParser commandParser;
        private ClientCommandService cmdService;

        private AirLinkService()
        {
            this.AppId = Settings.Default.AppId;
            commandParser = new ServerCommandParser();
            cmdService = new ClientCommandService(this);
        }

        private void abServer_OnTextMessage(uint deviceId, int cmdId, string text)
        {
            // Messages from an id that has no entry here are dropped, so a device must have raised
            // OnClientConnected first.
            if (!deviceDic.ContainsKey(deviceId)) return;

            var device = deviceDic[deviceId];
            if (device == null) return;

            switch (cmdId)
            {
                case AirLinkCommand.Cmd_Device_Base:
                    // GetDevice throws on empty text and returns null when the JSON or its result
                    // field is null; otherwise it returns the same object it was given.
                    var newDevice = commandParser.GetDevice(text, device);
                    if (newDevice == null) break;

                    deviceDic[deviceId] = newDevice;
                    {
                        System.Console.WriteLine(string.Format("/-----new device client:{0} -------/", newDevice.Name));
                    }

                    break;

                // request authorization
                case AirLinkCommand.Cmd_WifiSync_Authorize_Request:
                    {
                        // Each request replaces any earlier code, so only the code from the latest
                        // request can verify.
                        UpdateVerifyNum(device);
                    }
                    break;
                
                // verify authorization
                case AirLinkCommand.Cmd_WifiSync_Authorize_Verify:
                    {
                        var sentCode = commandParser.GetVerifyNum(text);
                        // An empty AuthoNum means no code is outstanding, so verify fails even for
                        // an empty sent code; clearing it on success stops the same code being
                        // used twice.
                        if (!string.IsNullOrEmpty(device.AuthoNum) && sentCode == device.AuthoNum)
                        {
                            device.AuthoNum = string.Empty;
                            device.IsAuthorized = true;
                            cmdService.SendWifiServerInfo(deviceId);
                        }
                        else
                        {
                            // restart verify request
                            UpdateVerifyNum(device);
                        }
                    }
                    break;

                case AirLinkCommand.Cmd_WifiSync_GetServerInfo:
                    // client ask server info for direct connection
                    if (device.IsAuthorized)
                    {
                        cmdService.SendWifiServerInfo(deviceId);
                    }
                    break;
                default:
                    break;
            }
        }

        private void UpdateVerifyNum(DeviceInfo device)
        {
            var bytes = new byte[4];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            // ToUInt32 gives 0 to 4294967295, and modulo 8999 maps that to 0 to 8998, so the code
            // falls in 1000 to 9998; a random value of 9000 gives 9000 % 8999 = 1, so the code is
            // 1001.
            int authCode = 1000 + (int)(BitConverter.ToUInt32(bytes, 0) % 8999);
            device.AuthoNum = authCode.ToString();
            // The code is only printed here; the device has to send it back in a
            // Cmd_WifiSync_Authorize_Verify message.
            System.Console.WriteLine(string.Format("/-----new device authorize num:{0} -------/", authCode));
        }

        private void abServer_OnTimeout(uint id)
        {
        }

        private void abServer_OnClientDisconnected(uint id)
        {
            System.Console.WriteLine(string.Format("/-----new  disconnected client id :{0} -------/", id));
        }

        private void abServer_OnClientConnected(uint deviceId)
        {
            System.Console.WriteLine(string.Format("/-----new connected client id:{0} -------/", deviceId));
            // Because this goes through RunAction, on a non-MTA thread the unique-id lookup and
            // the base-info request happen after this handler returns.
            Action action = () =>
            {
                var uniqueId = abServer.GetClientUniqueId(deviceId);
                deviceDic[deviceId] = new DeviceInfo() { Id = deviceId, UniqueId = uniqueId };

                cmdService.GetDevice(deviceId);
            };
            RunAction(action);
        }

        private void RunAction(Action action)
        {
            // On an MTA thread the action runs synchronously on the caller; otherwise BeginInvoke
            // queues it, and EndInvoke in the callback rethrows any exception on that callback
            // thread instead of to the caller.
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.MTA)
            {
                action();
            }
            else
            {
                action.BeginInvoke(ar =>
                {
                    action.EndInvoke(ar);
                }, null);
            }
        }

        public bool IsRunning
        {
            get
            {
                return isServerRunning;
            }
        }

        public bool IsTerminated
        {
            get
            {
                return !isServerRunning;
            }
        }

        public void Start()
        {
            // With no network, Start returns without creating the server, which leaves IsRunning
            // false and abServer null.
            if (!NetworkInterface.GetIsNetworkAvailable()) return;

            Action action = () =>
            {
                abServer = new ABServerClass();
                abServer.OnClientConnected += abServer_OnClientConnected;
                abServer.OnClientDisconnected += abServer_OnClientDisconnected;
                abServer.OnTextMessage += abServer_OnTextMessage;
                abServer.OnTimeout += abServer_OnTimeout;

                abServer.RegisterApplication(AppId, "AirLinkService");
                abServer.Start(HeartBeat);
                // Set only after abServer.Start returns without throwing.
                isServerRunning = true;
            };
            RunAction(action);

            // Runs as soon as RunAction returns, which can be before the server has started when
            // the action was queued.
            WifiSyncController.Instance.StartWifiServiceClient();
        }

        public void Stop()
        {
            Action action = () =>
            {
                // Needs abServer to have been created by Start; Dispose checks for that, but a
                // direct Stop call does not.
                abServer.Stop();
                isServerRunning = false;
            };
            RunAction(action);
        }

        public void Dispose()
        {
            if (abServer != null)
            {
                Stop();
            }
        }

        public void SendCommand(uint deviceId, int cmdId, string cmd = "")
        {
            // Zero is rejected before anything is queued, so this exception reaches the caller
            // directly, while a failed client lookup below can surface on the callback thread.
            if (deviceId == 0)
                throw new ArgumentOutOfRangeException("Device id must bigger than 0");

            Action action = () =>
            {
                var client = abServer.GetClientControl(deviceId);
                if (client == null)
                    throw new NullReferenceException("Get Cliend Control failed"); ;

                System.Console.WriteLine(string.Format("sendcommand cmd:{0} , params:{1}", cmdId, cmd));
                client.SendTextMessage(cmdId, cmd);
            };
            RunAction(action);
        }
    }
}
