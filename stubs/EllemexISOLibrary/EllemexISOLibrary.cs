// Stand-in for ISOLibrary.EllemexISOLibrary, the maker's native ISO extractor. The native extractor is not
// here: EllemexISO_Extract extracts nothing, never calls back and answers false, which sends its caller to its
// own DiscUtils reader.
namespace ISOLibrary
{
    /// <summary>Called with the extractor's state and the size done; returns false to stop.</summary>
    public delegate bool EllemexISOCallback(short state, int size);

    public static class EllemexISOLibrary
    {
        public static bool EllemexISO_Extract(string isoPath, string targetFolder, EllemexISOCallback callback)
        {
            return false;
        }
    }
}
