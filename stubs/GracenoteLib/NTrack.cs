// Stand-in for GracenoteLib.NTrack / NTrackClass of the Gracenote CD-information library (COM
// interop): the information of one track of an audio CD.
namespace GracenoteLib
{
    public interface NTrack
    {
        short TrackNumber { get; set; }

        string Title { get; set; }

        string Artist { get; set; }

        NListBSTR Genre { get; set; }

        string ProductID { get; set; }

        string ExtendedData { get; set; }
    }

    public class NTrackClass : NTrack
    {
        public short TrackNumber { get; set; }

        public string Title { get; set; }

        public string Artist { get; set; }

        public NListBSTR Genre { get; set; }

        public string ProductID { get; set; }

        public string ExtendedData { get; set; }
    }
}
