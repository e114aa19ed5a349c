/*
 * Lets processes on one machine send small numeric messages to each other over loopback UDP. The
 * constructor binds a listener to a free loopback port. It records that port as an empty file
 * named after the port number, in a folder shared by every instance created with the same channel
 * id. Broadcast reads that folder and sends the same 8-byte packet to every port found, this
 * instance's own port included, so a sender also receives its own messages. Each received packet
 * re-arms the asynchronous receive and raises MessageReceived. Dispose closes the socket and
 * deletes the port file, which takes the instance out of later broadcasts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// A broadcast channel between the processes of this machine. Each participant listens on a
    /// loopback UDP port that it lists in the channel's folder (under the temp folder, named after
    /// the channel's id); a message is sent to every listed port, the sender's own included.
    /// </summary>
    public class SimpleIpc : ISimpleIpc, IDisposable
    {
        private readonly string channelFolder;
        private readonly string portFile;
        private readonly UdpClient listener;
        private readonly int senderId;
        private bool disposed;

        public SimpleIpc(Guid channelId, int senderId)
        {
            this.senderId = senderId;
            // The "N" format writes the id as 32 hex digits without hyphens, so every instance
            // created with the same id uses the same folder.
            this.channelFolder = Path.Combine(Path.GetTempPath(), "SimpleIpc", channelId.ToString("N"));
            Directory.CreateDirectory(channelFolder);
            // Port 0 lets the system pick a free port; binding to loopback keeps packets from
            // other machines out.
            this.listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            int port = ((IPEndPoint)listener.Client.LocalEndPoint).Port;
            this.portFile = Path.Combine(channelFolder, port.ToString(CultureInfo.InvariantCulture));
            // Only the file name matters and the empty contents are never read; ListeningPorts
            // parses the name back into the port.
            File.WriteAllText(portFile, string.Empty);
            // Starts the receive loop, which OnReceived re-arms after each packet.
            listener.BeginReceive(OnReceived, null);
        }

        public int SenderId
        {
            get { return senderId; }
        }

        public event EventHandler<ISimpleIpcEventArgs> MessageReceived;

        public void Broadcast(SimpleIpcMessage message)
        {
            // Packet layout: bytes 0–3 hold the message value and bytes 4–7 the sender id, both in
            // the machine's byte order from BitConverter. For example, message value 3 from sender
            // 7 on a little-endian machine is 03 00 00 00 07 00 00 00.
            var data = new byte[8];
            BitConverter.GetBytes((int)message).CopyTo(data, 0);
            BitConverter.GetBytes(senderId).CopyTo(data, 4);
            // A separate socket on another free port sends the packets, so the listener is used
            // only for receiving.
            using (var sender = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                // The folder is read on every call, so instances created or disposed since the
                // last broadcast are taken into account.
                foreach (var port in ListeningPorts())
                {
                    sender.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, port));
                }
            }
        }

        public void Dispose()
        {
            // Repeated calls return here, so the socket is closed and the file deleted only once.
            if (disposed)
            {
                return;
            }

            disposed = true;
            // Closing the socket completes the pending receive, and OnReceived then stops the loop
            // through ObjectDisposedException or the disposed flag.
            listener.Close();
            // An IOException from the delete is swallowed, so Dispose does not throw for it.
            try
            {
                File.Delete(portFile);
            }
            catch (IOException)
            {
            }
        }

        private IEnumerable<int> ListeningPorts()
        {
            var ports = new List<int>();
            foreach (var file in Directory.GetFiles(channelFolder))
            {
                int port;
                // NumberStyles.None accepts only plain digits, so a file named "50123" counts as
                // port 50123 while "50123.tmp" or "-5" is skipped.
                if (int.TryParse(Path.GetFileName(file), NumberStyles.None, CultureInfo.InvariantCulture, out port))
                {
                    ports.Add(port);
                }
            }

            return ports;
        }

        private void OnReceived(IAsyncResult result)
        {
            byte[] data;
            try
            {
                // EndReceive fills in the sender's endpoint, which is not used afterwards.
                var from = new IPEndPoint(IPAddress.Any, 0);
                data = listener.EndReceive(result, ref from);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (SocketException)
            {
                // A socket error drops this packet but, unlike disposal, keeps the receive loop
                // running.
                data = null;
            }

            // A callback that finishes after Dispose must not re-arm the closed listener.
            if (disposed)
            {
                return;
            }

            listener.BeginReceive(OnReceived, null);
            // Packets of any length other than 8 are ignored.
            if (data != null && data.Length == 8)
            {
                // The delegate is copied first, so a handler removed on another thread between the
                // check and the call cannot turn the call into a null call.
                var handler = MessageReceived;
                if (handler != null)
                {
                    handler(this, new SimpleIpcEventArgs((SimpleIpcMessage)BitConverter.ToInt32(data, 0), BitConverter.ToInt32(data, 4)));
                }
            }
        }

        /// <summary>
        /// Event data that holds the decoded message value and sender id, fixed when created.
        /// </summary>
        private sealed class SimpleIpcEventArgs : EventArgs, ISimpleIpcEventArgs
        {
            public SimpleIpcEventArgs(SimpleIpcMessage message, int senderId)
            {
                Message = message;
                SenderId = senderId;
            }

            public SimpleIpcMessage Message { get; private set; }

            public int SenderId { get; private set; }
        }
    }
}
