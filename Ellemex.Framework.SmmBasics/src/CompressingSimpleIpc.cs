using System;
using System.Collections.Generic;
using System.Threading;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Hands broadcasts on to another channel, at most once per message and interval: a message
    /// broadcast again within the interval is sent once when the interval ends. With
    /// sendFirstAtOnce, the first message of a quiet period goes out at once, else it too waits.
    /// </summary>
    public class CompressingSimpleIpc : ISimpleBroadcast
    {
        private readonly ISimpleBroadcast ipc;
        private readonly int milliseconds;
        private readonly bool sendFirstAtOnce;
        private readonly object guard = new object();
        private readonly Dictionary<SimpleIpcMessage, bool> waiting = new Dictionary<SimpleIpcMessage, bool>();
        private readonly Dictionary<SimpleIpcMessage, Timer> timers = new Dictionary<SimpleIpcMessage, Timer>();

        public CompressingSimpleIpc(ISimpleBroadcast ipc, int milliseconds, bool sendFirstAtOnce)
        {
            if (ipc == null)
            {
                throw new ArgumentNullException("ipc");
            }

            this.ipc = ipc;
            this.milliseconds = milliseconds;
            this.sendFirstAtOnce = sendFirstAtOnce;
        }

        public void Broadcast(SimpleIpcMessage message)
        {
            bool sendNow = false;
            lock (guard)
            {
                if (timers.ContainsKey(message))
                {
                    waiting[message] = true;
                }
                else
                {
                    sendNow = sendFirstAtOnce;
                    waiting[message] = !sendFirstAtOnce;
                    timers[message] = new Timer(IntervalEnded, message, milliseconds, Timeout.Infinite);
                }
            }

            if (sendNow)
            {
                ipc.Broadcast(message);
            }
        }

        private void IntervalEnded(object state)
        {
            var message = (SimpleIpcMessage)state;
            bool send;
            lock (guard)
            {
                send = waiting[message];
                waiting[message] = false;
                if (send)
                {
                    // What is sent now opens a new interval, so repeats keep being gathered.
                    timers[message].Change(milliseconds, Timeout.Infinite);
                }
                else
                {
                    timers[message].Dispose();
                    timers.Remove(message);
                }
            }

            if (send)
            {
                ipc.Broadcast(message);
            }
        }
    }
}
