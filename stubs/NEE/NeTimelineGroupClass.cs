// Stand-in for NEE.NeTimelineGroupClass of the maker's editing engine (COM interop): a timeline group held in memory: its output format and its tracks.
using System;
using System.Collections.Generic;

namespace NEE
{
    public class NeTimelineGroupClass : NeTimelineGroup
    {
        private readonly List<INeTimelineTrack> tracks = new List<INeTimelineTrack>();

        public TLGroupType Type
        {
            get { return OutputFormat.Type; }
        }

        public TLOutputFormat OutputFormat { get; set; }

        public int VTracksCount
        {
            get { return tracks.Count; }
        }

        public object GetVTrack(int index)
        {
            return tracks[index];
        }

        public void AppendAudioTrack(INeTimelineTrack track)
        {
            Append(track);
        }

        public void AppendVideoTrack(INeTimelineTrack track)
        {
            Append(track);
        }

        private void Append(INeTimelineTrack track)
        {
            if (track == null)
            {
                throw new ArgumentNullException("track");
            }

            tracks.Add(track);
        }

        /// <summary>The end of the longest track in 100 ns units.</summary>
        internal long Duration
        {
            get
            {
                long end = 0;
                foreach (INeTimelineTrack track in tracks)
                {
                    for (int i = 0; i < track.SourcesCount; i++)
                    {
                        end = Math.Max(end, track.GetSource(i).TimelineTime.StopTime);
                    }
                }

                return end;
            }
        }
    }
}
