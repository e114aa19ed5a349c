/*
 * Declares the lifecycle states of a Bluetooth connection point and the contracts for reporting a
 * state change. Listeners implement onStateChanged. A dispatcher's PostEvent receives a handler
 * delegate together with the instance and state to pass to it.
 */
using InTheHand.Net;
using InTheHand.Net.Sockets;
using DesktopClientLib.DeviceFinder;
using Google.ProtocolBuffers;
using System.Security.Cryptography.X509Certificates;
using DesktopClientLib.ServiceHttpClient;
using System.Net.NetworkInformation;

namespace DesktopClientLib.bluetooth
{
    public enum BtConnPointState
    {
        Initial, Running, Paused, Stopping, Stopped
    };

    public interface IBtConnPointListener
    {
        void onStateChanged(BluetoothConnPoint instance, BtConnPointState currentState);
    }

    public interface IListenerDispatcher
    {
        void PostEvent(onStateChangedDelegate pFun, BluetoothConnPoint instance, BtConnPointState currentState);
    }

    public delegate void onStateChangedDelegate(BluetoothConnPoint instance, BtConnPointState currentState);
}
