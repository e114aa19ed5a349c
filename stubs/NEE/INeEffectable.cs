// Stand-in for NEE.INeEffectable of the maker's editing engine (COM interop): a timeline object that carries effects.
namespace NEE
{
    public interface INeEffectable
    {
        int EffectsCount { get; }

        void AddEffect(NeTimelineEffect effect);

        NeTimelineEffect GetEffect(int index);
    }
}
