// Stand-in for NEE.NeTimelineSourceClass of the maker's editing engine (COM interop): a timeline source held in memory, with its custom data, effects and transitions.
using System;
using System.Collections.Generic;

namespace NEE
{
    public class NeTimelineSourceClass : NeTimelineSource, INeCustomData, INeEffectable, INeTransitionable
    {
        private readonly Dictionary<Guid, object> data = new Dictionary<Guid, object>();
        private readonly List<NeTimelineEffect> effects = new List<NeTimelineEffect>();
        private readonly List<NeTimelineTransition> transitions = new List<NeTimelineTransition>();

        public string MediaName { get; set; }

        public REFERENCE_TIME_SPAN MediaTime { get; set; }

        public REFERENCE_TIME_SPAN TimelineTime { get; set; }

        public int StreamIndex { get; set; }

        public void SetData(Guid key, object value)
        {
            data[key] = value;
        }

        public object GetData(Guid key)
        {
            object value;
            return data.TryGetValue(key, out value) ? value : null;
        }

        public int EffectsCount
        {
            get { return effects.Count; }
        }

        public void AddEffect(NeTimelineEffect effect)
        {
            if (effect == null)
            {
                throw new ArgumentNullException("effect");
            }

            effects.Add(effect);
        }

        public NeTimelineEffect GetEffect(int index)
        {
            return effects[index];
        }

        public int TransitionsCount
        {
            get { return transitions.Count; }
        }

        public void AddTransition(NeTimelineTransition transition)
        {
            if (transition == null)
            {
                throw new ArgumentNullException("transition");
            }

            transitions.Add(transition);
        }

        public NeTimelineTransition GetTransition(int index)
        {
            return transitions[index];
        }
    }
}
