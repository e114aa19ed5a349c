// Stand-in for the native phone bridge (coclass ABServer, CLSID 2BFBC94B-...), the COM server that
// pairs phones with 041's AirLinkService over the network. Its phone side (the bridge's protocol and
// the phone app) is not here: the server registers the application and starts and stops, but no
// phone ever connects, so it raises none of its events and knows no client.
using System;
using System.Runtime.InteropServices;
using ABServer;

namespace ABServerEngine
{
    [ComVisible(true)]
    [Guid("2BFBC94B-E5B4-4228-A985-183AE631F985")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IABServerEvents))]
    public class ABServerEngine : global::ABServer.ABServer
    {
        private const int E_UNEXPECTED = unchecked((int)0x8000FFFF);

        private string instanceName;

#pragma warning disable 67 // No phone connects here: the events are never raised.
        public event IABServerEvents_OnAuthenticateClientEventHandler OnAuthenticateClient;
        public event IABServerEvents_OnClientConnectedEventHandler OnClientConnected;
        public event IABServerEvents_OnClientDisconnectedEventHandler OnClientDisconnected;
        public event IABServerEvents_OnControlKeyEventHandler OnControlKey;
        public event IABServerEvents_OnTextMessageEventHandler OnTextMessage;
        public event IABServerEvents_OnTransferRequestEventHandler OnTransferRequest;
        public event IABServerEvents_OnTransferDataEventHandler OnTransferData;
        public event IABServerEvents_OnTransferInfoEventHandler OnTransferInfo;
        public event IABServerEvents_OnTimeoutEventHandler OnTimeout;
#pragma warning restore 67

        public void RegisterApplication(int id, string instanceName)
        {
            this.instanceName = instanceName;
        }

        /// <summary>Starts the server of the registered application; without one it fails.</summary>
        public void Start(int heartBeat)
        {
            if (instanceName == null)
                throw new COMException("No application is registered.", E_UNEXPECTED);
        }

        public void Stop()
        {
        }

        public void Terminate()
        {
            instanceName = null;
        }

        /// <summary>No client is connected, so every id is unknown.</summary>
        public IClientControl GetClientControl(uint id)
        {
            throw new ArgumentException("No client " + id + " is connected.");
        }

        public string GetClientUniqueId(uint id)
        {
            throw new ArgumentException("No client " + id + " is connected.");
        }
    }
}
