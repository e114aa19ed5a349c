// Stand-in for NEE.INeFileSourceFilter of the maker's editing engine (COM interop): the file the file source plays, with its audio track.
namespace NEE
{
    public interface INeFileSourceFilter
    {
        void Load(string fileName, int audioIndex, int videoIndex);
    }
}
