// Stand-in for the engine's composition (COM) behind NEEPro.ITimelineComposition: the tracks of a stream, and the effect set laid over the whole stream.
using System.Collections.Generic;

namespace NEEPro
{
    public class TimelineComposition : ITimelineComposition
    {
        private readonly List<TimelineTrack> tracks = new List<TimelineTrack>();
        private readonly TimelineEffectSet effectSet = new TimelineEffectSet();

        public uint Size
        {
            get { return (uint)tracks.Count; }
        }

        public ulong Duration
        {
            get
            {
                ulong duration = 0;
                foreach (TimelineTrack track in tracks)
                {
                    if (track.Duration > duration)
                    {
                        duration = track.Duration;
                    }
                }
                return duration;
            }
        }

        public ITimelineTrack AddTrack(uint index, TLLayerType type)
        {
            TimelineTrack track = new TimelineTrack(type);
            tracks.Insert((int)System.Math.Min(index, (uint)tracks.Count), track);
            return track;
        }

        public object GetTimelineLayer(uint index)
        {
            return index < tracks.Count ? tracks[(int)index] : null;
        }

        public ITimelineEffectSet GetEffectSet()
        {
            return effectSet;
        }
    }
}
