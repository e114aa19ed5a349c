// Stand-in for NeGA.TrackerManager of the maker's analytics COM library. There is no analytics
// server here: items are queued while a session runs and handed off (dropped) by a sender thread,
// so QueuedItemCount drains as the real sender's would.
using System;
using System.Collections.Generic;
using System.Threading;

namespace NeGA
{
    public class TrackerManager
    {
        private readonly Queue<TrackItemBase> _queue = new Queue<TrackItemBase>();
        private StartupInfo _session;

        public int QueuedItemCount
        {
            get { lock (_queue) return _queue.Count; }
        }

        public void StartAnalyticsTrack(StartupInfo startupInfo)
        {
            if (startupInfo == null)
                throw new ArgumentNullException("startupInfo");
            _session = startupInfo;
        }

        public void StopAnalyticsTrack()
        {
            _session = null;
        }

        public void TrackEvent(string category, string action, string label, string screen, int value)
        {
            TrackItem(new TrackEvent { Category = category, Action = action, Label = label, Screen = screen, Value = value });
        }

        public void TrackItemCustom(TrackItemBase item, string customData, string customParser)
        {
            TrackItem(item);
        }

        public void TrackItem(TrackItemBase item)
        {
            if (item == null || _session == null)
                return;
            lock (_queue)
                _queue.Enqueue(item);
            ThreadPool.QueueUserWorkItem(_ => Send());
        }

        private void Send()
        {
            lock (_queue)
            {
                if (_queue.Count > 0)
                    _queue.Dequeue();
            }
        }
    }
}
