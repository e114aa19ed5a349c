/*
 * Wraps a transcoder that is reached through COM so callers can queue timelines, choose an output
 * profile for each one, run the job on a thread-pool thread, and then poll its progress and error
 * code or cancel it. MyTranscoder collects MyTranscoderItemTimeline items and keeps their settings
 * until StartTranscoder runs. The worker thread then creates the manager and transcoder, lets each
 * item add itself, and starts the job. After that it polls every 200 ms for cancellation, drains
 * the event queue, and copies progress and error code under a shared lock. Named events from the
 * transcoder are pushed again to every registered subscriber queue, each with that subscriber's
 * context. Callers are expected to add timelines, set the profile and file name by the returned
 * index, and set the target folder before calling StartTranscoder.
 */
using Ellemex.Framework.MediaLibrary.Helper;
using NMCoFoundationLib;
using NMTTranscoderLib;
using Elnolin.DataModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Elnolin.Helper
{
    /// <summary>
    /// Arguments for the transcoder end event.
    /// </summary>
    public class TranscoderEventEventArgs : EventArgs
    {
        /// <summary>
        /// The member refers to the backing field of the property Name.
        /// </summary>
        private string name = null;

        /// <summary>
        /// The member refers to the backing field of the property Target.
        /// </summary>
        private Uri target = null;

        /// <summary>
        /// The member refers to the backing field of the property ErrorCode.
        /// </summary>
        private NMT_ErrorCode errorCode = NMT_ErrorCode.NMTEC_NoError;

        /// <summary>
        /// Initializes a new instance of the TranscoderEventEventArgs class.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        /// <param name="code">The error code.</param>
        /// <param name="currentTarget">The current target.</param>
        internal TranscoderEventEventArgs(string eventName, NMT_ErrorCode code, Uri currentTarget)
        {
            this.name = eventName;
            this.target = currentTarget;
            this.errorCode = code;
        }

        /// <summary>
        /// Gets the name of the event.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets the uri of the target video.
        /// </summary>
        public Uri Target
        {
            get { return this.target; }
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public NMT_ErrorCode ErrorCode
        {
            get { return this.errorCode; }
        }
    }

    /// <summary>
    /// Holds one timeline with its profile and output file name; nothing reaches a transcoder until
    /// AddToTranscoder is called on the worker thread.
    /// </summary>
    public class MyTranscoderItemTimeline : IMyTranscoderItem
    {
        private NEE.INeTimeline m_timeline = null;
        private NMTTranscoderLib.INMTranscoderProfileGeneric m_profile = null;
        private string m_fileName = null;

        public MyTranscoderItemTimeline(NEE.INeTimeline timeline)
        {
            m_timeline = timeline;
        }

        public void SetProfile(NMTTranscoderLib.INMTranscoderProfileGeneric profile)
        {
            m_profile = profile;
        }

        public void SetOutputFileName(string fileName)
        {
            m_fileName = fileName;
        }

        public void AddToTranscoder(NMTTranscoderLib.INMTranscoder transcoder)
        {
            // The order matters: the effects path is set first, then the timeline is added, and
            // the index the transcoder returns is used for the file name and profile, so that
            // index belongs to the transcoder and not to MyTranscoder's list.
            TranscoderHelpers.SetNeeEffectsBasePath(transcoder, "Effect//Effects");
            int index = TranscoderHelpers.AddTimeline(transcoder, m_timeline);
            TranscoderHelpers.SetOutputFileName(transcoder, index, m_fileName);
            TranscoderHelpers.SetGenericProfile(transcoder, index, m_profile);
        }
    }

    /// <summary>
    /// Handle returned by MyTranscoder.SubscribeForEvents; it stores the removal delegate for one
    /// registration along with the queue and context it was created with.
    /// </summary>
    public class MyTranscoderEventSubscription : INMCFEventSubscription
    {
        public delegate void UnsubscribeFunction();

        private UnsubscribeFunction m_funcUnsubscribe = null;
        private int m_index = -1;
        private INMCFEventQueue m_queue = null;
        private INMCFEventContext m_context = null;

        public MyTranscoderEventSubscription(UnsubscribeFunction funcUnscubscribe, int index, INMCFEventQueue queue, INMCFEventContext context)
        {
            m_funcUnsubscribe = funcUnscubscribe;
            m_index = index;
            m_queue = queue;
            m_context = context;
        }

        /// <summary>
        /// The finalizer also removes the registration, so a handle that is dropped without
        /// Unsubscribe is cleaned up, but only whenever garbage collection runs.
        /// </summary>
        ~MyTranscoderEventSubscription()
        {
            Unsubscribe();
        }

        public INMCFEventContext GetContext()
        {
            return m_context;
        }

        public INMCFEventQueue GetQueue()
        {
            return m_queue;
        }

        public void Unsubscribe()
        {
            // Clearing the delegate after the call makes later calls, such as the finalizer after
            // an explicit Unsubscribe, do nothing.
            if (m_funcUnsubscribe != null)
            {
                m_funcUnsubscribe();
                m_funcUnsubscribe = null;
            }
        }
    };

    public class MyTranscoder : IMyTranscoder
    {
        private List<IMyTranscoderItem> m_items = new List<IMyTranscoderItem>();
        private string m_targetFolder = null;
        private string m_transcoderType = null;
        /// <summary>
        /// Both events start signalled, so CancelTranscoder called before any start returns at once
        /// instead of blocking.
        /// </summary>
        private System.Threading.ManualResetEvent m_cancelEvent = new System.Threading.ManualResetEvent(true);
        private System.Threading.ManualResetEvent m_transcoderTaskFinishedEvent = new System.Threading.ManualResetEvent(true);
        /// <summary>
        /// Progress and error code are written by the worker thread and read by GetProgress and
        /// GetErrorCode, always under m_lockData.
        /// </summary>
        private double m_progress = 0;
        private NMT_ErrorCode m_errorCode = NMT_ErrorCode.NMTEC_NoError;
        private object m_lockData = new object();
        /// <summary>
        /// Maps each subscription index to the queue that receives forwarded events and the context
        /// attached to them.
        /// </summary>
        private Dictionary<int, Tuple<INMCFEventQueue, INMCFEventContext>> m_subscriptions = new Dictionary<int, Tuple<INMCFEventQueue, INMCFEventContext>>();

        public MyTranscoder(string type)
        {
            m_transcoderType = type;
        }

        #region IMyTranscoder Members

        public INMCFEventSubscription SubscribeForEvents(INMCFEventQueue queue, INMCFEventContext context)
        {
            // next index above all in use
            int index = m_subscriptions.Keys.DefaultIfEmpty(0).Max() + 1;

            m_subscriptions.Add(index, new Tuple<INMCFEventQueue, INMCFEventContext>(queue, context));

            // The lambda captures the index as an argument, so each handle removes only its own
            // entry.
            Func<int, MyTranscoderEventSubscription.UnsubscribeFunction> funcCreateUnsubscriber =
                (int index1) => () =>
                    {
                        m_subscriptions.Remove(index1);
                    };

            MyTranscoderEventSubscription.UnsubscribeFunction funcUnsubscribe = funcCreateUnsubscriber(index);
            return new MyTranscoderEventSubscription(funcUnsubscribe, index, queue, context);
        }

        public void Unsubscribe(int index)
        {
            // Unknown indices are ignored.
            if (m_subscriptions.ContainsKey(index))
                m_subscriptions.Remove(index);
        }

        public void SetTargetFolder(string folder)
        {
            m_targetFolder = folder;
        }
        public void RemoveAllTimelines()
        {
            m_items.Clear();
        }

        public int AddTimeline(NEE.INeTimeline timeline)
        {
            // The returned index is the item's position in m_items, which SetProfile and
            // SetOutputFileName use; RemoveAllTimelines resets it to 0.
            int index = m_items.Count();
            m_items.Add(new MyTranscoderItemTimeline(timeline));
            return index;
        }

        public void SetProfile(int index, TranscoderTargetFormat targetFormat, TimelineVideoFormat timelineVideoFormat, bool hardwareAcceleration)
        {
            // Any failure, including an index outside m_items, is traced and swallowed, and the
            // item keeps its earlier profile.
            try
            {
                INMTranscoderProfileGeneric profile = null;
                switch (targetFormat)
                {
                    case TranscoderTargetFormat.WMV:
                        profile = TranscoderHelpers.CreateWmvProfile(timelineVideoFormat);
                        break;
                    case TranscoderTargetFormat.AVC:
                    case TranscoderTargetFormat.AVI:
                    case TranscoderTargetFormat.MPEG4:
                    case TranscoderTargetFormat.MKV:
                        profile = TranscoderHelpers.CreateEllemexDigitalProfile(targetFormat,timelineVideoFormat, hardwareAcceleration);
                        break;
                    case TranscoderTargetFormat.MPEG2:
                        profile = TranscoderHelpers.CreateMpeg2Profile(timelineVideoFormat);
                        break;
                    default:
                        // Formats not listed above fall back to an AVC profile.
                        profile = TranscoderHelpers.CreateEllemexDigitalProfile(TranscoderTargetFormat.AVC, timelineVideoFormat, hardwareAcceleration);
                        break;
                }

                m_items[index].SetProfile(profile);
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        public void SetOutputFileName(int index, string fileName)
        {
            // Unlike SetProfile, an index outside m_items throws to the caller here.
            m_items[index].SetOutputFileName(fileName);
        }
        public void StartTranscoder()
        {
            // Both events are reset before work is queued, so an earlier cancel does not stop the
            // new run and CancelTranscoder blocks until this run ends.
            m_cancelEvent.Reset();
            m_transcoderTaskFinishedEvent.Reset();

            // The caller blocks until the transcoder has started or setup has failed; the worker's
            // finally also sets this event so the caller is released on failure.
            ManualResetEvent startedEvent = new ManualResetEvent(false);
            ThreadPool.QueueUserWorkItem
                (
                    (o) =>
                    {
                        INMTranscoderManager manager = null;
                        INMTranscoder transcoder = null;
                        // The queue is created before the try block so the outer finally can
                        // release it.
                        INMCFEventQueue eventQueue = new NMCFEventQueueClass();
                        INMCFEventSubscription eventSubscription = null;
                        try
                        {
                            try
                            {
                                manager = new NMTranscoderManagerOutProcClass();
                                transcoder = manager.CreateTranscoder(m_transcoderType);
                                eventSubscription = transcoder.SubscribeForEvents(eventQueue, null);

                                foreach (IMyTranscoderItem item in m_items)
                                {
                                    item.AddToTranscoder(transcoder);
                                    // The target folder is applied again after each item is added.
                                    TranscoderHelpers.SetTargetFolder(transcoder, m_targetFolder);
                                }
                                transcoder.StartTranscoder();
                                startedEvent.Set();

                                bool finished = false;
                                while (!finished)
                                {
                                    // The 200 ms timeout doubles as the polling interval; once
                                    // cancel is set, this returns true on every pass, so
                                    // CancelTranscoder is called on each pass until completion is
                                    // seen.
                                    if (m_cancelEvent.WaitOne(TimeSpan.FromMilliseconds(200)))
                                        transcoder.CancelTranscoder();

                                    while (eventQueue.HasEvents())
                                    {
                                        INMCFNamedEvent namedEvent = eventQueue.PeekEvent() as INMCFNamedEvent;
                                        if (namedEvent != null)
                                        {
                                            string strEventName = namedEvent.GetName();
                                            // On the completion event, the final progress and
                                            // error code are stored and the loop is marked to end
                                            // after this drain.
                                            if (strEventName == "NMT.Event.Completed..{BDE258F5-69B5-4157-B3A5-91047DC7C6F1}")
                                            {
                                                lock (m_lockData)
                                                {
                                                    m_progress = TranscoderHelpers.GetProgress(transcoder);
                                                    m_errorCode = TranscoderHelpers.GetErrorCode(transcoder);
                                                }
                                                finished = true;
                                            }

                                            // Every named event, including completion, is
                                            // forwarded to subscribers.
                                            ForwardNamedEventToSubscribers(strEventName);
                                        }
                                    }
                                    // State is refreshed on every pass, so GetProgress sees
                                    // updates even when no event arrived.
                                    lock (m_lockData)
                                    {
                                        m_progress = TranscoderHelpers.GetProgress(transcoder);
                                        m_errorCode = TranscoderHelpers.GetErrorCode(transcoder);
                                    }
                                }
                            }
                            finally
                            {
                                // Unsubscribe failures are traced here so that the COM release in
                                // the outer finally still runs.
                                if (eventSubscription != null)
                                {
                                    try
                                    {
                                        eventSubscription.Unsubscribe();
                                    }
                                    catch (Exception ex)
                                    {
                                        MHStackTrace.Instance.Trace(ex);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // On any setup or loop failure, the error code is set to
                            // NMTEC_UnknownVideoFormat and subscribers receive the completion
                            // event, so anyone waiting for it is released.
                            MHStackTrace.Instance.Trace(e);
                            lock (m_lockData)
                            {
                                m_errorCode = NMT_ErrorCode.NMTEC_UnknownVideoFormat;
                            }
                            ForwardNamedEventToSubscribers("NMT.Event.Completed..{BDE258F5-69B5-4157-B3A5-91047DC7C6F1}");
                            Trace.TraceError(e.Message);                            
                        }
                        finally
                        {
                            // Each COM object that was created is released explicitly instead of
                            // waiting for garbage collection.
                            if (manager != null && Marshal.IsComObject(manager))
                                Marshal.ReleaseComObject(manager);
                            if (eventSubscription != null && Marshal.IsComObject(eventSubscription))
                                Marshal.ReleaseComObject(eventSubscription);
                            if (eventQueue != null && Marshal.IsComObject(eventQueue))
                                Marshal.ReleaseComObject(eventQueue);
                            if (transcoder != null && Marshal.IsComObject(transcoder))
                            {
                                Marshal.ReleaseComObject(transcoder);
                                transcoder = null;
                            }
                            // The finished event is set after the releases, so CancelTranscoder
                            // returns only once cleanup is done.
                            m_transcoderTaskFinishedEvent.Set();
                            startedEvent.Set();
                        }

                    }
                );

            // StartTranscoder returns only after the worker signals either a started transcoder or
            // a finished failure.
            startedEvent.WaitOne();
        }

        /// <summary>
        /// A separate generic event is created for each subscriber so that each one carries that
        /// subscriber's own context.
        /// </summary>
        private void ForwardNamedEventToSubscribers(string strEventName)
        {
            foreach(var sub in m_subscriptions.Values)
            {
                INMCFGenericEvent transcoderEvent = new NMCFGenericEventClass();
                transcoderEvent.SetEventName(strEventName);
                transcoderEvent.SetContext(sub.Item2);
                sub.Item1.PushEvent(transcoderEvent);
            }
        }

        public void CancelTranscoder()
        {
            // Signals the worker's polling loop and then blocks until the worker's finally has
            // run; if no run is active, the event is already set.
            m_cancelEvent.Set();
            m_transcoderTaskFinishedEvent.WaitOne();
        }

        public double GetProgress()
        {
            // Locks so the value is read consistently with the worker's paired writes.
            lock (m_lockData)
                return m_progress;
        }

        public NMT_ErrorCode GetErrorCode()
        {
            lock (m_lockData)
                return m_errorCode;
        }
        #endregion
    }
}
