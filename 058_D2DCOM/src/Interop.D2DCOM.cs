/*
 * Managed bindings for a COM controller and its outgoing event interface: an imported coclass
 * whose extern methods and events forward to the COM object, several value enums, and the plumbing
 * that delivers COM events to .NET delegates. The event provider holds the container only weakly
 * and finds the connection point on the first subscription. For each handler added, it advises a
 * fresh sink helper, and each sink helper forwards its one callback kind to the delegate it holds.
 * Removing the last subscription unadvises it, releases the connection point and clears the list,
 * so a later add starts over through Init.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


#pragma warning disable 1591

namespace D2DCOM
{
    /// <summary>
    /// COM-visible sink that the connection point calls back on. Each instance is advised
    /// separately and holds one cookie, and every add method in the event provider fills exactly
    /// one of its delegate fields, so a helper answers a single event kind and ignores the rest.
    /// With ClassInterfaceType.None, COM reaches it only through the events interface it
    /// implements.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
	public sealed class _ID2DControllerEvents_SinkHelper : _ID2DControllerEvents
    {
        /// <summary>
        /// One slot per callback kind. The event provider searches these fields by kind when
        /// removing, so a helper is matched only on the field its add method filled.
        /// </summary>
        public _ID2DControllerEvents_OnSourceDetectedEventHandler m_OnSourceDetectedDelegate;
        public _ID2DControllerEvents_OnSourceItemEventHandler m_OnSourceItemDelegate;
        public _ID2DControllerEvents_OnFatalErrorEventHandler m_OnFatalErrorDelegate;
        public _ID2DControllerEvents_OnProgressEventHandler m_OnProgressDelegate;
        public _ID2DControllerEvents_OnTargetChangedEventHandler m_OnTargetChangedDelegate;
        public _ID2DControllerEvents_OnMetadataArrivalEventHandler m_OnMetadataArrivalDelegate;
        public _ID2DControllerEvents_OnMetadataMismatchEventHandler m_OnMetadataMismatchDelegate;
        public _ID2DControllerEvents_OnMetadataNoMatchEventHandler m_OnMetadataNoMatchDelegate;
        public _ID2DControllerEvents_OnMetadataQueryStartEventHandler m_OnMetadataQueryStartDelegate;

        /// <summary>
        /// Cookie returned by IConnectionPoint.Advise for this helper. The remove methods pass it
        /// back to Unadvise, so it must stay the value Advise produced for this same helper.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Every callback follows this pattern: if no delegate of this kind is set, the call
        /// returns without doing anything. Since each helper carries one delegate, the other eight
        /// callbacks on it fall through silently.
        /// </summary>
        public void OnSourceDetected(SourceType sourceType, int value)
        {
            if (m_OnSourceDetectedDelegate != null)
            {
                m_OnSourceDetectedDelegate(sourceType, value);
            }
        }

        public void OnSourceItem(D2DSourceItem item, int value)
        {
            if (m_OnSourceItemDelegate != null)
            {
                m_OnSourceItemDelegate(item, value);
            }
        }

        public void OnFatalError(ErrorCode errorCode)
        {
            if (m_OnFatalErrorDelegate != null)
            {
                m_OnFatalErrorDelegate(errorCode);
            }
        }

        /// <summary>
        /// Passes the progress value and detail object to the handler unchanged; nothing here
        /// checks their range or whether they are null.
        /// </summary>
        public void OnProgress(float progress, IProgressDetail detail)
        {
            if (m_OnProgressDelegate != null)
            {
                m_OnProgressDelegate(progress, detail);
            }
        }

        /// <summary>
        /// The state flag and target are passed through as received; what the flag means is left to
        /// the handler.
        /// </summary>
        public void OnTargetChanged(bool state, D2DTarget target)
        {
            if (m_OnTargetChangedDelegate != null)
            {
                m_OnTargetChangedDelegate(state, target);
            }
        }

        /// <summary>
        /// The metadata callbacks with no parameters only signal that something happened, so the
        /// handler receives no data.
        /// </summary>
        public void OnMetadataArrival()
        {
            if (m_OnMetadataArrivalDelegate != null)
            {
                m_OnMetadataArrivalDelegate();
            }
        }

        public void OnMetadataMismatch(IDiskInfos diskInfos)
        {
            if (m_OnMetadataMismatchDelegate != null)
            {
                m_OnMetadataMismatchDelegate(diskInfos);
            }
        }

        public void OnMetadataNoMatch()
        {
            if (m_OnMetadataNoMatchDelegate != null)
            {
                m_OnMetadataNoMatchDelegate();
            }
        }

        public void OnMetadataQueryStart()
        {
            if (m_OnMetadataQueryStartDelegate != null)
            {
                m_OnMetadataQueryStartDelegate();
            }
        }
		
		/// <summary>
		/// Internal, so only this assembly creates helpers; the explicit zero and null values leave
		/// a new helper unadvised and with no handler until an add method fills them.
		/// </summary>
		internal _ID2DControllerEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnSourceDetectedDelegate = null;
            m_OnSourceItemDelegate = null;
            m_OnFatalErrorDelegate = null;
            m_OnProgressDelegate = null;
            m_OnTargetChangedDelegate = null;
            m_OnMetadataArrivalDelegate = null;
            m_OnMetadataMismatchDelegate = null;
            m_OnMetadataNoMatchDelegate = null;
            m_OnMetadataQueryStartDelegate = null;
        }
    }


    sealed partial class _ID2DControllerEvents_EventProvider : _ID2DControllerEvents_Event, IDisposable
    {
        /// <summary>
        /// Holds the COM object that exposes the connection point without keeping it alive, so the
        /// provider does not extend the controller's lifetime.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;

        /// <summary>
        /// Sink helpers that are currently advised, in the order they were added. It is null until
        /// Init runs and again after the last handler is removed, and the remove methods treat null
        /// as "nothing subscribed".
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Connection point for the events interface, found lazily. Being null is what makes an add
        /// method call Init, so this field and the helper list are set and cleared together.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Finds the events connection point on the container and starts an empty helper list. It
        /// runs only from an add method under the lock, whenever the connection point is null.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pointObject = null;
            // Interface ID of the outgoing events interface, which FindConnectionPoint uses to
            // pick the matching connection point on the container.
            Guid eventsGuid = new Guid("{D0272041-7C01-4E08-AF0C-6260020598E3}");
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref eventsGuid, out pointObject);
            m_ConnectionPoint = pointObject;
            // A new list is created on every Init, so if Init runs again after a full teardown, no
            // stale helpers from earlier subscriptions carry over.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Every add method follows this pattern: find the connection point if needed, advise a new
        /// helper, record its cookie and handler, then keep it in the list. Adding the same handler
        /// twice makes two helpers and two advisements, and the COM object then calls that handler
        /// twice for each event.
        /// </summary>
        public void add_OnSourceDetected(_ID2DControllerEvents_OnSourceDetectedEventHandler handler)
        {
            // The lock on this serializes adds and removes, so Init, Advise and the list update
            // happen as one step against the shared connection point and list.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A fresh helper for each subscription means each handler has its own cookie and
                // can be unadvised on its own.
                _ID2DControllerEvents_SinkHelper sinkHelper = new _ID2DControllerEvents_SinkHelper();
                int cookie = 0;
                // Advise runs before the delegate is stored, so a callback that arrives in between
                // finds the field null and the helper's null check skips it. If Advise throws, the
                // helper never reaches the list.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnSourceDetectedDelegate = handler;
                // Only helpers that were advised successfully are added, so every entry has a
                // cookie that Unadvise can take.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Every remove method follows this pattern: find the first helper whose field of this kind
        /// equals the handler, drop it, unadvise its cookie, and tear down the connection point if
        /// it was the last one. A handler that was never added, or a call made when nothing is
        /// subscribed, changes nothing.
        /// </summary>
        public void remove_OnSourceDetected(_ID2DControllerEvents_OnSourceDetectedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // Count is read before removal and the loop breaks right after the one
                    // RemoveAt, so the stale bound is never used to index past the end.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ID2DControllerEvents_SinkHelper sinkHelper = (_ID2DControllerEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Delegate.Equals compares the target and method, so an equivalent
                        // delegate built again from the same method on the same object still
                        // matches. Only one helper is removed per call, so a handler added twice
                        // needs two removes.
                        if (sinkHelper.m_OnSourceDetectedDelegate != null && sinkHelper.m_OnSourceDetectedDelegate.Equals(handler))
                        {
                            // The helper is taken out of the list before Unadvise, so if Unadvise
                            // throws, the list no longer lists it.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Count is the size before removal, so 1 means the list is now empty.
                            // Example: with two handlers, the first remove sees count 2 and keeps
                            // the connection point; the second sees count 1, releases it and nulls
                            // both fields, so the next add goes through Init again.
                            if (count <= 1)
                            {
                                // Releases the runtime wrapper's reference to the connection point
                                // once no sink is advised on it.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as add_OnSourceDetected, but the handler goes into the OnSourceItem slot,
        /// so only item callbacks reach it.
        /// </summary>
        public void add_OnSourceItem(_ID2DControllerEvents_OnSourceItemEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ID2DControllerEvents_SinkHelper sinkHelper = new _ID2DControllerEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnSourceItemDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Matches only on the OnSourceItem slot, so a helper added for another event is never
        /// removed here, even if it holds an equal delegate.
        /// </summary>
        public void remove_OnSourceItem(_ID2DControllerEvents_OnSourceItemEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ID2DControllerEvents_SinkHelper sinkHelper = (_ID2DControllerEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (sinkHelper.m_OnSourceItemDelegate != null && sinkHelper.m_OnSourceItemDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fatal error subscriptions share the same connection point and list as every other event
        /// kind, so the counts in the remove methods cover all kinds together.
        /// </summary>
        public void add_OnFatalError(_ID2DControllerEvents_OnFatalErrorEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ID2DControllerEvents_SinkHelper sinkHelper = new _ID2DControllerEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnFatalErrorDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// The teardown check counts helpers of all kinds, so the connection point stays alive
        /// while any subscription of any kind remains.
        /// </summary>
        public void remove_OnFatalError(_ID2DControllerEvents_OnFatalErrorEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ID2DControllerEvents_SinkHelper sinkHelper = (_ID2DControllerEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (sinkHelper.m_OnFatalErrorDelegate != null && sinkHelper.m_OnFatalErrorDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a progress subscription; progress values and details flow through the helper to
        /// this handler without changes.
        /// </summary>
        public void add_OnProgress(_ID2DControllerEvents_OnProgressEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ID2DControllerEvents_SinkHelper sinkHelper = new _ID2DControllerEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnProgressDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes one progress subscription, using the same first-match and last-helper teardown
        /// rules as the other remove methods.
        /// </summary>
        public void remove_OnProgress(_ID2DControllerEvents_OnProgressEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ID2DControllerEvents_SinkHelper sinkHelper = (_ID2DControllerEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (sinkHelper.m_OnProgressDelegate != null && sinkHelper.m_OnProgressDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a target change subscription with its own helper and cookie.
        /// </summary>
        public void add_OnTargetChanged(_ID2DControllerEvents_OnTargetChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ID2DControllerEvents_SinkHelper sinkHelper = new _ID2DControllerEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnTargetChangedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes the first matching target change subscription and unadvises only its cookie.
        /// </summary>
        public void remove_OnTargetChanged(_ID2DControllerEvents_OnTargetChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ID2DControllerEvents_SinkHelper sinkHelper = (_ID2DControllerEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (sinkHelper.m_OnTargetChangedDelegate != null && sinkHelper.m_OnTargetChangedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a subscription for the parameterless metadata arrival callback.
        /// </summary>
        public void add_OnMetadataArrival(_ID2DControllerEvents_OnMetadataArrivalEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ID2DControllerEvents_SinkHelper sinkHelper = new _ID2DControllerEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnMetadataArrivalDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes the first matching metadata arrival subscription.
        /// </summary>
        public void remove_OnMetadataArrival(_ID2DControllerEvents_OnMetadataArrivalEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ID2DControllerEvents_SinkHelper sinkHelper = (_ID2DControllerEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (sinkHelper.m_OnMetadataArrivalDelegate != null && sinkHelper.m_OnMetadataArrivalDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a subscription for the metadata mismatch callback, whose handler receives the disk
        /// info collection.
        /// </summary>
        public void add_OnMetadataMismatch(_ID2DControllerEvents_OnMetadataMismatchEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ID2DControllerEvents_SinkHelper sinkHelper = new _ID2DControllerEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnMetadataMismatchDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes the first matching metadata mismatch subscription.
        /// </summary>
        public void remove_OnMetadataMismatch(_ID2DControllerEvents_OnMetadataMismatchEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ID2DControllerEvents_SinkHelper sinkHelper = (_ID2DControllerEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (sinkHelper.m_OnMetadataMismatchDelegate != null && sinkHelper.m_OnMetadataMismatchDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a subscription for the parameterless metadata no-match callback.
        /// </summary>
        public void add_OnMetadataNoMatch(_ID2DControllerEvents_OnMetadataNoMatchEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ID2DControllerEvents_SinkHelper sinkHelper = new _ID2DControllerEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnMetadataNoMatchDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes the first matching metadata no-match subscription.
        /// </summary>
        public void remove_OnMetadataNoMatch(_ID2DControllerEvents_OnMetadataNoMatchEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ID2DControllerEvents_SinkHelper sinkHelper = (_ID2DControllerEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (sinkHelper.m_OnMetadataNoMatchDelegate != null && sinkHelper.m_OnMetadataNoMatchDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a subscription for the parameterless metadata query start callback.
        /// </summary>
        public void add_OnMetadataQueryStart(_ID2DControllerEvents_OnMetadataQueryStartEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ID2DControllerEvents_SinkHelper sinkHelper = new _ID2DControllerEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnMetadataQueryStartDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes the first matching metadata query start subscription; if it was the last helper
        /// of any kind, the connection point is released.
        /// </summary>
        public void remove_OnMetadataQueryStart(_ID2DControllerEvents_OnMetadataQueryStartEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _ID2DControllerEvents_SinkHelper sinkHelper = (_ID2DControllerEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (sinkHelper.m_OnMetadataQueryStartDelegate != null && sinkHelper.m_OnMetadataQueryStartDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only stores the container. The connection point is not looked up until the first handler
        /// is added.
        /// </summary>
        public _ID2DControllerEvents_EventProvider(Object container)
        {
            // The cast throws InvalidCastException right away if the object is not an
            // IConnectionPointContainer, so a wrong container fails at construction and not at the
            // first subscription.
            m_wkConnectionPointContainer = new WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container);
        }

        /// <summary>
        /// Hands teardown to Cleanup, then suppresses finalization so that teardown is not repeated
        /// by the finalizer.
        /// </summary>
        public void Dispose()
        {
            Cleanup();
            GC.SuppressFinalize(this);
        }
    }


	/// <summary>
	/// Zero means unknown, and 1 and 2 name the two ratios; the default value of the enum is
	/// therefore AR_UNKNOWN.
	/// </summary>
	public enum AspectRatioType
    {
        AR_UNKNOWN = 0,
        AR_4_3 = 1,
        AR_16_9 = 2,
    }


	/// <summary>
	/// Numbering starts at 1 with no zero member, so a default AudioFormat value has no name in
	/// this enum.
	/// </summary>
	public enum AudioFormat
    {
        AT_MP3 = 1,
        AT_AIFF = 2,
        AT_WAVE = 3,
        AT_WMA = 4,
        AT_AAC = 5,
        AT_AUDIBLE = 6,
        AT_FLAC = 7,
        AT_OGG = 8,
        AT_MP4 = 9,
        AT_M4A = 10,
        AT_MP2 = 11,
        AT_3GP = 12,
        AT_3GPA = 13,
    }


	/// <summary>
	/// Zero means unknown; the other values pass to and from the COM side as plain integers.
	/// </summary>
	public enum CodecType
    {
        CODEC_UNKNOWN = 0,
        CODEC_MPEG1 = 1,
        CODEC_MPEG2 = 2,
        CODEC_MPEG4 = 3,
        CODEC_H264 = 4,
        CODEC_VC1 = 5,
    }


	/// <summary>
	/// Numbers 1 to 9 are listed in the same order as the nine sink helper callbacks and the nine
	/// controller events.
	/// </summary>
	public enum ControllerEventDispId
    {
        DISPID_ON_SOURCE_DETECTED = 1,
        DISPID_ON_SOURCE_ITEM = 2,
        DISPID_ON_FATAL_ERROR = 3,
        DISPID_ON_PROGRESS = 4,
        DISPID_ON_TARGETCHANGED = 5,
        DISPID_ON_METADATA_ARRIVAL = 6,
        DISPID_ON_METADATA_MISMATCH = 7,
        DISPID_ON_METADATA_NOMATCH = 8,
        DISPID_ON_METADATA_QUERYSTART = 9,
    }


    /// <summary>
    /// Imported coclass identified by the Guid attribute, creatable through COM. Its extern members
    /// have no managed body and forward to the COM object. ComSourceInterfaces names the events
    /// interface whose subscriptions go through the event interface this class implements.
    /// </summary>
    [Guid("EF085CA9-1935-4F42-AB0A-D6ADE63EC8EE")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport]
    [ComSourceInterfaces("D2DCOM._ID2DControllerEvents\0\0")]
    [ClassInterface(ClassInterfaceType.None)]
    public class D2DControllerClass : ID2DController, D2DController, _ID2DControllerEvents_Event
    {
        /// <summary>
        /// DispId values are not in declaration order and have gaps, for example 47, 48 and 42
        /// after 51, so keep each value with its own member when moving members.
        /// </summary>
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetAndInitSource([In, MarshalAs(UnmanagedType.Interface)] D2DSource source);

        /// <summary>
        /// Same setup as SetAndInitSource, but the source is supplied as an IStream passed as a COM
        /// interface.
        /// </summary>
        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetAndInitSourceWithStream([In, MarshalAs(UnmanagedType.Interface)] IStream stream);

        /// <summary>
        /// The value goes to the COM object as an unsigned 32-bit integer, with no checks on the
        /// managed side.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetIgnoreSource([In] uint magic);

        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Cancel();

        /// <summary>
        /// The enumerator comes back through an out parameter marshalled as a COM interface; the
        /// type argument chooses which targets are listed.
        /// </summary>
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void EnumerateTargets([In] TargetType type, [MarshalAs(UnmanagedType.Interface), Out] out EnumD2DTarget ppenum);

        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ForceTargetDetection([In] TargetType type);

        /// <summary>
        /// Both strings are marshalled as BSTRs; the new target comes back through the out
        /// parameter.
        /// </summary>
        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void CreateLocalFolderTarget([In, MarshalAs(UnmanagedType.BStr)] string DisplayName, [In, MarshalAs(UnmanagedType.BStr)] string Path, [In] bool create, [MarshalAs(UnmanagedType.Interface), Out] out D2DTarget pptarget);

        /// <summary>
        /// A raw pointer is passed unchanged, so the caller must keep the memory it points to valid
        /// for the length of the call.
        /// </summary>
        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void NotifyDeviceArrival([In] IntPtr bcData);

        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ResetBrowseLocations();

        /// <summary>
        /// The single-target and container variants of starting and restarting a transcode take a
        /// D2DTarget or a D2DTargetContainer marshalled as an interface.
        /// </summary>
        [DispId(40)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void StartTranscode([In, MarshalAs(UnmanagedType.Interface)] D2DTarget target);

        [DispId(41)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void CancelTranscode();

        [DispId(44)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void StartMultiTranscode([In, MarshalAs(UnmanagedType.Interface)] D2DTargetContainer container);

        [DispId(50)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RestartOnError([In, MarshalAs(UnmanagedType.Interface)] D2DTarget target);

        [DispId(51)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RestartOnErrorMulti([In, MarshalAs(UnmanagedType.Interface)] D2DTargetContainer container);

        [DispId(47)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void PauseTranscoding();

        [DispId(48)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ResumeTranscoding();

        /// <summary>
        /// Passes the chosen disk info back to the COM object; it takes one IDiskInfo, while the
        /// mismatch event supplies an IDiskInfos.
        /// </summary>
        [DispId(42)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SelectMatch([In, MarshalAs(UnmanagedType.Interface)] IDiskInfo diskInfo);

        /// <summary>
        /// Extern events with runtime-supplied add and remove methods; their handler types are the
        /// same as the sink helper's delegate fields, one event per callback.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _ID2DControllerEvents_OnSourceDetectedEventHandler OnSourceDetected;
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _ID2DControllerEvents_OnSourceItemEventHandler OnSourceItem;
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _ID2DControllerEvents_OnFatalErrorEventHandler OnFatalError;
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _ID2DControllerEvents_OnProgressEventHandler OnProgress;
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _ID2DControllerEvents_OnTargetChangedEventHandler OnTargetChanged;
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _ID2DControllerEvents_OnMetadataArrivalEventHandler OnMetadataArrival;
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _ID2DControllerEvents_OnMetadataMismatchEventHandler OnMetadataMismatch;
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _ID2DControllerEvents_OnMetadataNoMatchEventHandler OnMetadataNoMatch;
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _ID2DControllerEvents_OnMetadataQueryStartEventHandler OnMetadataQueryStart;
    }
}

#pragma warning restore 1591
