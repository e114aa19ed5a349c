// Stand-in for the engine's track (COM) behind NEEPro.ITimelineTrack: clips laid one after another, and the effect set over them.
using System.Collections.Generic;

namespace NEEPro
{
    public class TimelineTrack : ITimelineTrack
    {
        private readonly List<TimelineObject> objects = new List<TimelineObject>();
        private readonly TimelineEffectSet effectSet = new TimelineEffectSet();

        public TimelineTrack(TLLayerType type)
        {
            LayerType = type;
        }

        public TLLayerType LayerType { get; private set; }

        public uint ObjectSize
        {
            get { return (uint)objects.Count; }
        }

        public ulong Duration
        {
            get
            {
                ulong duration = 0;
                foreach (TimelineObject item in objects)
                {
                    duration += item.Duration;
                }
                return duration;
            }
        }

        public ITimelineObject Add(uint index, ref TLObjectProperty property, string path)
        {
            TimelineObject item = new TimelineObject(property, path);
            objects.Insert((int)System.Math.Min(index, (uint)objects.Count), item);
            return item;
        }

        /// <summary>Places the clip at a time on the track: after the clips that end by then.</summary>
        public ITimelineObject Add(ulong start, ref TLObjectProperty property, string path)
        {
            TimelineObject item = new TimelineObject(property, path);
            int index = 0;
            ulong end = 0;
            while (index < objects.Count && end + objects[index].Duration <= start)
            {
                end += objects[index].Duration;
                index++;
            }
            objects.Insert(index, item);
            return item;
        }

        public void Delete(ITimelineObject item)
        {
            objects.Remove(item as TimelineObject);
        }

        public ITimelineObject GetObject(uint index)
        {
            return index < objects.Count ? objects[(int)index] : null;
        }

        public ITimelineEffectSet GetEffectSet()
        {
            return effectSet;
        }
    }
}
