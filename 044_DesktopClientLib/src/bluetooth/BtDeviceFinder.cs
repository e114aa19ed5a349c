/*
 * Searches for nearby Bluetooth devices on a background thread and reports each one that offers
 * the service in mServiceGuid to mListener as a Device, then calls mCompletionListener.
 * StartAsyncFind installs a new BluetoothClient and starts a thread; CancelAsyncFind closes the
 * client and sets mBtClient to null. Each search keeps the client it started with and stops
 * reporting once mBtClient no longer refers to it, so a restart or cancel silences the older
 * search.
 */
using System;
using System.Threading;
using InTheHand.Net.Sockets;
using InTheHand.Net.Bluetooth;
using DesktopClientLib.DeviceFinder;

namespace DesktopClientLib.bluetooth
{
    class BtDeviceFinder
    {
        Thread mThread = null;
        Guid mServiceGuid;
        OnDeviceChangeListener mListener = null;
        CompletionListener mCompletionListener = null;
        BluetoothClient mBtClient = null;
        /// <summary>
        /// Guards mBtClient, which tells a running search whether it is still the current one.
        /// </summary>
        private object mSyncRoot = new object();

        public BtDeviceFinder(Guid serviceGuid, OnDeviceChangeListener listener,
            CompletionListener completionListener)
        {
            mServiceGuid = serviceGuid;
            mListener = listener;
            mCompletionListener = completionListener;
        }
        /// <summary>
        /// Closing and replacing the previous client makes any earlier search stop at its next
        /// device; each call starts a new thread.
        /// </summary>
        public void StartAsyncFind()
        {
            lock (mSyncRoot)
            {
                if (mBtClient != null)
                {
                    try
                    {
                        mBtClient.Close();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                }
                try
                {
                    mBtClient = new BluetoothClient();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                mThread = new Thread(new ThreadStart(Run));
                mThread.Start();
            }
        }

        /// <summary>
        /// Completion is signalled whenever nothing throws, including when there was no client or
        /// the search was cancelled partway through.
        /// </summary>
        public void Run()
        {
            BluetoothClient btClient = null;

            lock (mSyncRoot)
            {
                btClient = mBtClient;
            }

            if (btClient != null)
            {
                // Discovery blocks without the lock, so CancelAsyncFind can run meanwhile; at most
                // 10 devices are returned.
                BluetoothDeviceInfo[] devices = btClient.DiscoverDevices(10, true, true, true, false);
                Monitor.Enter(mSyncRoot);
                try
                {
                    foreach (BluetoothDeviceInfo device in devices)
                    {
                        // A cancel or restart replaced the client, so the remaining devices are
                        // not reported.
                        if (mBtClient != btClient)
                        {
                            break;
                        }

                        try
                        {
                            // The lock is released for the slow service query and the listener
                            // call, then taken again in the finally, so the loop check and the
                            // outer finally always run with it held.
                            Monitor.Exit(mSyncRoot);
                            try
                            {
                                ServiceRecord[] recs = device.GetServiceRecords(mServiceGuid);
                                if (recs != null && recs.GetLength(0) > 0)
                                {
                                    Device newDevice = new Device();
                                    newDevice.Uuid = device.DeviceAddress.ToString();
                                    newDevice.Uri = "bluetooth://" + device.DeviceAddress.ToString();
                                    newDevice.FriendlyName = device.DeviceName;
                                    newDevice.ModelName = device.ClassOfDevice.ToString();
                                    // SerialNumber carries the service GUID the device was matched
                                    // on, and Uuid carries its Bluetooth address.
                                    newDevice.SerialNumber = mServiceGuid.ToString();
                                    newDevice.Type = DeviceType.bluetooth_device;

                                    try
                                    {
                                        mListener.OnDeviceAdded(newDevice);
                                    }
                                    catch (Exception e)
                                    {
                                        Console.WriteLine(e);
                                    }
                                }
                            }
                            finally
                            {
                                Monitor.Enter(mSyncRoot);
                            }
                        }
                        catch (Exception e)
                        {
                            // A failed query for one device is logged, and the scan moves on to
                            // the next device.
                            Console.WriteLine(e);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(mSyncRoot);
                }
            }
            if (mCompletionListener != null)
            {
                mCompletionListener.OnSearchCompleted();
            }
        }
        /// <summary>
        /// Closing the client and clearing mBtClient is what stops a running search from reporting
        /// more devices; the discovery already under way is not waited for.
        /// </summary>
        public void CancelAsyncFind()
        {
            lock (mSyncRoot)
            {
                try
                {
                    if (mBtClient != null)
                    {
                        mBtClient.Close();
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    mBtClient = null;
                }
            }
        }
    }
}
