// Stand-in for NAE.AETitleClass of the maker's authoring engine (COM interop): a title held in memory; its length is its timeline's.
using NEE;
using NeTargetSettingsLib;

namespace NAE
{
    public class AETitleClass : AETitle
    {
        public string Name { get; set; }

        public INeTimeline Timeline { get; set; }

        public ITaskSettings TaskSetting { get; set; }

        public long Duration
        {
            get { return Timeline == null ? 0 : Timeline.Duration; }
        }

        public int[] VideoThumbnailRange { get; set; }
    }
}
