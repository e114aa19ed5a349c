// Stand-in for NAE.IAETitle of the maker's authoring engine (COM interop): a title: its name, timeline, settings and the span (seconds) its thumbnails come from.
using NEE;
using NeTargetSettingsLib;

namespace NAE
{
    public interface IAETitle : IAETaskObject
    {
        string Name { get; set; }

        INeTimeline Timeline { get; set; }

        long Duration { get; }

        int[] VideoThumbnailRange { get; set; }
    }
}
