/*
 * Bridges TCP connections accepted on a loopback port to a single Bluetooth link. Bytes from each
 * TCP client are framed with a 4-byte client id and a 2-byte length and written to the link, and
 * frames read from the link go back to the client with that id. Asynchronous callbacks only store
 * their IAsyncResult under mSyncRoot and signal an event, and one processor thread does all End
 * calls, routing and cleanup. Start must run first, ConnectBtDevice leads from Paused to Running
 * once the link connects, and Stop followed by Join shuts the thread down.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using InTheHand.Net.Sockets;
using InTheHand.Net;

namespace DesktopClientLib.bluetooth
{
    public class BluetoothConnPoint
    {
        public BluetoothClient btClient = null;
        public TcpClient client = null;
        public int iId = -1;
        /// <summary>
        /// Guards every mutable field; each callback and the processor loop take it, so only one of
        /// them changes state at a time.
        /// </summary>
        private object mSyncRoot = new object();
        /// <summary>
        /// Lifecycle: Initial until Start, Paused while no link is connected, Running with a live
        /// link, Stopping after Stop and Stopped after Join.
        /// </summary>
        private BtConnPointState mState = BtConnPointState.Initial;
        private Thread mClientThread = null;
        private TcpListener mListener = null;
        /// <summary>
        /// Holds at most one accept result, because only one BeginAcceptTcpClient is outstanding at
        /// a time.
        /// </summary>
        private IAsyncResult mPendingAccept = null;
        /// <summary>
        /// Receive results gathered between wake-ups; an AutoResetEvent can fold several Set calls
        /// into one wake, so the processor drains the whole set each time.
        /// </summary>
        private HashSet<IAsyncResult> mPendingRecvResults = new HashSet<IAsyncResult>();
        private HashSet<IAsyncResult> mPendingBtConnResults = new HashSet<IAsyncResult>();
        /// <summary>
        /// Order matters: WaitAny reports the lowest signalled index, so pending accepts come
        /// before a stop request, then TCP data, link connects and link reads.
        /// </summary>
        private WaitHandle[] mWaitHandles = null;
        private AutoResetEvent mAcceptHandle = null;
        private AutoResetEvent mTcpRecvHandle = null;
        private AutoResetEvent mRequestProcessorWakeUpHandle = null;
        private AutoResetEvent mBtConnHandle = null;
        private AutoResetEvent mBtReadHandle = null;
        /// <summary>
        /// The current link; callbacks compare their AsyncState with it to drop results that belong
        /// to a replaced or closed client.
        /// </summary>
        private BluetoothClient mBtClient = null;
        private BluetoothAddress mCurrentBtAddr = null;
        /// <summary>
        /// Every accepted TCP client, including those with id 0 that have not yet sent data;
        /// mClientsIndexer holds only clients that have an id.
        /// </summary>
        private HashSet<SocketInfo> mClients = new HashSet<SocketInfo>();
        private Dictionary<int, SocketInfo> mClientsIndexer = new Dictionary<int, SocketInfo>();
        private IAsyncResult mPendingBtRecvResult = null;
        /// <summary>
        /// Receive buffer for the link; header bytes build up here until six are present, and a
        /// payload read never asks for more than BUFSIZE.
        /// </summary>
        private byte[] mBtRecvBuf = new byte[Constants.BUFSIZE];
        public byte[] recvBuf = new byte[1024];
        /// <summary>
        /// Parser state used by RecvBt: either collecting a 6-byte header or reading
        /// miCurrentTrunkSize payload bytes, with miReceivedTrunkSize counting those already
        /// forwarded.
        /// </summary>
        private ProcessState mBtRecvState = ProcessState.iParsing;
        private int miBtRecvBufferBegin = 0;
        private int miBtRecvBufferEnd = 0;
        private int miCurrentTrunkSize = 0;
        private int miReceivedTrunkSize = 0;
        /// <summary>
        /// Next id handed to a client on its first read; it is reset to 1 each time a link
        /// connects, and any header id at or above it is rejected.
        /// </summary>
        private int miNextClientIndexer = 1;
        /// <summary>
        /// Client that the payload of the current frame is written to, or null when its id has no
        /// live client, in which case the bytes are read and dropped.
        /// </summary>
        private SocketInfo mCurrentSocketInfo = null;
        private Guid? mServiceGuid = null;

        private IBtConnPointListener mStateListener = null;
        private IListenerDispatcher mDispatcher = null;

        /// <summary>
        /// The processor thread is created here but only started by Start, once the wait handles
        /// exist.
        /// </summary>
        public BluetoothConnPoint(IBtConnPointListener stateListener, IListenerDispatcher dispatcher)
        {
            mClientThread = new Thread(new ThreadStart(Processor));
            mStateListener = stateListener;
            mDispatcher = dispatcher;
        }

        /// <summary>
        /// Returns the loopback port that clients should connect to, or -1 if the instance was
        /// already started or the listener fails; port 0 lets the system choose. The first accept
        /// is armed before the handles exist, but OnAccept must wait for the lock held here, so by
        /// the time it signals, mAcceptHandle is set.
        /// </summary>
        public int Start()
        {
            int iPortNumber = -1;

            lock (mSyncRoot)
            {
                if (mState != BtConnPointState.Initial)
                {
                    return -1;
                }
                else
                {
                    mState = BtConnPointState.Paused;
                    FireStateChanged(mState);

                    try
                    {
                        mListener = new TcpListener(IPAddress.Loopback, 0);
                        mListener.Start();
                        mListener.BeginAcceptTcpClient(new AsyncCallback(OnAccept), null);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        // A failed listener leaves the instance unusable: it goes straight to
                        // Stopped and the thread is never started.
                        mState = BtConnPointState.Stopped;
                        FireStateChanged(mState);
                        return -1;
                    }

                    mWaitHandles = new WaitHandle[5];
                    mAcceptHandle = new AutoResetEvent(false);
                    mRequestProcessorWakeUpHandle = new AutoResetEvent(false);
                    mTcpRecvHandle = new AutoResetEvent(false);
                    mBtConnHandle = new AutoResetEvent(false);
                    mBtReadHandle = new AutoResetEvent(false);
                    mWaitHandles[0] = mAcceptHandle;
                    mWaitHandles[1] = mRequestProcessorWakeUpHandle;
                    mWaitHandles[2] = mTcpRecvHandle;
                    mWaitHandles[3] = mBtConnHandle;
                    mWaitHandles[4] = mBtReadHandle;

                    mClientThread.Start();

                    iPortNumber = ((IPEndPoint)mListener.LocalEndpoint).Port;
                }
            }

            return iPortNumber;
        }

        /// <summary>
        /// Drops any existing link and every TCP client, since their ids belong to the old link,
        /// then starts an asynchronous connect whose result reaches the processor through
        /// OnBtConnected and mBtConnHandle.
        /// </summary>
        public void ConnectBtDevice(string addr, Nullable<Guid> serviceGuid)
        {
            lock (mSyncRoot)
            {
                if (mBtClient != null)
                {
                    CloseBtConn();
                }

                TerminateAllClients();
                mCurrentBtAddr = BluetoothAddress.Parse(addr);
                mServiceGuid = serviceGuid;
                mBtClient = new BluetoothClient();
                mBtClient.BeginConnect(mCurrentBtAddr, new Guid(mServiceGuid.ToString()), new AsyncCallback(OnBtConnected), mBtClient);
            }
        }

        /// <summary>
        /// Record for one TCP client: iId stays 0 until its first read completes, and btClient is
        /// the link its latest chunk was written to, which onBtWrite checks.
        /// </summary>
        class SocketInfo
        {
            public int iId = -1;
            public TcpClient client = null;
            public byte[] recvBuf = new byte[Constants.BUFSIZE];

            public BluetoothClient btClient = null;
        }

        /// <summary>
        /// Only a result for the current client, arriving while Paused, is queued. A result for a
        /// replaced client is completed and that client closed here, and a current-client result
        /// arriving in any other state is ignored.
        /// </summary>
        protected void OnBtConnected(IAsyncResult ar)
        {
            lock (mSyncRoot)
            {
                if (mState != BtConnPointState.Paused || ar.AsyncState != mBtClient)
                {
                    if (ar.AsyncState != mBtClient)
                    {
                        BluetoothClient staleClient = (BluetoothClient)ar.AsyncState;
                        try
                        {
                            staleClient.EndConnect(ar);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                        staleClient.Close();
                    }
                    return;
                }

                mPendingBtConnResults.Add(ar);
                mBtConnHandle.Set();
            }
        }

        /// <summary>
        /// A result for a replaced link, or one arriving outside Running, is dropped, which ends
        /// the read chain for that link.
        /// </summary>
        protected void OnBtRecv(IAsyncResult ar)
        {
            lock (mSyncRoot)
            {
                if (mState == BtConnPointState.Running && ar.AsyncState == mBtClient)
                {
                    mPendingBtRecvResult = ar;
                    mBtReadHandle.Set();
                }
            }
        }

        /// <summary>
        /// Unlike the other callbacks, accepts are queued in every state except Stopping and
        /// Stopped, so the listener keeps being re-armed by the processor.
        /// </summary>
        protected void OnAccept(IAsyncResult ar)
        {
            lock (mSyncRoot)
            {
                if (mState == BtConnPointState.Stopping || mState == BtConnPointState.Stopped)
                {
                    return;
                }
                mPendingAccept = ar;
                mAcceptHandle.Set();
            }
        }

        /// <summary>
        /// This is called once per chunk written to the link. A successful EndWrite re-issues the
        /// TCP read on the same buffer, so only one read is pending at a time.
        /// </summary>
        protected void onBtWrite(IAsyncResult ar)
        {
            SocketInfo socketInfo = (SocketInfo)ar.AsyncState;
            BluetoothClient btClient = socketInfo.btClient;
            // EndWrite runs outside the lock; only re-arming the TCP read and tearing down the
            // link take it.
            if (btClient.Connected && btClient.GetStream() != null)
            {
                try
                {
                    btClient.GetStream().EndWrite(ar);

                    lock (mSyncRoot)
                    {
                        try
                        {
                            socketInfo.client.GetStream().BeginRead(socketInfo.recvBuf, 0, Constants.BUFSIZE, new AsyncCallback(OnRecv), socketInfo);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    lock (mSyncRoot)
                    {
                        // The link is torn down only if the failed write went to the current link;
                        // a failure on an older link is ignored because that link was already
                        // replaced.
                        if (btClient == mBtClient)
                        {
                            CloseBtConn();
                            TerminateAllClients();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completes a payload write to a TCP client; a failed write closes that client and sends
        /// the link a bye for its id.
        /// </summary>
        protected void OnWrite(IAsyncResult ar)
        {
            SocketInfo socketInfo = (SocketInfo)ar.AsyncState;
            if (socketInfo.client.Connected && socketInfo.client.GetStream() != null)
            {
                try
                {
                    socketInfo.client.GetStream().EndWrite(ar);
                }
                catch (Exception) //shit, error happened.
                {
                    lock (mSyncRoot)
                    {
                        TerminateClient(socketInfo, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Queues the result only while Running; a read that completes in any other state is not
        /// processed.
        /// </summary>
        protected void OnRecv(IAsyncResult ar)
        {
            lock (mSyncRoot)
            {
                if (mState == BtConnPointState.Running)
                {
                    mPendingRecvResults.Add(ar);
                    mTcpRecvHandle.Set();
                }
            }
        }

        /// <summary>
        /// Closes the TCP side and, when bBye is set and the client has an id, sends the link a
        /// frame with length 0 to tell the far end the client is gone. Example: id 3 gives bytes 00
        /// 00 00 03 then 00 00. Passing bRemove as false lets TerminateAllClients iterate mClients
        /// without changing it, and a failed bye write closes the link.
        /// </summary>
        private void TerminateClient(SocketInfo socketInfo, bool bRemove, bool bBye)
        {
            int id = 0;
            id = socketInfo.iId;

            if (bRemove)
            {
                mClientsIndexer.Remove(socketInfo.iId);
            }
            if (bRemove)
            {
                mClients.Remove(socketInfo);
            }
            TcpClient client = socketInfo.client;
            if (client.Connected)
            {
                try
                {
                    client.GetStream().Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                try
                {
                    client.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }

            // A client with id 0 never sent data, so the far end never saw its id and needs no
            // bye.
            if (bBye && mBtClient != null && mBtClient.Connected && id > 0)
            {
                try
                {
                    // The bye uses the same network-order framing as data.
                    mBtClient.GetStream().Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(id)), 0, 4);
                    mBtClient.GetStream().Write(BitConverter.GetBytes((Int16)0), 0, 2);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    CloseBtConn();
                }
            }
        }
        /// <summary>
        /// Sends a bye for each client with an id while the link is up, then empties both
        /// collections and throws away queued receive results whose clients are now closed.
        /// </summary>
        private void TerminateAllClients()
        {
            foreach (SocketInfo socketInfo in mClients)
            {
                TerminateClient(socketInfo, false, true);
            }
            mClients.Clear();
            mPendingRecvResults.Clear();
            mClientsIndexer.Clear();
        }

        /// <summary>
        /// Before Start there is no running thread, so Initial goes straight to Stopped; otherwise
        /// the state becomes Stopping and the processor is woken, and Join must then be called to
        /// reach Stopped.
        /// </summary>
        public void Stop()
        {
            lock (mSyncRoot)
            {
                if (mState == BtConnPointState.Initial)
                {
                    mState = BtConnPointState.Stopped;
                    FireStateChanged(mState);
                }
                else if (mState == BtConnPointState.Stopping || mState == BtConnPointState.Stopped)
                {
                    return;
                }
                else
                {
                    mState = BtConnPointState.Stopping;
                    FireStateChanged(mState);
                    mRequestProcessorWakeUpHandle.Set();
                }
            }
        }

        /// <summary>
        /// Returns false unless Stop has set Stopping. The lock is released while waiting for the
        /// thread, because the processor needs it to see the stop and exit.
        /// </summary>
        public bool Join()
        {
            lock (mSyncRoot)
            {
                if (mState != BtConnPointState.Stopping)
                {
                    return false;
                }
            }

            if (mClientThread != null)
            {
                mClientThread.Join();
            }

            lock (mSyncRoot)
            {
                mState = BtConnPointState.Stopped;
                CloseBtConn();
                TerminateAllClients();
                FireStateChanged(mState);
            }

            return true;
        }

        /// <summary>
        /// Loop run on mClientThread: it waits for any handle, then dispatches under the lock on
        /// which one fired. Callbacks only stored their results, so all End calls and routing
        /// happen here, one event at a time.
        /// </summary>
        protected void Processor()
        {
            while (true)
            {
                int iObject = -1;

                try
                {
                    iObject = WaitHandle.WaitAny(mWaitHandles);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    break;
                }

                lock (mSyncRoot)
                {
                    // Checked before the handle is looked at, so a stop takes priority over any
                    // pending work that woke the thread.
                    if (mState == BtConnPointState.Stopping || mState == BtConnPointState.Stopped)
                    {
                        break;
                    }

                    if (iObject < 0 || iObject >= mWaitHandles.Length)
                    {
                        continue;
                    }

                    WaitHandle waitObject = mWaitHandles[iObject];

                    if (waitObject == mAcceptHandle)
                    {
                        if (mPendingAccept == null)
                        {
                            continue;
                        }

                        // The slot is cleared before EndAcceptTcpClient so it is free for the next
                        // accept, which the finally block always arms.
                        IAsyncResult ar = mPendingAccept;
                        mPendingAccept = null;
                        try
                        {
                            TcpClient client = mListener.EndAcceptTcpClient(ar);
                            // Connections accepted while no link is Running are closed at once;
                            // only clients accepted during Running get a record and a first read.
                            if (mState == BtConnPointState.Running)
                            {
                                byte[] buf = new byte[Constants.BUFSIZE];
                                SocketInfo socketInfo = new SocketInfo();
                                socketInfo.recvBuf = buf;
                                socketInfo.iId = 0;
                                socketInfo.client = client;
                                mClients.Add(socketInfo);
                                client.GetStream().BeginRead(buf, 0, Constants.BUFSIZE, new AsyncCallback(OnRecv), socketInfo);
                            }
                            else
                            {
                                client.Close();
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                        finally
                        {
                            mListener.BeginAcceptTcpClient(new AsyncCallback(OnAccept), null);
                        }

                        continue;
                    }
                    else if (waitObject == mTcpRecvHandle)
                    {
                        // A link failure inside the loop calls TerminateAllClients, which clears
                        // mPendingRecvResults, so the loop works on a copy.
                        HashSet<IAsyncResult> setTmpCollection = new HashSet<IAsyncResult>();
                        setTmpCollection.UnionWith(mPendingRecvResults);
                        mPendingRecvResults.Clear();
                        foreach (IAsyncResult ar in setTmpCollection)
                        {
                            SocketInfo socketInfo = (SocketInfo)ar.AsyncState;
                            TcpClient client = socketInfo.client;
                            if (client.Connected)
                            {
                                try
                                {
                                    int iRead = client.GetStream().EndRead(ar);
                                    // The id is assigned on the first completed read, even a
                                    // zero-byte one. Example: after a link connects, the first
                                    // client processed gets id 1 and the next gets 2.
                                    if (socketInfo.iId == 0)
                                    {
                                        socketInfo.iId = miNextClientIndexer++;
                                        mClientsIndexer.Add(socketInfo.iId, socketInfo);
                                    }
                                    // A positive count is forwarded as one frame; no new read on
                                    // this client is issued here, only after the frame is written,
                                    // which keeps this client's frames in order.
                                    if (iRead > 0)
                                    {
                                        try
                                        {
                                        	// Stored so onBtWrite can tell whether the link it
                                        	// wrote to is still the current one.
                                        	socketInfo.btClient = mBtClient;
                                            // One async write carries the whole frame: the id
                                            // and length in network byte order, then the payload.
                                            // The Int16 cast caps the length field, and BUFSIZE
                                            // 8192 fits within it.
                                            byte[] frame = new byte[6 + iRead];
                                            Array.Copy(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(socketInfo.iId)), 0, frame, 0, 4);
                                            Array.Copy(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((Int16)iRead)), 0, frame, 4, 2);
                                            Array.Copy(socketInfo.recvBuf, 0, frame, 6, iRead);
                                            mBtClient.GetStream().BeginWrite(frame, 0, frame.Length, new AsyncCallback(onBtWrite), socketInfo);
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e);
                                            CloseBtConn();
                                            TerminateAllClients();
                                            // After a link failure every client is gone, so the
                                            // rest of the batch is abandoned.
                                            break;
                                        }
                                    }
                                    else if (iRead <= 0)
                                    {
                                        // A zero-byte read means the client closed its side; it is
                                        // removed and a bye is sent for its id.
                                        TerminateClient(socketInfo, true, true);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e);
                                    TerminateClient(socketInfo, true, true);
                                }
                            }
                            else
                            {
                                TerminateClient(socketInfo, true, true);
                            }
                        }
                        continue;
                    }
                    else if (waitObject == mRequestProcessorWakeUpHandle)
                    {
                        // Only Stop sets this handle; breaking here ends the loop and runs the
                        // cleanup below.
                        if (mState == BtConnPointState.Stopping)
                        {
                            break;
                        }
                    }
                    else if (waitObject == mBtConnHandle)
                    {
                        // For the current client, the connect result is completed, and on failure
                        // the link is closed; a result for any other client only closes that
                        // client.
                        HashSet<IAsyncResult> setTmpCollection = new HashSet<IAsyncResult>();
                        setTmpCollection.UnionWith(mPendingBtConnResults);
                        mPendingBtConnResults.Clear();
                        foreach (IAsyncResult ar in setTmpCollection)
                        {
                            BluetoothClient btClient = (BluetoothClient)ar.AsyncState;
                            if (btClient == mBtClient)
                            {
                                try
                                {
                                    mBtClient.EndConnect(ar);
                                }
                                catch (Exception e)
                                {
                                    CloseBtConn();
                                    Console.Write(e);
                                }
                            }
                            else if (btClient.Connected)
                            {
                                btClient.Close();
                            }
                        }
                        // Without a connected link the state stays Paused, and ConnectBtDevice can
                        // be called again.
                        if (mBtClient == null || !mBtClient.Connected)
                        {
                            continue;
                        }
                        mState = BtConnPointState.Running;
                        FireStateChanged(mState);

                        // A fresh link starts with an empty parser and ids from 1, since ids only
                        // have meaning on one link; the first read asks for exactly one 6-byte
                        // header.
                        mBtRecvState = ProcessState.iParsing;
                        miBtRecvBufferBegin = 0;
                        miBtRecvBufferEnd = 0;
                        miCurrentTrunkSize = 0;
                        miReceivedTrunkSize = 0;
                        mCurrentSocketInfo = null;
                        miNextClientIndexer = 1;
                        mBtClient.GetStream().BeginRead(mBtRecvBuf, 0, 6, new AsyncCallback(OnBtRecv), mBtClient);
                        continue;
                    }
                    else if (waitObject == mBtReadHandle)
                    {
                        // A null slot means the result was dropped after the event was set, for
                        // example by CloseBtConn.
                        if (mPendingBtRecvResult != null)
                        {
                            IAsyncResult ar = mPendingBtRecvResult;
                            mPendingBtRecvResult = null;
                            RecvBt(ar);
                        }
                    }
                }
            }

            // Cleanup runs on the processor thread whenever the loop exits, whether by stop or by
            // a failed wait; the link itself is closed by Join.
            lock (mSyncRoot)
            {
                TerminateAllClients();
                mListener.Stop();
                mAcceptHandle.Close();
                mTcpRecvHandle.Close();
                mRequestProcessorWakeUpHandle.Close();
                mBtConnHandle.Close();
                mBtReadHandle.Close();
            }
        }


        /// <summary>
        /// Reads the port from the listener's socket; it returns 0 before Start or when no IP
        /// endpoint is bound.
        /// </summary>
        public int GetTcpListeningPort()
        {
            lock (mSyncRoot)
            {
                if (null != mListener)
                {
                    if (mListener.Server != null)
                    {
                        if (mListener.Server.LocalEndPoint != null && mListener.Server.LocalEndPoint is IPEndPoint)
                        {
                            return ((IPEndPoint)mListener.Server.LocalEndPoint).Port;
                        }
                    }
                }
            }

            return 0;
        }

        protected enum ProcessState
        {
            iParsing,
            iReading,
        }

        private static class Constants
        {
            /// <summary>
            /// 8192 bytes: the size of each TCP receive buffer and the largest payload read asked
            /// of the link at once.
            /// </summary>
            public const int BUFSIZE = 0x2000;
        }

        /// <summary>
        /// With a dispatcher the notification is posted through it; without one, the listener runs
        /// on the calling thread, and every caller in this class still holds mSyncRoot at that
        /// point.
        /// </summary>
        private void FireStateChanged(BtConnPointState currentState)
        {
            if (mStateListener != null)
            {
                if (mDispatcher != null)
                {
                    mDispatcher.PostEvent(
                        new onStateChangedDelegate(mStateListener.onStateChanged),
                        this,
                        currentState);
                }
                else
                {
                    mStateListener.onStateChanged(this, currentState);
                }
            }
        }

        /// <summary>
        /// Handles one completed link read on the processor thread and issues the next read, so
        /// only one read on the link is pending at a time. Header bytes build up until six are
        /// present; payload is then read in pieces of at most BUFSIZE, and each piece is forwarded
        /// to its client as soon as it arrives.
        /// </summary>
        private void RecvBt(IAsyncResult ar)
        {
            try
            {
                int iRead = mBtClient.GetStream().EndRead(ar);
                if (iRead > 0)
                {
                    miBtRecvBufferEnd += iRead;

                    int btReadDataLength = miBtRecvBufferEnd - miBtRecvBufferBegin;

                    if (mBtRecvState == ProcessState.iParsing)
                    {
                        // With fewer than six bytes the state is unchanged, and the read below
                        // asks only for the missing bytes. Example: a read of 4 bytes sets
                        // miBtRecvBufferEnd to 4, and the next read asks for 2 bytes at offset 4.
                        if (btReadDataLength == 6)
                        {
                            int id = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(mBtRecvBuf, miBtRecvBufferBegin));
                            miCurrentTrunkSize = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(mBtRecvBuf, miBtRecvBufferBegin + 4));

                            // An id never assigned on this link means the stream is out of step,
                            // so the link and every client are dropped.
                            if (id <= 0 || id >= miNextClientIndexer)
                            {
                                CloseBtConn();
                                TerminateAllClients();
                                return;
                            }

                            miReceivedTrunkSize = 0;

                            miBtRecvBufferBegin = 0;
                            miBtRecvBufferEnd = 0;

                            mBtRecvState = ProcessState.iReading;

                            // The lookup is skipped when consecutive frames carry the same id; an
                            // id whose client is gone leaves mCurrentSocketInfo null, and that
                            // frame's payload is discarded.
                            if (mCurrentSocketInfo == null || mCurrentSocketInfo.iId != id)
                            {
                                SocketInfo info;
                                if (mClientsIndexer.TryGetValue(id, out info))
                                {
                                    mCurrentSocketInfo = info;
                                }
                                else
                                {
                                    mCurrentSocketInfo = null;
                                }
                            }

                            // A zero length is the far end's bye: the client is closed without
                            // sending a bye back, and parsing resumes with the next header.
                            if (miCurrentTrunkSize == 0)
                            {
                                if (mCurrentSocketInfo != null)
                                {
                                    TerminateClient(mCurrentSocketInfo, true, false);
                                    mCurrentSocketInfo = null;
                                }
                                miBtRecvBufferBegin = 0;
                                miBtRecvBufferEnd = 0;
                                mBtRecvState = ProcessState.iParsing;
                            }
                        }
                    }
                    else //reading
                    {
                        // The indexes are reset after a header and after each piece, so this is
                        // exactly the byte count of the read just completed.
                        btReadDataLength = miBtRecvBufferEnd - miBtRecvBufferBegin;

                        if (mCurrentSocketInfo != null && btReadDataLength > 0)
                        {
                            try
                            {
                                // A copy is written because the next link read reuses mBtRecvBuf
                                // before the TCP write may finish.
                                byte[] writeBuf = new byte[btReadDataLength];
                                Array.Copy(mBtRecvBuf, miBtRecvBufferBegin, writeBuf, 0, btReadDataLength);
                                mCurrentSocketInfo.client.GetStream().BeginWrite(writeBuf, 0, btReadDataLength, new AsyncCallback(OnWrite), mCurrentSocketInfo);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e);
                                TerminateClient(mCurrentSocketInfo, true, true);
                                mCurrentSocketInfo = null;
                            }
                        }

                        miReceivedTrunkSize += btReadDataLength;
                        // Example: a 10000-byte frame is read as 8192 and then 1808 bytes; after
                        // the second piece the counts match and the parser expects a header again.
                        if (miCurrentTrunkSize == miReceivedTrunkSize)
                        {
                            mBtRecvState = ProcessState.iParsing;
                            miCurrentTrunkSize = 0;
                            miReceivedTrunkSize = 0;
                        }

                        miBtRecvBufferBegin = 0;
                        miBtRecvBufferEnd = 0;
                    }
                }
                else if (!mBtClient.Connected || iRead <= 0)
                {
                    // A zero-byte read means the link closed; it and every client are dropped, and
                    // no further read is issued.
                    CloseBtConn();
                    TerminateAllClients();
                    return;
                }

                int iToRead = 0;

                // While parsing, the read asks for the rest of the 6-byte header; while reading,
                // it asks for the rest of the payload, capped at BUFSIZE.
                if (mBtRecvState == ProcessState.iParsing)
                {
                    iToRead = 6 - miBtRecvBufferEnd;
                }
                else
                {
                    iToRead = miCurrentTrunkSize - miReceivedTrunkSize;
                    if (iToRead > Constants.BUFSIZE)
                    {
                        iToRead = Constants.BUFSIZE;
                    }
                }
                if (iToRead < 0)
                {
                    Console.WriteLine("error: iToRead = " + iToRead);
                }
                mBtClient.GetStream().BeginRead(mBtRecvBuf, miBtRecvBufferEnd, iToRead, new AsyncCallback(OnBtRecv), mBtClient);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                CloseBtConn();
                TerminateAllClients();
            }
        }

        /// <summary>
        /// Closes the link if it is connected, then forgets it along with its queued connect and
        /// read results so late callbacks for it are ignored. A Running instance drops to Paused,
        /// which keeps the listener up for a later ConnectBtDevice.
        /// </summary>
        private void CloseBtConn()
        {
            try
            {
                if (mBtClient != null && mBtClient.Connected)
                {
                    if (mBtClient.GetStream() != null)
                    {
                        mBtClient.GetStream().Close();
                    }
                    mBtClient.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            mPendingBtConnResults.Clear();
            mPendingBtRecvResult = null;
            mBtClient = null;
            if (mState == BtConnPointState.Running)
            {
                mState = BtConnPointState.Paused;
                FireStateChanged(mState);
            }
        }

        public String GetStateStr()
        {
            switch (mState)
            {
                case BtConnPointState.Initial:
                    return "initial";
                case BtConnPointState.Paused:
                    return "paused";
                case BtConnPointState.Running:
                    return "running";
                case BtConnPointState.Stopped:
                    return "stopped";
                case BtConnPointState.Stopping:
                    return "stopping";
                default:
                    return "unknwon state";
            }
        }

        /// <summary>
        /// Counts every accepted client still held, including those that have not yet sent data.
        /// </summary>
        public int GetCountOfClients()
        {
            return mClients.Count;
        }
    }
}
