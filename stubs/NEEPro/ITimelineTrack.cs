// Stand-in for NEEPro.ITimelineTrack of the maker's editing engine (COM interop): a track of a stream, which holds timeline objects (clips).
namespace NEEPro
{
    public interface ITimelineTrack
    {
        uint ObjectSize { get; }

        ITimelineObject Add(uint index, ref TLObjectProperty property, string path);

        ITimelineObject Add(ulong start, ref TLObjectProperty property, string path);

        void Delete(ITimelineObject item);

        ITimelineObject GetObject(uint index);

        ITimelineEffectSet GetEffectSet();
    }
}
