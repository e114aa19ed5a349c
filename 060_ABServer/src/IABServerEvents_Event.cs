using System;
using System.Runtime.InteropServices;

namespace ABServer
{
    /// <summary>
    /// Managed event view of the IABServerEvents source interface: one event per callback, each
    /// subscription advised on the server's connection point by IABServerEvents_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(IABServerEvents), typeof(IABServerEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface IABServerEvents_Event
    {
        event IABServerEvents_OnAuthenticateClientEventHandler OnAuthenticateClient;
        event IABServerEvents_OnClientConnectedEventHandler OnClientConnected;
        event IABServerEvents_OnClientDisconnectedEventHandler OnClientDisconnected;
        event IABServerEvents_OnControlKeyEventHandler OnControlKey;
        event IABServerEvents_OnTextMessageEventHandler OnTextMessage;
        event IABServerEvents_OnTransferRequestEventHandler OnTransferRequest;
        event IABServerEvents_OnTransferDataEventHandler OnTransferData;
        event IABServerEvents_OnTransferInfoEventHandler OnTransferInfo;
        event IABServerEvents_OnTimeoutEventHandler OnTimeout;
    }
}
