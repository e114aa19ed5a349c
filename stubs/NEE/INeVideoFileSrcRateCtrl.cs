// Stand-in for NEE.INeVideoFileSrcRateCtrl of the maker's editing engine (COM interop): the file source's playing rate.
namespace NEE
{
    public interface INeVideoFileSrcRateCtrl
    {
        double PlayingRate { get; set; }
    }
}
