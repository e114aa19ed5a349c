// Stand-in for NeGA.TrackEvent of the maker's analytics library: one user action.
namespace NeGA
{
    public class TrackEvent : TrackItemBase
    {
        public string Category { get; set; }
        public string Action { get; set; }
        public string Label { get; set; }
        public int Value { get; set; }
    }
}
