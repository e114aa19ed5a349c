// Stand-in for NEE.INeEditingEngineModeEx of the maker's editing engine (COM interop): the editing engine source filter's mode.
namespace NEE
{
    public interface INeEditingEngineModeEx
    {
        NES_EngineMode EngineMode { get; set; }
    }
}
