// Stand-in for 32feet.NET's BluetoothClient (RFCOMM client). This machine has no Bluetooth radio:
// an inquiry finds no device, and a connect completes with a SocketException (host down), as the
// real client does when the device is out of range.
using System;
using System.Net.Sockets;
using System.Threading;

namespace InTheHand.Net.Sockets
{
    public class BluetoothClient : IDisposable
    {
        private NetworkStream stream;
        private bool closed;

        public bool Connected
        {
            get { return stream != null && !closed; }
        }

        public BluetoothDeviceInfo[] DiscoverDevices(int maxDevices, bool authenticated, bool remembered, bool unknown, bool discoverableOnly)
        {
            if (closed)
                throw new ObjectDisposedException("BluetoothClient");
            return new BluetoothDeviceInfo[0];
        }

        public IAsyncResult BeginConnect(BluetoothAddress address, Guid service, AsyncCallback requestCallback, object state)
        {
            if (address == null)
                throw new ArgumentNullException("address");
            ConnectResult result = new ConnectResult(state,
                new SocketException((int)SocketError.HostDown));
            ThreadPool.QueueUserWorkItem(delegate
            {
                result.Complete();
                if (requestCallback != null)
                    requestCallback(result);
            });
            return result;
        }

        public void EndConnect(IAsyncResult asyncResult)
        {
            ConnectResult result = asyncResult as ConnectResult;
            if (result == null)
                throw new ArgumentException("asyncResult");
            result.AsyncWaitHandle.WaitOne();
            if (result.Error != null)
                throw result.Error;
        }

        /// <summary>
        /// Nothing in this stub ever assigns stream, so Connected is always false and this always
        /// throws, whereas the 32feet.NET client hands back the stream of its connection once a
        /// connect has succeeded.
        /// </summary>
        public NetworkStream GetStream()
        {
            if (!Connected)
                throw new InvalidOperationException("The client is not connected.");
            return stream;
        }

        public void Close()
        {
            closed = true;
            if (stream != null)
                stream.Close();
        }

        public void Dispose()
        {
            Close();
        }

        private sealed class ConnectResult : IAsyncResult
        {
            private readonly ManualResetEvent done = new ManualResetEvent(false);

            public ConnectResult(object state, Exception error)
            {
                AsyncState = state;
                Error = error;
            }

            public Exception Error { get; private set; }

            public object AsyncState { get; private set; }

            public WaitHandle AsyncWaitHandle
            {
                get { return done; }
            }

            public bool CompletedSynchronously
            {
                get { return false; }
            }

            public bool IsCompleted { get; private set; }

            public void Complete()
            {
                IsCompleted = true;
                done.Set();
            }
        }
    }
}
