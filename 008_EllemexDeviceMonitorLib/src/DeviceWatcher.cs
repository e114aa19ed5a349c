/*
 * A single process-wide instance creates one DeviceMonitor per hard-coded schema and relays their
 * device and file events through its own DeviceChanged and FileChanged, so clients subscribe in
 * one place. StartMonitor must run once before any event flows, and StopMonitor detaches and stops
 * each monitor it created. Relayed events arrive on whatever thread the monitor's asynchronous
 * dispatch uses, and the sender is the watcher rather than the originating monitor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Library.Helper;
using Ellemex.Library.Diagnostics;

namespace Ellemex.DeviceMonitorLib
{
    /// <summary>Provides a device watcher in the scope of an application.</summary>
    public sealed class DeviceWatcher
    {
        /// <summary>
        /// Assigned in the static constructor, so the runtime creates it exactly once, on first use
        /// of the type.
        /// </summary>
        static readonly DeviceWatcher instance;

        static DeviceWatcher()
        {
            instance = new DeviceWatcher();
            Trace.SetMark(typeof(DeviceWatcher).FullName + " (.cctor)");
        }

        private DeviceWatcher()
        {
            Trace.SetMark(this.GetType().FullName + " (.ctor)");
        }

        /// <summary>Gets the device watcher instance.</summary>
        public static DeviceWatcher Instance
        {
            get { return instance; }
        }

        /// <summary>Occurs when a device changed.</summary>
        public event EventHandler<DeviceChangedEventArgs> DeviceChanged;

        /// <summary>
        /// Null means StartMonitor has not run yet. StopMonitor leaves the list in place, so
        /// calling StartMonitor again after a stop still throws.
        /// </summary>
        List<DeviceMonitor> deviceMonitors;

        /// <summary>Starts the monitor.</summary>
        public void StartMonitor()
        {
            if(deviceMonitors != null)
            {
                throw new InvalidOperationException("Monitor already started");
            }
            deviceMonitors = new List<DeviceMonitor>(Schemas.Length);

            foreach(string schema in Schemas)
            {
                DeviceMonitor monitor = new DeviceMonitor(schema);
                // Handlers are attached before Start, so events pushed right after subscribing are
                // not lost.
                monitor.DeviceChanged += deviceMonitor_DeviceChanged;
                monitor.FileChanged += deviceMonitor_FileChanged;
                monitor.Start();
                this.deviceMonitors.Add(monitor);

                //this was necessary as the deviceSDK takes up too much time
                //processing shutdown messages very slowly
                if (SimpleTaskThreadPool.IsApplicationClosing)
                    break;
            }
        }

        /// <summary>Stops the monitor.</summary>
        public void StopMonitor()
        {
            if(deviceMonitors != null)
            {
                // Iterates over a copy, so the loop does not depend on the list staying unchanged.
                foreach(DeviceMonitor monitor in this.deviceMonitors.ToArray())
                {
                    monitor.DeviceChanged -= deviceMonitor_DeviceChanged;
                    monitor.FileChanged -= deviceMonitor_FileChanged;
                    monitor.Stop();
                }                
            }
        }

        /// <summary>Occurs when a file changed.</summary>
        public event EventHandler<FileChangedEventArgs> FileChanged;

        void deviceMonitor_DeviceChanged(object sender, DeviceChangedEventArgs e)
        {
            EventHandler<DeviceChangedEventArgs> eventHandler = this.DeviceChanged;
            if(eventHandler != null)
            {
                // The relayed event names the watcher as sender; the originating monitor is not
                // passed on.
                eventHandler(this, e);
            }
        }

        void deviceMonitor_FileChanged(object sender, FileChangedEventArgs e)
        {
            EventHandler<FileChangedEventArgs> eventHander = this.FileChanged;
            if (eventHander != null)
            {
                eventHander(this, e);
            }
        }

        /// <summary>Gets the schemas used for listening for device changes</summary>
        /// <remarks>hard-coded schemas for device manager</remarks>
        static string[] Schemas
        {
            get
            {
                // A new array is built on each read. Its order is the order in which schemas are
                // started, and schemas after a shutdown break are never monitored.
                return new string[]
                        {
                            "as", 
                            "psp",
                            "usb",
                            "wpd",
                            "dcim",
                            "nokia",
                            "scom",
                            "wifi",
                            "http",
                            "wia",
                            "nc",
                            "upnp"
                        };
            }
        }
    }
}
