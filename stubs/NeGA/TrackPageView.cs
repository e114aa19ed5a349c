// Stand-in for NeGA.TrackPageView of the maker's analytics library: one page shown.
namespace NeGA
{
    public class TrackPageView : TrackItemBase
    {
        public string PageUrl { get; set; }
    }
}
