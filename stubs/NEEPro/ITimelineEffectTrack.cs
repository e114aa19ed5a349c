// Stand-in for NEEPro.ITimelineEffectTrack of the maker's editing engine (COM interop): a track of effects laid over a stream (subtitles, zoom, cursor, audio effects).
namespace NEEPro
{
    public interface ITimelineEffectTrack
    {
        string Name { get; set; }

        int Index { get; }

        bool Visible { get; set; }

        uint EffectSize { get; }

        ITimelineEffect GetEffect(uint index);

        ITimelineEffect AddEffect(TLTimeSpan span, string effectGuid);

        void DeleteEffect(ITimelineEffect effect);

        void Detach(ITimelineEffect effect);

        void Insert(ITimelineEffect effect, TLTimeSpan span);

        void Clear();
    }
}
