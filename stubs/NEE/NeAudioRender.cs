// Stand-in for NEE.NeAudioRender of the maker's editing engine (a COM filter), which can't be had: the engine's audio renderer. It plays nothing here.
namespace NEE
{
    public class NeAudioRender
    {
    }
}
