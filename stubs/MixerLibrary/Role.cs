// Stand-in for MixerLibrary's CoreAudio.Role (Windows Core Audio ERole): what an audio endpoint is the
// default for.
namespace Elnolin.Features.Playback.MixerLibrary.CoreAudio
{
    public enum Role
    {
        Console = 0,
        Multimedia = 1,
        Communications = 2
    }
}
