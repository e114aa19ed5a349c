// Stand-in for the NMT transcoder COM library: a Blu-ray opened from a drive or folder.
namespace NMTTranscoderLib
{
    public interface NMTVideoBD
    {
        /// <summary>Opens the Blu-ray in a drive or folder (the folder holding BDMV, or BDMV itself).</summary>
        void OpenVideoBD(string path);
        /// <summary>The folder holding BDMV of the Blu-ray opened.</summary>
        string VideoBDPath { get; }
        /// <summary>The stream file of a title's angle, and the title's flags.</summary>
        void GetTitleInfo(int title, int angle, out int flags, out string path);
    }
}
