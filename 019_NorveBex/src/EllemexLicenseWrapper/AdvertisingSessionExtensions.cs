/*
 * Extension helpers over the license library's advertising session. They select limitation events
 * by advertising kind, classify an event by its advertising type, remove events, and write a trace
 * of events in debug builds only. FilterBy reads the session's event list, keeps only the
 * LimitationEvent entries, and then keeps those whose limitation id is among the ids the provider
 * gives for the requested kinds.
 */
using Ellemex.License;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace NorveBex.EllemexLicenseWrapper
{
    static class AdvertisingSessionExtensions
    {
        /// <summary>
        /// The result is a deferred query: events are filtered only when the caller enumerates it,
        /// and each event is checked with Contains against limitations.
        /// </summary>
        internal static IEnumerable<LimitationEvent> FilterBy(this IAdvertisingSessionProvider provider, List<EllemexProductId> advertisingKinds)
        {
            IEnumerable<LimitationEvent> eventList = provider.AdvertisingSession.GetEventList().OfType<LimitationEvent>();
            IEnumerable<LicenseLimitationId> limitations = provider.GetLimitations(advertisingKinds);

            return eventList.Where(limitationEvent => limitations.Contains(limitationEvent.limId));
        }


        /// <summary>
        /// Plain demo and demo-plus-download count as demo. The expired demo type is not included
        /// here and is checked by IsDemoExpired.
        /// </summary>
        internal static bool IsDemo(this LimitationEvent limitationEvent)
        {
            return (limitationEvent.adverType == AdvertisingType.AT_Demo) ||
                (limitationEvent.adverType == AdvertisingType.AT_DemoPlusDownload);
        }


        internal static bool IsPatentActivation(this LimitationEvent limitationEvent)
        {
            return (limitationEvent.adverType == AdvertisingType.AT_RetailActivation) ||
                (limitationEvent.adverType == AdvertisingType.AT_RetailActivationExpired);
        }


        internal static bool IsDemoExpired(this LimitationEvent limitationEvent)
        {
            return limitationEvent.adverType == AdvertisingType.AT_DemoExpired;
        }


        /// <summary>
        /// Because of the Conditional attribute, calls to this are compiled away unless DEBUG is
        /// defined, and their arguments are not evaluated either.
        /// </summary>
        [Conditional("DEBUG")]
        internal static void TraceLimitations(IEnumerable<LimitationEvent> limitationEvents, string description)
        {
            if (limitationEvents.Any())
            {
                Trace.TraceInformation("----- {0} -----", description);
                string limitationTrace = string.Empty;
                foreach (LimitationEvent limitationEvent in limitationEvents)
                {
                    limitationTrace = string.Format(CultureInfo.InvariantCulture,
                        "{0} {1} {2} {3}",
                        Thread.CurrentThread.ManagedThreadId,
                        limitationEvent.limId, limitationEvent.adverType, limitationEvent.expDate);

                    Trace.TraceInformation(limitationTrace);
                }
                // After the loop, limitationTrace holds only the last event's line, so the
                // separator is as long as that final line.
                Trace.TraceInformation(CreateSeparator(limitationTrace.Length));
            }
        }


        static string CreateSeparator(int length)
        {
            // Guards against a negative length, which the string constructor would reject with an
            // exception.
            if (length < 0)
            {
                return string.Empty;
            }

            return new string('_', length);
        }


        internal static void RemoveEventRange(this IAdvertisingSession session, IEnumerable<LimitationEvent> limitationEvents)
        {
            foreach (LimitationEvent limitationEvent in limitationEvents)
            {
                session.RemoveEvent(limitationEvent.eventId);
            }
        }


        /// <summary>
        /// Unlike RemoveEventRange, this matches by limitation id across the whole current event
        /// list. The typed foreach casts each item to LimitationEvent, so the list must contain
        /// only that type.
        /// </summary>
        internal static void RemoveEvents(this IAdvertisingSession session, LicenseLimitationId limitationId)
        {
            foreach (LimitationEvent limitationEvent in session.GetEventList())
            {
                if (limitationEvent.limId == limitationId)
                {
                    session.RemoveEvent(limitationEvent.eventId);
                }
            }
        }
    }
}
