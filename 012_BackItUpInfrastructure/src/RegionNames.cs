/*
 * Holds the string names of the main and bottom display regions.
 */
namespace BackItUp.Infrastructure
{
    public class RegionNames
    {
        public const string MainRegion = "MainRegion";
        public const string BottomRegion = "BottomRegion";
    }
}
