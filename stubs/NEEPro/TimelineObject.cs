// Stand-in for the engine's clip (COM) behind NEEPro.ITimelineObject: a span of a media file.
namespace NEEPro
{
    public class TimelineObject : ITimelineObject
    {
        public TimelineObject(TLObjectProperty property, string path)
        {
            Property = property;
            Path = path;
        }

        public string Path { get; set; }

        public uint SrcStreamIndex { get; set; }

        public TLObjectProperty Property { get; private set; }

        public ulong StartTime
        {
            get { return Property.mediaSpan.start; }
        }

        public ulong Duration
        {
            get { return Property.mediaSpan.end > Property.mediaSpan.start ? Property.mediaSpan.end - Property.mediaSpan.start : 0; }
        }
    }
}
