// Stand-in for GracenoteLib.NDisc / NDiscClass of the Gracenote CD-information library (COM interop):
// the information of one audio CD.
namespace GracenoteLib
{
    public interface NDisc
    {
        string Album { get; set; }

        string Artist { get; set; }

        NListBSTR Genre { get; set; }

        short Year { get; set; }

        bool IsCompilation { get; set; }

        /// <summary>
        /// The cover picture as a COM stream (IStream), or null.
        /// </summary>
        object Cover { get; set; }

        string CoverMime { get; set; }

        bool IsCoverFromGracenote { get; set; }

        NListUnknown Tracks { get; set; }

        /// <summary>
        /// The number (1-based) of the track a lookup matched; 0 for none.
        /// </summary>
        uint MatchedTrack { get; set; }
    }

    public class NDiscClass : NDisc
    {
        public string Album { get; set; }

        public string Artist { get; set; }

        public NListBSTR Genre { get; set; }

        public short Year { get; set; }

        public bool IsCompilation { get; set; }

        public object Cover { get; set; }

        public string CoverMime { get; set; }

        public bool IsCoverFromGracenote { get; set; }

        public NListUnknown Tracks { get; set; }

        public uint MatchedTrack { get; set; }
    }
}
