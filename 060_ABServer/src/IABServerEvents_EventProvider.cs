/*
 * Routes subscriptions to the nine IABServerEvents_Event events through this provider's add_ and
 * remove_ methods, and tears down its COM event connection when Finalize is called. Each event is
 * an explicit interface implementation, so it can be reached only through an IABServerEvents_Event
 * reference. Finalize works under a lock on the provider and detaches every sink helper by its
 * cookie. It then releases the connection point and clears both fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace ABServer
{
    /// <summary>
    /// Event side of the provider: the IABServerEvents_Event events hand on to the add_/remove_
    /// methods, and Finalize unadvises every helper still on the connection point.
    /// </summary>
    internal sealed partial class IABServerEvents_EventProvider
    {
        event IABServerEvents_OnAuthenticateClientEventHandler IABServerEvents_Event.OnAuthenticateClient { add { add_OnAuthenticateClient(value); } remove { remove_OnAuthenticateClient(value); } }
        event IABServerEvents_OnClientConnectedEventHandler IABServerEvents_Event.OnClientConnected { add { add_OnClientConnected(value); } remove { remove_OnClientConnected(value); } }
        event IABServerEvents_OnClientDisconnectedEventHandler IABServerEvents_Event.OnClientDisconnected { add { add_OnClientDisconnected(value); } remove { remove_OnClientDisconnected(value); } }
        event IABServerEvents_OnControlKeyEventHandler IABServerEvents_Event.OnControlKey { add { add_OnControlKey(value); } remove { remove_OnControlKey(value); } }
        event IABServerEvents_OnTextMessageEventHandler IABServerEvents_Event.OnTextMessage { add { add_OnTextMessage(value); } remove { remove_OnTextMessage(value); } }
        event IABServerEvents_OnTransferRequestEventHandler IABServerEvents_Event.OnTransferRequest { add { add_OnTransferRequest(value); } remove { remove_OnTransferRequest(value); } }
        event IABServerEvents_OnTransferDataEventHandler IABServerEvents_Event.OnTransferData { add { add_OnTransferData(value); } remove { remove_OnTransferData(value); } }
        event IABServerEvents_OnTransferInfoEventHandler IABServerEvents_Event.OnTransferInfo { add { add_OnTransferInfo(value); } remove { remove_OnTransferInfo(value); } }
        event IABServerEvents_OnTimeoutEventHandler IABServerEvents_Event.OnTimeout { add { add_OnTimeout(value); } remove { remove_OnTimeout(value); } }

#pragma warning disable 465
        public void Finalize()
#pragma warning restore 465
        {
            try
            {
                // The lock is taken inside try so that the finally block always releases it,
                // whatever happens during teardown.
                Monitor.Enter(this);
                if (m_ConnectionPoint != null)
                {
                    // When the connection point is null, nothing is left to undo, so a second call
                    // does nothing.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; ++index)
                    {
                        IABServerEvents_SinkHelper sinkHelper = (IABServerEvents_SinkHelper)m_aEventSinkHelpers[index];
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    // Clearing both fields makes a later call skip the teardown; any exception
                    // raised on the way is swallowed by the empty catch.
                    m_aEventSinkHelpers = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }
}
