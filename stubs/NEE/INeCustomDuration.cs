// Stand-in for NEE.INeCustomDuration of the maker's editing engine (COM interop): a source's duration set by the caller, in 100 ns units.
namespace NEE
{
    public interface INeCustomDuration
    {
        long CustomDuration { get; set; }
    }
}
