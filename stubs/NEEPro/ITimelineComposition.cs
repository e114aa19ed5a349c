// Stand-in for NEEPro.ITimelineComposition of the maker's editing engine (COM interop): the layers (tracks) of a stream.
namespace NEEPro
{
    public interface ITimelineComposition
    {
        uint Size { get; }

        ITimelineTrack AddTrack(uint index, TLLayerType type);

        object GetTimelineLayer(uint index);

        ITimelineEffectSet GetEffectSet();
    }
}
