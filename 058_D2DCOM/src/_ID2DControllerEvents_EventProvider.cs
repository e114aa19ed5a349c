/*
 * Keeps one COM connection point and a list of sink helpers, each holding the cookie its Advise
 * returned, as state shared with the add_ and remove_ methods. Cleanup empties that state; the
 * finalizer runs it when the provider is collected while sinks are still advised.
 */
using System;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Event side of the provider: the _ID2DControllerEvents_Event events hand on to the add_ and
	/// remove_ methods, and Cleanup unadvises every helper still on the connection point.
	/// </summary>
	sealed partial class _ID2DControllerEvents_EventProvider
	{
		event _ID2DControllerEvents_OnSourceDetectedEventHandler _ID2DControllerEvents_Event.OnSourceDetected { add { add_OnSourceDetected(value); } remove { remove_OnSourceDetected(value); } }
		event _ID2DControllerEvents_OnSourceItemEventHandler _ID2DControllerEvents_Event.OnSourceItem { add { add_OnSourceItem(value); } remove { remove_OnSourceItem(value); } }
		event _ID2DControllerEvents_OnFatalErrorEventHandler _ID2DControllerEvents_Event.OnFatalError { add { add_OnFatalError(value); } remove { remove_OnFatalError(value); } }
		event _ID2DControllerEvents_OnProgressEventHandler _ID2DControllerEvents_Event.OnProgress { add { add_OnProgress(value); } remove { remove_OnProgress(value); } }
		event _ID2DControllerEvents_OnTargetChangedEventHandler _ID2DControllerEvents_Event.OnTargetChanged { add { add_OnTargetChanged(value); } remove { remove_OnTargetChanged(value); } }
		event _ID2DControllerEvents_OnMetadataArrivalEventHandler _ID2DControllerEvents_Event.OnMetadataArrival { add { add_OnMetadataArrival(value); } remove { remove_OnMetadataArrival(value); } }
		event _ID2DControllerEvents_OnMetadataMismatchEventHandler _ID2DControllerEvents_Event.OnMetadataMismatch { add { add_OnMetadataMismatch(value); } remove { remove_OnMetadataMismatch(value); } }
		event _ID2DControllerEvents_OnMetadataNoMatchEventHandler _ID2DControllerEvents_Event.OnMetadataNoMatch { add { add_OnMetadataNoMatch(value); } remove { remove_OnMetadataNoMatch(value); } }
		event _ID2DControllerEvents_OnMetadataQueryStartEventHandler _ID2DControllerEvents_Event.OnMetadataQueryStart { add { add_OnMetadataQueryStart(value); } remove { remove_OnMetadataQueryStart(value); } }

		/// <summary>
		/// Unadvises all helpers and releases the connection point, as the last remove_ does. The
		/// next add_ runs Init again.
		/// </summary>
		private void Cleanup()
		{
			// Locks on the provider itself, so two Cleanup calls cannot tear down the same
			// connection point at once.
			lock (this)
			{
				// After one Cleanup the connection point is null, so a second call, such as from
				// the finalizer, does nothing.
				if (m_ConnectionPoint != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						_ID2DControllerEvents_SinkHelper sinkHelper = (_ID2DControllerEvents_SinkHelper)m_aEventSinkHelpers[index];
						// Each helper's cookie ends its own subscription; with three helpers,
						// Unadvise is called three times before the release.
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					}
					Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					// Nulling both fields is what makes the next add_ start afresh.
					m_aEventSinkHelpers = null;
				}
			}
		}

		~_ID2DControllerEvents_EventProvider()
		{
			// Any exception is dropped, because one escaping a finalizer ends the process.
			try
			{
				Cleanup();
			}
			catch (Exception)
			{
			}
		}
	}
}
