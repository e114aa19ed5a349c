// Stand-in for MixerLibrary's CoreAudio.Dataflow (Windows Core Audio EDataFlow): the direction of an
// audio endpoint.
namespace Elnolin.Features.Playback.MixerLibrary.CoreAudio
{
    public enum Dataflow
    {
        Render = 0,
        Capture = 1,
        All = 2
    }
}
