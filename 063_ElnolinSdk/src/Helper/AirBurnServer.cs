/*
 * Keeps one shared registry of connected AirBurn devices keyed by client id and raises
 * DeviceChanged when devices appear, leave or report a volume. Each client notification handler
 * defers its work through the stored dispatcher with BeginInvoke, so the handlers change the
 * devices dictionary only inside dispatcher callbacks. A connection adds a device and raises the
 * event with a null OldDevice. A disconnection or timeout raises it with a null NewDevice, then
 * disconnects and removes the device. Transfer and text notifications go to the matching device
 * and are dropped for unknown ids. Uninitialize ejects every device, stops and releases the COM
 * server, and clears the reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using ABServer;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// The Sensation server shell as a singleton
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AirBurnServer
    {
        /// <summary>
        /// Backing field for Instance; objects made through the public constructor or the shared
        /// export are separate from it.
        /// </summary>
        private static AirBurnServer instance;
        private Dispatcher dispatcher;
        private ABServer.ABServer server;
        /// <summary>
        /// Never use
        /// </summary>
        public AirBurnServer()
        {
        }

        public static AirBurnServer Instance
        {
            get
            {
                if (AirBurnServer.instance == null)
                {
                    AirBurnServer.instance = new AirBurnServer();
                }

                return AirBurnServer.instance;
            }
        }

        public event EventHandler<AirBurnDeviceChangedEventArgs> DeviceChanged;
        /// <summary>
        /// Devices keyed by the server's client id; an entry lives from the connect handler until
        /// disconnect, timeout or Uninitialize.
        /// </summary>
        private IDictionary<uint, AirBurnDevice> devices = new Dictionary<uint, AirBurnDevice>();

        /// <summary>
        /// Raises DeviceChanged with the same device as old and new plus the storage, and only when
        /// the device is already registered. Unknown devices are ignored. Membership is tested with
        /// Contains over the values, so it depends on AirBurnDevice equality.
        /// </summary>
        public void AddVolume(AirBurnDevice device, Storage storage)
        {
            if (devices.Values.Contains(device))
            {
                // Copying the handler first means an unsubscribe between the null check and the
                // call cannot null it.
                var eh = this.DeviceChanged;
                if (eh != null)
                {
                    eh(this, new AirBurnDeviceChangedEventArgs() { OldDevice = device, NewDevice = device, Storage = storage });
                }
            }
        }

        /// <summary>
        /// Delegates directly to the server, which is null after Uninitialize.
        /// </summary>
        public IClientControl GetClient(uint clientId)
        {
            return server.GetClientControl(clientId);
        }

        #region Shell
        /// <summary>
        /// Each device is ejected before the registry is cleared and the server stopped. Any
        /// exception is traced and swallowed, and the remaining steps of the block are then
        /// skipped.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Uninitialize()
        {
            try
            {
                if (this.server != null)
                {
                    foreach (var elt in this.devices.Values)
                    {
                        elt.Eject();
                    }

                    this.devices.Clear();
                    this.server.Stop();
                    // The COM object is released before the field is nulled, so the server must
                    // not be used afterwards; the null check turns a second call into a no-op.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.server);
                    this.server = null;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }


        private void OnClientConnected(uint id)
        {
            // BeginInvoke queues the work, so the device is added after this method returns, in
            // order with the other queued notifications.
            this.dispatcher.BeginInvoke(new Action(
                delegate
                {
                    // A repeated id overwrites the earlier entry through the indexer without
                    // disconnecting it.
                    this.devices[id] = new AirBurnDevice(id) { UniqueId = server.GetClientUniqueId(id) };

                    var eh = this.DeviceChanged;
                    if (eh != null)
                    {
                        eh(this, new AirBurnDeviceChangedEventArgs() { OldDevice = null, NewDevice = this.devices[id] });
                    }
                }));
        }

        private void OnClientDisconnected(uint id)
        {
            this.dispatcher.BeginInvoke(new Action(
                delegate
                {
                    // A missing id, for example one already removed by a timeout, makes this a
                    // no-op.
                    if (this.devices.ContainsKey(id))
                    {
                        var eh = this.DeviceChanged;
                        if (eh != null)
                        {
                            eh(this, new AirBurnDeviceChangedEventArgs() { OldDevice = this.devices[id], NewDevice = null });
                        }

                        // Subscribers see the device before it is disconnected and removed, so
                        // they can still read its state.
                        this.devices[id].Disconnect();
                        this.devices.Remove(id);
                    }
                }));
        }

        /// <summary>
        /// Empty; the authentication data is ignored.
        /// </summary>
        private void OnAuthenticateClient(Int32 qrWidth, Int32 qrHeight, Byte[] qrData, String qrAlpha)
        {
        }

        /// <summary>
        /// Takes the same steps as a disconnect: notify with a null NewDevice, then disconnect and
        /// remove the device.
        /// </summary>
        private void OnTimeout(uint id)
        {
            this.dispatcher.BeginInvoke(new Action(
                delegate
                {
                    if (this.devices.ContainsKey(id))
                    {
                        var eh = this.DeviceChanged;
                        if (eh != null)
                        {
                            eh(this, new AirBurnDeviceChangedEventArgs() { OldDevice = this.devices[id], NewDevice = null });
                        }

                        this.devices[id].Disconnect();
                        this.devices.Remove(id);
                    }
                }));
        }

        /// <summary>
        /// Forwards the progress report to the device, passing tid before infoType.
        /// </summary>
        private void OnTransferInfo(UInt32 infoType, UInt32 id, UInt32 tid, UInt32 finishType, UInt64 byteSize)
        {
            this.dispatcher.BeginInvoke(new Action(
                delegate
                {
                    if (this.devices.ContainsKey(id))
                    {
                        this.devices[id].OnInfoTransferring(tid, infoType, finishType, byteSize);
                    }
                }));
        }

        /// <summary>
        /// Both out values are set synchronously, position 0 and accept true, so every request is
        /// accepted before the device sees it; OnDataStart runs later on the dispatcher.
        /// </summary>
        private void OnTransferRequest(UInt32 id, UInt32 tid, String name, String type, UInt64 size, out UInt64 pos, out Boolean accept)
        {
            pos = 0;
            accept = true;

            this.dispatcher.BeginInvoke(new Action(
                delegate
                {
                    if (this.devices.ContainsKey(id))
                    {
                        this.devices[id].OnDataStart(tid, name, type, size);
                    }
                }));
        }

        /// <summary>
        /// Only tid and data reach the device, so it gets chunks in dispatch order without their
        /// offset.
        /// </summary>
        private void OnTransferData(UInt32 id, UInt32 tid, Int64 offset, Byte[] data)
        {
            this.dispatcher.BeginInvoke(new Action(
                delegate
                {
                    if (this.devices.ContainsKey(id))
                    {
                        this.devices[id].OnDataTransferring(tid, data);
                    }
                }));
        }

        private void OnTextMessage(UInt32 id, Int32 mid, String text)
        {
            this.dispatcher.BeginInvoke(new Action(
                delegate
                {
                    if (this.devices.ContainsKey(id))
                    {
                        this.devices[id].OnTextMessage(text);
                    }
                }));
        }

        /// <summary>
        /// Every control key is reported as accepted and nothing else happens.
        /// </summary>
        private void OnControlKey(uint id, ControlKeys key, out bool accepted)
        {
            accepted = true;
        }
        #endregion

    }
}
