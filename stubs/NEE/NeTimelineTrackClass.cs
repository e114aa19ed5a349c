// Stand-in for NEE.NeTimelineTrackClass of the maker's editing engine (COM interop): a track held in memory; sources are kept in order of their timeline start.
using System;
using System.Collections.Generic;

namespace NEE
{
    public class NeTimelineTrackClass : NeTimelineTrack
    {
        private readonly List<NeTimelineSource> sources = new List<NeTimelineSource>();

        public NeTimelineTrackClass()
        {
            IsMixable = true;
        }

        public bool IsMixable { get; set; }

        public int SourcesCount
        {
            get { return sources.Count; }
        }

        public void AddSource(INeTimelineSource source)
        {
            NeTimelineSource timelineSource = source as NeTimelineSource;
            if (timelineSource == null)
            {
                throw new ArgumentException("source is no timeline source of this engine", "source");
            }

            int index = sources.Count;
            while (index > 0 && sources[index - 1].TimelineTime.StartTime > timelineSource.TimelineTime.StartTime)
            {
                index--;
            }

            sources.Insert(index, timelineSource);
        }

        public NeTimelineSource GetSource(int index)
        {
            return sources[index];
        }

        public void RemoveAllSources()
        {
            sources.Clear();
        }

        /// <summary>The end of the last source in 100 ns units, 0 for an empty track.</summary>
        internal long Duration
        {
            get
            {
                long end = 0;
                foreach (NeTimelineSource source in sources)
                {
                    end = Math.Max(end, source.TimelineTime.StopTime);
                }

                return end;
            }
        }
    }
}
