// Stand-in for NEE.NeEditingEngineClass of the maker's editing engine (a COM filter), which can't be had: the editing engine's timeline source. It renders nothing here;
// it keeps its mode.
namespace NEE
{
    public class NeEditingEngineClass : INeEditingEngineModeEx
    {
        public NES_EngineMode EngineMode { get; set; }
    }
}
