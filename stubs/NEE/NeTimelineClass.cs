// Stand-in for NEE.NeTimelineClass of the maker's editing engine (COM interop): a timeline held in memory: its groups; its length is the end of the latest source.
using System;
using System.Collections.Generic;

namespace NEE
{
    public class NeTimelineClass : NeTimeline
    {
        private readonly List<INeTimelineGroup> groups = new List<INeTimelineGroup>();

        public long Duration
        {
            get
            {
                long end = 0;
                foreach (INeTimelineGroup group in groups)
                {
                    NeTimelineGroupClass timelineGroup = group as NeTimelineGroupClass;
                    if (timelineGroup != null)
                    {
                        end = Math.Max(end, timelineGroup.Duration);
                    }
                }

                return end;
            }
        }

        public int GroupsCount
        {
            get { return groups.Count; }
        }

        public INeTimelineGroup GetGroup(int index)
        {
            return groups[index];
        }

        public void AddGroup(INeTimelineGroup group)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            groups.Add(group);
        }
    }
}
