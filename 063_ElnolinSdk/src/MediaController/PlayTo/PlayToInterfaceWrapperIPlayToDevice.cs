/*
 * Wraps an IPlayToDevice so callers can keep holding it after the underlying device is detached:
 * each live member reads the inner object under one lock and returns false, null or the last
 * cached name once it is gone. Device id and model description are copied once in the constructor.
 * GetPlayToController hands out one controller wrapper per device, kept by weak reference.
 * DisconnectAndDisposeInnerObject clears both references at once, then detaches and disposes the
 * controller and the device on a background work item.
 */
using System;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Helper;

namespace MediaController.PlayTo
{
    public class PlayToInterfaceWrapperIPlayToDevice : IPlayToDevice, IPlayToInterfaceWrapper
    {
        #region Private variables

        private IPlayToDevice m_innerObject;
        /// <summary>
        /// Weak, so the wrapper does not keep the controller alive; once callers drop it and it is
        /// collected, GetPlayToController builds a new one.
        /// </summary>
        private WeakReference m_deviceController;
        private static int id = 0;
        private int myId = ++id;
        /// <summary>
        /// Guards m_innerObject and m_deviceController, which DisconnectAndDisposeInnerObject
        /// clears while other threads may be reading them.
        /// </summary>
        private object m_lockObject = new object();
        /// <summary>
        /// Returned by DeviceName once the inner device is gone.
        /// </summary>
        private string m_lastDeviceName;
        private bool isSupportMP3;
        private bool isSupportMKV;

        #endregion

        #region Constructors and destructor

        public PlayToInterfaceWrapperIPlayToDevice(IPlayToDevice innerObject)
        {
            if (innerObject == null)
            {
                throw new ArgumentNullException("innerObject");
            }

            m_innerObject = innerObject;

            // No locking: constant after constructor
            DeviceId = m_innerObject.DeviceId;
            m_lastDeviceName = m_innerObject.DeviceName;
            ModelDescription = m_innerObject.ModelDescription;
            SupportMKV = m_innerObject.SupportMKV;
            SupportMP3 = m_innerObject.SupportMP3;
        }

        #endregion

        #region Implementation of IPlayToInterfaceWrapper

        /// <summary>
        /// Disconnect device controller and IPlayToDevice object.
        /// </summary>
        public void DisconnectAndDisposeInnerObject()
        {
            IPlayToDevice innerObject;
            WeakReference w;

            // Both references are taken and cleared in one locked step. Every member that checks
            // for null afterwards sees the detached state, and the old objects are reached only
            // through the locals handed to the background item.
            lock (m_lockObject)
            {
                innerObject = m_innerObject;
                m_innerObject = null;
                w = m_deviceController;
                m_deviceController = null;
            }

            // cleanup in background thread
            SimpleTaskThreadPool.QueueUserWorkItem("DLNA PlayToInterfaceWrapperIPlayToDevice.DisconnectAndDispose", () => DisconnectAndDisposeInnerObject(innerObject, w), true);
        }

        /// <summary>
        /// Uses the references captured before they were cleared. The controller is detached and
        /// disposed first, then the device; a controller that was already collected, or an object
        /// lacking either interface, simply skips that step.
        /// </summary>
        private static void DisconnectAndDisposeInnerObject(IPlayToDevice innerObject, WeakReference deviceController)
        {
            if (deviceController != null)
            {
                IPlayToInterfaceWrapper disconnectableDeviceController = deviceController.Target as IPlayToInterfaceWrapper;
                if (disconnectableDeviceController != null)
                {
                    disconnectableDeviceController.DisconnectAndDisposeInnerObject();
                }

                IDisposable disposableDeviceController = deviceController.Target as IDisposable;
                if (disposableDeviceController != null)
                {
                    disposableDeviceController.Dispose();
                }
                deviceController = null;
            }

            IPlayToInterfaceWrapper disconnectableInnerObject = innerObject as IPlayToInterfaceWrapper;
            if (disconnectableInnerObject != null)
            {
                disconnectableInnerObject.DisconnectAndDisposeInnerObject();
            }

            IDisposable disposableInnerObject = innerObject as IDisposable;
            if (disposableInnerObject != null)
            {
                disposableInnerObject.Dispose();
            }
            innerObject = null;
        }

        #endregion

        #region Overrides of Object

        public override string ToString()
        {
            return GetType().Name + " " + DebugHelper.DebugString(m_innerObject);
        }

        #endregion

        #region Implementation of IPlayToDevice

        public string DeviceId
        {
            get;
            private set;
        }

        /// <summary>
        /// False once detached, so the plugin wrapper's device list never treats a detached wrapper
        /// as online.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.IsOnline;
                }
            }
        }

        public string DeviceName
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject != null)
                    {
                        // Refreshed on each read while attached, so after detaching the name is
                        // the last one read, or the constructor's value.
                        m_lastDeviceName = m_innerObject.DeviceName;
                    }

                    return m_lastDeviceName;
                }
            }
        }

        public string ModelDescription
        {
            get;
            private set;
        }

        public bool SupportMP3
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.SupportMP3;
                }
            }
            set
            {
                if (isSupportMP3 != value)
                {
                    isSupportMP3 = value;
                }
            }
        }

        public bool SupportMKV
        {
            get
            {
                lock (m_lockObject)
                {
                    if (m_innerObject == null)
                    {
                        return false;
                    }
                    return m_innerObject.SupportMKV;
                }
            }
            set
            {
                if (isSupportMKV != value)
                {
                    isSupportMKV = value;
                }
            }
        }

        public bool CanPlayTo(MediaKind mediaKind)
        {
            lock (m_lockObject)
            {
                if (m_innerObject == null)
                {
                    // False for every media kind after detaching.
                    return false;
                }
                return m_innerObject.CanPlayTo(mediaKind);
            }
        }

        public MediaController.PlayTo.IPlayToDeviceController GetPlayToController()
        {
            lock (m_lockObject)
            {
                if (m_innerObject == null)
                {
                    // Null after detaching, so callers must allow for there being no controller.
                    return null;
                }

                // The controller of a device stays the same during the whole life.
                var controller = m_deviceController != null ? m_deviceController.Target as IPlayToDeviceController : null;
                // Rebuilt when none exists yet or the last one was collected. For example, two
                // calls made while a caller still holds the first result return the same instance,
                // but a call after collection wraps the inner device's controller again.
                if (controller == null)
                {
                    controller = new PlayToInterfaceWrapperIPlayToDeviceController(m_innerObject.GetPlayToController());
                    if (controller != null)
                    {
                        m_deviceController = new WeakReference(controller);
                    }
                }

                return controller;
            }
        }

        #endregion
    }
}
