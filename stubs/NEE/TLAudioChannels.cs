// Stand-in for NEE.TLAudioChannels of the maker's editing engine (COM interop): the channel layout of a timeline group's audio.
namespace NEE
{
    public enum TLAudioChannels
    {
        MONO = 1,
        STEREO = 2,
    }
}
