// Stand-in for NeGA.TrackCustomData of the maker's analytics library: one custom dimension value.
// Position is long: the callers give it as an int (006, 043) and as a uint (063).
namespace NeGA
{
    public class TrackCustomData : TrackItemBase
    {
        public long Position { get; set; }
        public string Value { get; set; }
    }
}
