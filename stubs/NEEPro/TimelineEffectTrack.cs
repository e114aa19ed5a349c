// Stand-in for the engine's effect track (COM) behind NEEPro.ITimelineEffectTrack: named, shown or hidden, holding effects; its index is its place in its set.
using System.Collections.Generic;

namespace NEEPro
{
    public class TimelineEffectTrack : ITimelineEffectTrack
    {
        private readonly TimelineEffectSet owner;
        private readonly List<ITimelineEffect> effects = new List<ITimelineEffect>();

        public TimelineEffectTrack(TimelineEffectSet owner)
        {
            this.owner = owner;
            Visible = true;
            Name = string.Empty;
        }

        public string Name { get; set; }

        public int Index
        {
            get { return owner.IndexOf(this); }
        }

        public bool Visible { get; set; }

        public uint EffectSize
        {
            get { return (uint)effects.Count; }
        }

        public ITimelineEffect GetEffect(uint index)
        {
            return index < effects.Count ? effects[(int)index] : null;
        }

        public ITimelineEffect AddEffect(TLTimeSpan span, string effectGuid)
        {
            TimelineEffect effect = new TimelineEffect(effectGuid, span);
            effects.Add(effect);
            return effect;
        }

        public void DeleteEffect(ITimelineEffect effect)
        {
            effects.Remove(effect);
        }

        /// <summary>Takes the effect off the track, keeping its settings, so it can be inserted again at another span.</summary>
        public void Detach(ITimelineEffect effect)
        {
            effects.Remove(effect);
        }

        public void Insert(ITimelineEffect effect, TLTimeSpan span)
        {
            effect.TimeSpan = span;
            effects.Remove(effect);
            effects.Add(effect);
        }

        public void Clear()
        {
            effects.Clear();
        }
    }
}
