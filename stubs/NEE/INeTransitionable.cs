// Stand-in for NEE.INeTransitionable of the maker's editing engine (COM interop): a timeline object that carries transitions.
namespace NEE
{
    public interface INeTransitionable
    {
        int TransitionsCount { get; }

        void AddTransition(NeTimelineTransition transition);

        NeTimelineTransition GetTransition(int index);
    }
}
