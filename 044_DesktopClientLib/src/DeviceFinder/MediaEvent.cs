/*
 * Watches WMI for USB controller devices appearing and disappearing and raises MediaWatcher with
 * true for an arrival and false for a removal. Monitor builds two watchers, one for creation
 * events and one for deletion events, each polled every second, and both send events to
 * MediaEventArrived, which tells them apart by sender. Exit stops both watchers, and IsMonitoring
 * reports whether the creation watcher is set. These three methods lock on the instance.
 */
using System;
using System.Management;

namespace DesktopClientLib.DeviceFinder
{
    public class MediaEvent
    {
        private ManagementEventWatcher m_managementEventWatcher1;
        private ManagementEventWatcher m_managementEventWatcher2;
        public event MediaWatcherEventHandler MediaWatcher;

        /// <summary>
        /// Builds a watcher that is not yet started, in root\CIMV2, for the given event class,
        /// filtered to Win32_USBControllerDevice instances; WithinInterval makes WMI poll once a
        /// second.
        /// </summary>
        private static ManagementEventWatcher CreateWatcher(string className,
            EventArrivedEventHandler handler)
        {
            ManagementScope scope = new ManagementScope(@"root\CIMV2");
            scope.Options.EnablePrivileges = true;

            WqlEventQuery query = new WqlEventQuery();
            query.EventClassName = className;
            query.WithinInterval = new TimeSpan(0, 0, 1);
            query.Condition = @"TargetInstance ISA 'Win32_USBControllerDevice'";

            ManagementEventWatcher managementEventWatcher = new ManagementEventWatcher(scope, query);
            managementEventWatcher.EventArrived += handler;

            return managementEventWatcher;
        }

        public void Monitor()
        {
            lock (this)
            {
                try
                {
                    m_managementEventWatcher1 = CreateWatcher(@"__InstanceCreationEvent", new EventArrivedEventHandler(MediaEventArrived));
                    m_managementEventWatcher2 = CreateWatcher(@"__InstanceDeletionEvent", new EventArrivedEventHandler(MediaEventArrived));

                    m_managementEventWatcher1.Start();
                    m_managementEventWatcher2.Start();
                }
                catch (Exception ex)
                {
                    // If either watcher fails to build or start, Exit stops the one already
                    // running before the error is thrown again with the "Media Check: " prefix.
                    Exit();

                    throw new Exception("Media Check: " + ex.Message);
                }
            }
        }

        public bool IsMonitoring()
        {
            lock (this)
            {
                return m_managementEventWatcher1 != null;
            }
        }

        public void Exit()
        {
            lock (this)
            {
                if (m_managementEventWatcher1 != null)
                {
                    try
                    {
                        m_managementEventWatcher1.Stop();
                        m_managementEventWatcher1 = null;
                    }
                    catch
                    {
                    }
                }

                if (m_managementEventWatcher2 != null)
                {
                    try
                    {
                        m_managementEventWatcher2.Stop();
                        m_managementEventWatcher2 = null;
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void MediaEventArrived(object sender, EventArrivedEventArgs e)
        {
            if (e.NewEvent.Properties["TargetInstance"] != null)
            {
                if (MediaWatcher != null)
                {
                    // True only when the creation watcher sent the event; events from the deletion
                    // watcher give false.
                    MediaWatcher(sender == m_managementEventWatcher1);
                }
            }
        }
    }
}
