// Stand-in for NEE.NES_EngineMode of the maker's editing engine (COM interop): whether the editing engine source runs for editing or on its own.
namespace NEE
{
    public enum NES_EngineMode
    {
        NES_EngineMode_Standalone,
        NES_EngineMode_Editing,
    }
}
