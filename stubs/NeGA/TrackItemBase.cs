// Stand-in for the common base of the maker's NeGA tracked items.
namespace NeGA
{
    public abstract class TrackItemBase
    {
        public string Screen { get; set; }
    }
}
