// Stand-in for the engine's effect set (COM) behind NEEPro.ITimelineEffectSet: effect tracks in order from the top (index 0) to the bottom.
using System.Collections.Generic;

namespace NEEPro
{
    public class TimelineEffectSet : ITimelineEffectSet
    {
        private readonly List<ITimelineEffectTrack> tracks = new List<ITimelineEffectTrack>();

        public uint TrackSize
        {
            get { return (uint)tracks.Count; }
        }

        internal int IndexOf(ITimelineEffectTrack track)
        {
            return tracks.IndexOf(track);
        }

        public ITimelineEffectTrack GetEffectTrack(uint index)
        {
            return index < tracks.Count ? tracks[(int)index] : null;
        }

        public ITimelineEffectTrack GetBottom()
        {
            return tracks.Count > 0 ? tracks[tracks.Count - 1] : null;
        }

        /// <summary>A new track goes below the given one, or at the bottom when none is given.</summary>
        public ITimelineEffectTrack AddBelow(ITimelineEffectTrack track)
        {
            TimelineEffectTrack newTrack = new TimelineEffectTrack(this);
            int index = track == null ? -1 : tracks.IndexOf(track);
            tracks.Insert(index < 0 ? tracks.Count : index + 1, newTrack);
            return newTrack;
        }

        public void Remove(ITimelineEffectTrack track)
        {
            tracks.Remove(track);
        }

        public void Clear()
        {
            tracks.Clear();
        }

        public void ResumeInsert(ITimelineEffectTrack track, int index)
        {
            tracks.Remove(track);
            tracks.Insert(System.Math.Max(0, System.Math.Min(index, tracks.Count)), track);
        }

        public void MoveBelow(ITimelineEffectTrack source, ITimelineEffectTrack target)
        {
            if (source == target || !tracks.Remove(source))
            {
                return;
            }
            tracks.Insert(tracks.IndexOf(target) + 1, source);
        }

        public void MoveUpper(ITimelineEffectTrack source, ITimelineEffectTrack target)
        {
            if (source == target || !tracks.Remove(source))
            {
                return;
            }
            int index = tracks.IndexOf(target);
            tracks.Insert(index < 0 ? 0 : index, source);
        }

        public void MoveTrackerBelow(ITimelineEffectTrack source, ITimelineEffectTrack target)
        {
            MoveBelow(source, target);
        }

        public void MoveTrackerUpper(ITimelineEffectTrack source, ITimelineEffectTrack target)
        {
            MoveUpper(source, target);
        }
    }
}
