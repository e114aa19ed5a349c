// Stand-in for NEE.INeEditingEngineVideoPin of the maker's editing engine (COM interop): the video output pin of the editing engine's source filter.
namespace NEE
{
    public interface INeEditingEngineVideoPin : INeEditingEnginePin
    {
    }
}
