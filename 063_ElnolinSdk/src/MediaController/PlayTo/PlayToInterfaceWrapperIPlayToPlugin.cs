/*
 * Wraps an IPlayToPlugin and keeps its own list of online devices, each wrapped in
 * PlayToInterfaceWrapperIPlayToDevice so a device that disappears can be detached while callers
 * still hold it. EnumDevices re-reads the inner plugin and reconciles that list, whereas
 * TryGetOnlineDevice searches the list as it was last reconciled. All state sits behind one lock.
 * After DisconnectAndDisposeInnerObject the members return empty, null or the last cached category
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Library.Helper;
using Elnolin.Sdk.Helper;

namespace MediaController.PlayTo
{
    public class PlayToInterfaceWrapperIPlayToPlugin : IPlayToPlugin, IPlayToInterfaceWrapper
    {
        #region Private data

        /// <summary>
        /// Cleared by DisconnectAndDisposeInnerObject; every member checks it under m_lockObject
        /// before use.
        /// </summary>
        private IPlayToPlugin m_innerObject;
        private object m_lockObject = new object();
        /// <summary>
        /// Cached so the category properties still answer after the inner plugin is gone.
        /// </summary>
        private string m_deviceCategoryId;
        private string m_deviceCategoryDisplayName;
        /// <summary>
        /// Holds only wrappers created in UpdateDeviceList; callers receive copies, never this
        /// list.
        /// </summary>
        private List<IPlayToDevice> m_devices = new List<IPlayToDevice>();

        #endregion

        #region Constructors and destructor

        public PlayToInterfaceWrapperIPlayToPlugin(IPlayToPlugin innerObject)
        {
            if (innerObject == null)
            {
                throw new ArgumentNullException("innerObject");
            }

            m_innerObject = innerObject;

            m_deviceCategoryId = m_innerObject.DeviceCategoryId;
            m_deviceCategoryDisplayName = m_innerObject.DeviceCategoryDisplayName;
        }

        #endregion

        #region Implementation of IPlayToInterfaceWrapper

        /// <summary>
        /// I should work in lock
        /// </summary>
        public void DisconnectAndDisposeInnerObject()
        {
            // The lock is held for the whole teardown, so no enumeration or lookup runs between
            // disposing the plugin and clearing the list. The list is copied because it is cleared
            // before CleanUpDeviceList walks it. The devices themselves are detached on background
            // work items, not inside the lock.
            lock (m_lockObject)
            {
                IPlayToInterfaceWrapper disconnectableInnerObject = m_innerObject as IPlayToInterfaceWrapper;
                if (disconnectableInnerObject != null)
                {
                    disconnectableInnerObject.DisconnectAndDisposeInnerObject();
                }

                IDisposable disposableInnerObject = m_innerObject as IDisposable;
                if (disposableInnerObject != null)
                {
                    disposableInnerObject.Dispose();
                }
                m_innerObject = null;

                List<IPlayToDevice> devicesToBeCleanedUp = new List<IPlayToDevice>(m_devices);
                m_devices.Clear();
                CleanUpDeviceList(devicesToBeCleanedUp);
            }
        }

        #endregion

        #region Implementation of IPlayToPlugin

        /// <summary>
        /// Handlers go straight onto the inner plugin's event; once the inner plugin is gone, add
        /// and remove do nothing.
        /// </summary>
        public event EventHandler DevicesChanged
        {
            add
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.DevicesChanged += value;
                    }
                }
            }
            remove
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_innerObject.DevicesChanged -= value;
                    }
                }
            }
        }

        public string DeviceCategoryId
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        // Refreshed on each read while attached.
                        m_deviceCategoryId = m_innerObject.DeviceCategoryId;
                    }

                    return m_deviceCategoryId;
                }
            }
        }

        public string DeviceCategoryDisplayName
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        m_deviceCategoryDisplayName = m_innerObject.DeviceCategoryDisplayName;
                    }

                    return m_deviceCategoryDisplayName;
                }
            }
        }

        #endregion

        #region Overrides of Object

        public override string ToString()
        {
            return GetType().Name + " " + DebugHelper.DebugString(m_innerObject);
        }

        #endregion

        #region implementation of IPlayToPlugin

        public IEnumerable<IPlayToDevice> EnumDevices()
        {
            lock (m_lockObject)
            {
                if (m_innerObject == null)
                {
                    // An empty array rather than null, so callers can enumerate after
                    // disconnecting without a null check.
                    return new IPlayToDevice[0];
                }

                // Each call enumerates the inner plugin again and updates m_devices before the
                // copy is taken.
                UpdateDeviceList();

                // use ToList() to create a copy of m_devices
                return m_devices.ToList();
            }
        }

        public IPlayToDevice TryGetOnlineDevice(string deviceId)
        {
            if (deviceId == null)
            {
                throw new ArgumentNullException("deviceId");
            }

            lock (m_lockObject)
            {
                if (m_innerObject == null)
                {
                    return null;
                }

                // Does not refresh the list, so only devices from the last EnumDevices call can be
                // found. The id must match exactly, ordinal and case-sensitive, and the wrapper
                // must still report IsOnline; otherwise the result is null.
                return m_devices.Where(d => d.IsOnline && d.DeviceId == deviceId).FirstOrDefault();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Reconciles m_devices with one snapshot of the inner plugin's devices in three passes.
        /// Example: the list holds A and B, and the snapshot has A online, B offline and C online.
        /// B's wrapper is cleaned up and removed, and C is wrapped and added. The snapshot's A and
        /// B, which were not wrapped this time, are cleaned up, leaving A and C. The lock is
        /// re-entrant, so calling this from EnumDevices, which already holds it, does not block.
        /// </summary>
        private void UpdateDeviceList()
        {
            lock (m_lockObject)
            {
                List<IPlayToDevice> devicesFromInnerObject = new List<IPlayToDevice>();
                if (m_innerObject != null)
                {
                    devicesFromInnerObject = m_innerObject.EnumDevices().ToList();
                }

                // remove offline devices
                List<IPlayToDevice> removalList = new List<IPlayToDevice>();
                foreach (IPlayToDevice device in m_devices)
                {
                    bool deviceIsOnlineInInnerObject = false;
                    if (device != null)
                    {
                        foreach (IPlayToDevice deviceInInnerObject in devicesFromInnerObject)
                        {
                            // A listed device stays only if the snapshot has an online device with
                            // the same id, ignoring case.
                            if (string.Compare(deviceInInnerObject.DeviceId, device.DeviceId, StringComparison.OrdinalIgnoreCase) == 0
                                && deviceInInnerObject.IsOnline)
                            {
                                deviceIsOnlineInInnerObject = true;
                                break;
                            }
                        }
                        if (!deviceIsOnlineInInnerObject)
                        {
                            removalList.Add(device);
                            // If the dropped device's id equals
                            // PlayToModel.Instance.UnavailableDeviceId, that value is reset to an
                            // empty string.
                            if (device.DeviceId == PlayToModel.Instance.UnavailableDeviceId)
                            {
                                PlayToModel.Instance.UnavailableDeviceId = string.Empty;
                            }
                        }
                    }
                }

                foreach (IPlayToDevice deviceToBeRemoved in removalList)
                {
                    // Cleanup runs synchronously inside the lock before the entry leaves the list.
                    // Find takes the first entry with exactly the same id, and CleanUpDevice
                    // ignores a null result.
                    CleanUpDevice(m_devices.Find(d => d.DeviceId == deviceToBeRemoved.DeviceId));
                    m_devices.Remove(deviceToBeRemoved);
                }

                // add new devices
                List<IPlayToDevice> addingList = new List<IPlayToDevice>();
                foreach (IPlayToDevice deviceFromInnerObject in devicesFromInnerObject)
                {
                    bool deviceIsInMyOnlineList = false;
                    // Null and offline entries are never wrapped; they stay in the snapshot and
                    // are cleaned up in the last pass.
                    if (deviceFromInnerObject != null && deviceFromInnerObject.IsOnline)
                    {
                        foreach (IPlayToDevice device in m_devices)
                        {
                            if (string.Compare(device.DeviceId, deviceFromInnerObject.DeviceId, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                deviceIsInMyOnlineList = true;
                                break;
                            }
                        }

                        if (!deviceIsInMyOnlineList)
                        {
                            addingList.Add(deviceFromInnerObject);
                        }
                    }
                }

                foreach (IPlayToDevice deviceToBeAdded in addingList)
                {
                    m_devices.Add(new PlayToInterfaceWrapperIPlayToDevice(deviceToBeAdded));
                    // Taken out of the snapshot so the last pass does not clean up a device that
                    // was just wrapped.
                    devicesFromInnerObject.Remove(deviceToBeAdded);
                }

                // clean up the rest
                foreach (IPlayToDevice deviceToBeCleanedUp in devicesFromInnerObject)
                {
                    // What remains are inner objects for ids already listed, offline ones, and
                    // nulls, which CleanUpDevice ignores.
                    CleanUpDevice(deviceToBeCleanedUp);
                }
            }
        }

        private static void CleanUpDeviceList(IEnumerable<IPlayToDevice> devices)
        {
            foreach (IPlayToDevice dev in devices)
            {
                // Each device gets its own background work item, so a slow detach holds up neither
                // the others nor the caller. The foreach variable is fresh on each pass, so each
                // item gets its own device.
                SimpleTaskThreadPool.QueueUserWorkItem("DLNA CleanUpDevice", () => CleanUpDevice(dev), true);
            }
        }

        /// <summary>
        /// Detaches first, then disposes; each step is skipped when the object lacks that
        /// interface, and a null device does nothing.
        /// </summary>
        private static void CleanUpDevice(IPlayToDevice dev)
        {
            IPlayToInterfaceWrapper disconnectableDevice = dev as IPlayToInterfaceWrapper;
            if (disconnectableDevice != null)
            {
                disconnectableDevice.DisconnectAndDisposeInnerObject();
            }

            IDisposable disposableDevice = dev as IDisposable;
            if (disposableDevice != null)
            {
                disposableDevice.Dispose();
            }
        }

        #endregion
    }
}
