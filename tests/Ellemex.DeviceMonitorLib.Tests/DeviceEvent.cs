/*
 * Gives tests a connector event whose context values live in a dictionary that GetParameter reads
 * by name.
 */
using System.Collections.Generic;
using NMCoFoundationLib;

namespace Ellemex.DeviceMonitorLib.Tests
{
    /// <summary>An event as the device connector pushes it: named context parameters.</summary>
    internal sealed class DeviceEvent : INMCFGenericEvent
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public DeviceEvent(DeviceConnectorLib.NMDevS_EVENT_TYPE type, string deviceUri, string path)
        {
            // Every event carries these three context values; With adds further values or
            // overwrites them and returns the same event for chaining.
            parameters["NMDevS_EventContext_EventType"] = type;
            parameters["NMDevS_EventContext_Uri"] = deviceUri;
            parameters["NMDevS_EventContext_Path"] = path;
        }

        public DeviceEvent With(string name, object value)
        {
            parameters[name] = value;
            return this;
        }

        public object GetParameter(string name)
        {
            object value;
            // A name that was never set gives null, the same as a parameter passed as null, such
            // as a missing path.
            return parameters.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Both setters ignore their input; the event's data lives only in the parameters.
        /// </summary>
        public void SetEventName(string name)
        {
        }

        public void SetContext(INMCFEventContext context)
        {
        }
    }
}
