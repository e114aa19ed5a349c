// Stand-in for NeGA.TrackCustomData of the maker's analytics library: one custom dimension value.
namespace NeGA
{
    public class TrackCustomData : TrackItemBase
    {
        public int Position { get; set; }
        public string Value { get; set; }
    }
}
