/*
 * Tests two stages of device monitoring without hardware. The first test pushes connector events
 * into a DeviceMonitor through its INMCFEventQueue interface and collects the DeviceChanged and
 * FileChanged events, which arrive asynchronously. The second test starts a dispatcher thread and
 * creates a DeviceFileMonitor on it. It then feeds file changes through DeviceWatcher's private
 * handler by reflection, and all changes of one quiet period must come out as a single batch. Both
 * tests wait with a timeout and then sleep briefly, so an extra event would still be counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using DeviceConnectorLib;
using NMCoFoundationLib;
using Xunit;

namespace Ellemex.DeviceMonitorLib.Tests
{
    /// <summary>
    /// The monitor's rules that need no device: which connector events become device or file
    /// events, and how DeviceFileMonitor merges the file events into one batch.
    /// </summary>
    public class DeviceMonitorTests
    {
        /// <summary>
        /// Upper bound for every wait, so a missing event fails the test instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        [Fact]
        public void PushEvent_PlugAndFileEvents_AreRaisedAsDeviceAndFileChanges()
        {
            var monitor = new DeviceMonitor("usb");
            var devices = new List<DeviceChangedEventArgs>();
            var files = new List<FileChangedEventArgs>();
            // Two device events and one file event are expected; dropped events never count down.
            var arrived = new CountdownEvent(3);
            // The handlers lock because the events are raised off the test thread.
            monitor.DeviceChanged += (s, e) => { lock (devices) devices.Add(e); arrived.Signal(); };
            monitor.FileChanged += (s, e) => { lock (files) files.Add(e); arrived.Signal(); };
            // PushEvent is called through the queue interface, as the connector calls it.
            INMCFEventQueue queue = monitor;

            // A plug event without a path: the device URI is the volume URI.
            queue.PushEvent(new DeviceEvent(NMDevS_EVENT_TYPE.NMDevS_ARRIVAL, "usb://e/", null)
                .With("NMDevS_EventContext_SerialNumber", "SN1").With("NMDevS_EventContext_FriendlyName", "Stick"));
            // A move is reported as a rename, with the new path taken from the NewPath parameter.
            queue.PushEvent(new DeviceEvent(NMDevS_EVENT_TYPE.DeviceFileMove, "usb://e/", "usb://e/DCIM/a.jpg")
                .With("NMDevS_EventContext_NewPath", "usb://e/DCIM/b.jpg"));
            // A mount's path becomes the device's volume URI.
            queue.PushEvent(new DeviceEvent(NMDevS_EVENT_TYPE.DeviceMounted, "usb://e/", "usb://e/Volume1/"));
            // Dropped: a file event without a path, and a kind that is neither.
            queue.PushEvent(new DeviceEvent(NMDevS_EVENT_TYPE.DeviceFileCreate, "usb://e/", null));
            queue.PushEvent(new DeviceEvent(NMDevS_EVENT_TYPE.NMDevS_MODIFY, "usb://e/", "usb://e/x"));

            Assert.True(arrived.Wait(Wait));
            // Gives a wrongly raised event time to arrive, so the counts below would catch it.
            Thread.Sleep(200);
            Assert.Equal(2, devices.Count);
            // The arrival event is reported with the state DevicePlugged.
            DeviceChangedEventArgs plugged = devices.Single(d => d.DeviceState == NMDevS_EVENT_TYPE.DevicePlugged);
            Assert.Equal(new Uri("usb://e/"), plugged.DeviceUri);
            Assert.Equal(new Uri("usb://e/"), plugged.DeviceVolumeUri);
            Assert.Equal("SN1", plugged.DeviceId);
            Assert.Equal("Stick", plugged.DeviceName);
            Assert.Equal(new Uri("usb://e/Volume1/"), devices.Single(d => d.DeviceState == NMDevS_EVENT_TYPE.DeviceMounted).DeviceVolumeUri);
            FileChangedEventArgs moved = Assert.Single(files);
            Assert.Equal(NMDevS_EVENT_TYPE.NMDevS_FILE_RENAMED, moved.FileState);
            Assert.Equal("usb://e/DCIM/a.jpg", moved.FilePath);
            Assert.Equal("usb://e/DCIM/b.jpg", moved.NewFilePath);
        }

        [Fact]
        public void DeviceFileMonitor_ChangesInAQuietPeriod_AreMergedToOneBatchWithOneChangePerPath()
        {
            Dispatcher dispatcher = null;
            var ready = new ManualResetEventSlim();
            // The monitor takes a dispatcher, so a background thread runs a message loop for the
            // whole test; the finally block ends it.
            var thread = new Thread(() =>
            {
                dispatcher = Dispatcher.CurrentDispatcher;
                ready.Set();
                Dispatcher.Run();
            }) { IsBackground = true };
            thread.Start();
            // Blocks until the thread has stored its dispatcher, so dispatcher is set before it is
            // used below.
            ready.Wait();
            try
            {
                var batches = new List<List<FileChangedEventArgs>>();
                var raised = new ManualResetEventSlim();
                var created = new ManualResetEventSlim();
                // The monitor is created on the dispatcher's own thread.
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    var fileMonitor = new DeviceFileMonitor(dispatcher);
                    fileMonitor.FileChanged += (s, e) => { batches.Add(e.DeviceFileChangedEventArgs.ToList()); raised.Set(); };
                    created.Set();
                }));
                // Changes must not be fed before the handler is attached, or the batch would be
                // missed.
                Assert.True(created.Wait(Wait));

                Change(NMDevS_EVENT_TYPE.DeviceFileCreate, "usb:///E:/DCIM/a.jpg");
                Change(NMDevS_EVENT_TYPE.DeviceFileModified, "usb:///E:/DCIM/a.jpg");   // the first non-delete change wins
                Change(NMDevS_EVENT_TYPE.DeviceFileDelete, "usb:///E:/DCIM/b.jpg");
                Change(NMDevS_EVENT_TYPE.DeviceFileCreate, "usb:///E:/DCIM/B.JPG");     // replaces the delete (same path)
                Change(NMDevS_EVENT_TYPE.DeviceFileCreate, "usb:///E:/DCIM/c.jpg");
                Change(NMDevS_EVENT_TYPE.DeviceFileDelete, "usb:///E:/DCIM/c.jpg");     // a delete replaces the create
                Change(NMDevS_EVENT_TYPE.DeviceFileDelete, "usb:///E:/DCIM/c.jpg");     // a second delete is dropped
                Change(NMDevS_EVENT_TYPE.DeviceFileModified, "usb:///E:/DCIM/d.jpg");
                Change(NMDevS_EVENT_TYPE.DeviceFileMove, "usb:///E:/DCIM/d.jpg", "usb:///E:/DCIM/e.jpg"); // replaces the pending change
                Change(NMDevS_EVENT_TYPE.DeviceFileMove, "usb:///E:/DCIM/f.jpg", "usb:///E:/DCIM/g.jpg");
                Change(NMDevS_EVENT_TYPE.DeviceFileCreate, "usb:///E:/DCIM/~work.TMP");   // temporary: discarded

                Assert.True(raised.Wait(Wait));
                // A second batch arriving within this second would fail Assert.Single.
                Thread.Sleep(1000);
                List<FileChangedEventArgs> batch = Assert.Single(batches);
                // Keys are lower-cased because b.jpg and B.JPG count as one path; ToDictionary
                // would throw if the batch still held both.
                var byPath = batch.ToDictionary(c => c.FilePath.ToLowerInvariant());
                Assert.Equal(new[] { "usb:///e:/dcim/a.jpg", "usb:///e:/dcim/b.jpg", "usb:///e:/dcim/c.jpg", "usb:///e:/dcim/d.jpg", "usb:///e:/dcim/f.jpg" },
                    byPath.Keys.OrderBy(k => k).ToArray());
                Assert.Equal(NMDevS_EVENT_TYPE.DeviceFileCreate, byPath["usb:///e:/dcim/a.jpg"].FileState);
                Assert.Equal(NMDevS_EVENT_TYPE.DeviceFileCreate, byPath["usb:///e:/dcim/b.jpg"].FileState);
                Assert.Equal(NMDevS_EVENT_TYPE.DeviceFileDelete, byPath["usb:///e:/dcim/c.jpg"].FileState);
                Assert.Equal(NMDevS_EVENT_TYPE.DeviceFileMove, byPath["usb:///e:/dcim/d.jpg"].FileState);
                // The move is keyed by its source path d.jpg and carries its target as
                // NewFilePath.
                Assert.Equal("usb:///E:/DCIM/e.jpg", byPath["usb:///e:/dcim/d.jpg"].NewFilePath);
                Assert.Equal("usb:///E:/DCIM/g.jpg", byPath["usb:///e:/dcim/f.jpg"].NewFilePath);
            }
            finally
            {
                // Ends the dispatcher loop so the background thread exits even when an assertion
                // failed.
                dispatcher.InvokeShutdown();
            }
        }

        /// <summary>
        /// Hands a file change to DeviceWatcher as its device monitors do (they are created by
        /// StartMonitor only for the connector's subscriptions, which need a device).
        /// </summary>
        private static void Change(NMDevS_EVENT_TYPE state, string path, string newPath = null)
        {
            // The method is looked up by name; if that name no longer exists, GetMethod returns
            // null and the Invoke call throws.
            MethodInfo handler = typeof(DeviceWatcher).GetMethod("deviceMonitor_FileChanged", BindingFlags.NonPublic | BindingFlags.Instance);
            // Runs on the shared DeviceWatcher.Instance, with null as the sender.
            handler.Invoke(DeviceWatcher.Instance, new object[] { null, new FileChangedEventArgs { FileState = state, FilePath = path, NewFilePath = newPath } });
        }
    }
}
