/*
 * Subscribes to change events for one device schema through the COM data services layer and turns
 * each pushed event into a .NET event. Start opens the schema's root URI as a directory, gets an
 * event-subscription accessor from it and registers this object as the event queue for the whole
 * subtree. The temporary COM objects are then released, and only the returned subscription is kept
 * until Stop. The connector pushes events through PushEvent into OnEvent: mount, plug and add
 * events and their opposites become DeviceChanged, file create, delete, modify and move become
 * FileChanged, and any other type is dropped.
 */
using System;
using System.Runtime.InteropServices;
using Ellemex.Framework.MediaLibrary.Helper;
using NMDataServicesLib;
using NMCoFoundationLib;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Ellemex.Library;


namespace Ellemex.DeviceMonitorLib
{
    /// <summary>Provides a device change monitor for a device schema.</summary>
    public class DeviceMonitor : INMCFEventQueue
    {
        /// <summary>
        /// Set once by the constructor; DeviceRootUri is derived from it on every read.
        /// </summary>
        public string DeviceSchema { get; private set; }

        public event EventHandler<DeviceChangedEventArgs> DeviceChanged;
        public event EventHandler<FileChangedEventArgs> FileChanged;

        /// <summary>
        /// Non-null only between a successful Start and the next Stop, which clears it so the
        /// monitor can be started again.
        /// </summary>
        NMCoFoundationLib.INMCFEventSubscription eventSubscription;

        /// <summary>
        /// Start listening for device changed events
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Start()
        {
            // A second Start without Stop trips this assertion, and the null check below also
            // keeps the first subscription from being replaced.
            Trace.Assert(eventSubscription == null);

            INMDSDirectory directory = null;
            INMDSSubscribeEvents subscribeEvents = null;
            // Any failure while opening or subscribing is traced and swallowed, so
            // eventSubscription stays null and the monitor simply raises no events.
            try
            {
                if (eventSubscription == null)
                {
                    directory = Ellemex.Framework.SmmBasics.UriAccessFactory.OpenUriAs<NMDataServicesLib.INMDSDirectory>(this.DeviceRootUri);
                    if (directory != null)
                    {
                        subscribeEvents = Ellemex.Framework.SmmBasics.UriAccessFactory.GetAccessorForId<NMDataServicesLib.INMDSSubscribeEvents>(directory, null);
                        if (subscribeEvents != null)
                        {
                            eventSubscription = subscribeEvents.SubscribeEvents((NMCoFoundationLib.INMCFEventQueue)this, null, NMDataServicesLib.SUBSCRIBE_EVENT_FLAGS.SUBSCRIBE_EVENT_FLAG_INCLUDE_SUBTREE);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
            finally
            {
                // The directory and accessor are only needed to create the subscription, so they
                // are released whether or not subscribing worked. IsComObject is checked because
                // FinalReleaseComObject throws ArgumentException for a non-COM object.
                if (directory != null && Marshal.IsComObject(directory))
                {
                    Marshal.FinalReleaseComObject(directory);
                }
                if (subscribeEvents != null && Marshal.IsComObject(subscribeEvents))
                {
                    Marshal.FinalReleaseComObject(subscribeEvents);
                }
            }
        }

        /// <summary>
        /// Stop listening for device changed events
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Stop()
        {
            if (eventSubscription != null)
            {
                try
                {
                    // An Unsubscribe failure is only traced; the field is still cleared below, so
                    // repeated Stop calls do nothing.
                    eventSubscription.Unsubscribe();
                }
                catch(Exception exception)
                {
                    MHStackTrace.Instance.Trace(exception);                     
                }
                eventSubscription = null;
            }
        }

        /// <summary>Creates a device monitor for a device schema.</summary>
        /// <param name="schema">Device schema name.</param>
        public DeviceMonitor(string schema)
        {
            DeviceSchema = schema;
        }

        /// <summary>Gets URI for root folder.</summary>
        public Uri DeviceRootUri
        {
            get { return new Uri(DeviceSchema + Uri.SchemeDelimiter); }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        void OnEvent(INMCFEvent pEvent)
        {
            try
            {
                using (Ellemex.Framework.SmmBasics.Profiler.CreateSample("DeviceMonitor.OnEvent"))
                {
                    INMCFGenericEvent genericEvent = pEvent as INMCFGenericEvent;
                    if (genericEvent != null)
                    {
                        // The parameters are read with "as string", so a missing or non-string
                        // value becomes null instead of throwing.
                        string deviceUri = genericEvent.GetParameter("NMDevS_EventContext_Uri") as string;
                        string id = genericEvent.GetParameter("NMDevS_EventContext_SerialNumber") as string;
                        string name = genericEvent.GetParameter("NMDevS_EventContext_FriendlyName") as string;
                        string filePath = genericEvent.GetParameter("NMDevS_EventContext_Path") as string;

                        // This direct unboxing cast has no fallback: a missing event type throws,
                        // the outer catch traces it, and the event is lost.
                        DeviceConnectorLib.NMDevS_EVENT_TYPE devEventType = (DeviceConnectorLib.NMDevS_EVENT_TYPE)genericEvent.GetParameter("NMDevS_EventContext_EventType");

                        Trace.TraceInformation(string.Format(System.Globalization.CultureInfo.CurrentCulture, "DeviceMonitor: devEventType == {0}, deviceUri == {1},  filePath = {2}", devEventType, deviceUri, filePath));

                        // is the event for a device mounting/unmounting?
                        if (devEventType == DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceMounted ||
                            devEventType == DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceUnmounted ||
                            devEventType == DeviceConnectorLib.NMDevS_EVENT_TYPE.DevicePlugged ||
                            devEventType == DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceUnplugged ||
                            devEventType == DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceAdded ||
                            devEventType == DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceRemoved)
                        {
                            // A device event without its own path uses the device URI as its
                            // volume URI as well. A null deviceUri makes new Uri throw, and the
                            // event is dropped by the outer catch.
                            if (string.IsNullOrEmpty(filePath))
                            {
                                filePath = deviceUri;
                            }

                            DeviceChangedEventArgs dcea = new DeviceChangedEventArgs()
                                {
                                    DeviceState = devEventType,
                                    DeviceName = name,
                                    DeviceId = id,
                                    DeviceUri = new Uri(deviceUri),
                                    DeviceVolumeUri = new Uri(filePath)
                                };

                            EventHandler<DeviceChangedEventArgs> eventHandler = DeviceChanged;
                            if (eventHandler != null)
                            {
                                // BeginInvoke hands the event to the thread pool, so subscribers
                                // never block the connector's thread. It works only for a
                                // single-subscriber delegate, so each subscriber is queued on its own.
                                foreach (EventHandler<DeviceChangedEventArgs> handler in eventHandler.GetInvocationList())
                                {
                                    handler.BeginInvoke(this, dcea, null, null);
                                }
                            }
                        }
                        //is the event for a device content change ?
                        else if (devEventType == DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceFileCreate ||
                            devEventType == DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceFileDelete ||
                            devEventType == DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceFileModified ||
                            devEventType == DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceFileMove)
                        {

                            // File events need a path; without one they are only traced, and no
                            // FileChanged is raised.
                            if (!string.IsNullOrEmpty(filePath))
                            {
                                FileChangedEventArgs fcea = new FileChangedEventArgs()
                                    {
                                        FileState = devEventType,
                                        FilePath = filePath
                                    };

                                if (devEventType == DeviceConnectorLib.NMDevS_EVENT_TYPE.DeviceFileMove)
                                {
                                    // Only moves carry a destination, so NewFilePath stays null
                                    // for create, delete and modify.
                                    fcea.NewFilePath = genericEvent.GetParameter("NMDevS_EventContext_NewPath") as string;
                                }

                                EventHandler<FileChangedEventArgs> eventHandler = FileChanged;
                                if (eventHandler != null)
                                {
                                    // Every subscriber receives the same fcea instance, so a
                                    // property one handler sets is visible to the others.
                                    foreach (EventHandler<FileChangedEventArgs> handler in eventHandler.GetInvocationList())
                                    {
                                        handler.BeginInvoke(this, fcea, null, null);
                                    }
                                }
                            }
                            else
                            {
                                Trace.TraceInformation("DeviceMonitor.OnEvent file path is null.");
                            }
                        }
                    }
                }
            }
            catch(Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }

        #region INMCFEventQueue members

        /// <summary>
        /// This object only accepts pushed events. A caller that polls, peeks, waits or switches
        /// the blocking mode gets NotSupportedException.
        /// </summary>
        bool INMCFEventQueue.GetNonBlockingMode()
        {
            throw new NotSupportedException();
        }

        bool INMCFEventQueue.HasEvents()
        {
            throw new NotSupportedException();
        }

        INMCFEvent INMCFEventQueue.PeekEvent()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Push delivery is the only supported path into OnEvent.
        /// </summary>
        void INMCFEventQueue.PushEvent(INMCFEvent pEvent)
        {
            OnEvent(pEvent);
        }

        void INMCFEventQueue.SetNonBlockingMode(bool vbNonBLockingMode)
        {
            throw new NotSupportedException();
        }

        INMCFEvent INMCFEventQueue.WaitEvent(int nTimeOutMillis)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
