
namespace Ellemex.Recode.JobManager
{
    public enum AudioChannel
    {
        Undefined,
        Default,
        AudioChannelMono,
        AudioChannelStereo,
        AudioChannels5p1,
        AudioChannels7p1
    }
}
