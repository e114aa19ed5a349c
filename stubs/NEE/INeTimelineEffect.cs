// Stand-in for NEE.INeTimelineEffect of the maker's editing engine (COM interop): an effect on a timeline object and its property configuration.
using NeFX.Interop;

namespace NEE
{
    public interface INeTimelineEffect
    {
        IFXPropertyConfigEx PropertyConfig { get; }
    }
}
