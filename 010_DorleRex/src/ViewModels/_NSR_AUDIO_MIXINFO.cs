/*
 * Audio mix flags on separate bits, so OUTPUT | INPUT gives 3; NSR_SPEAKER_AND_MIC is an alias of
 * NSR_AUDIO_UNMIXED, both 4.
 */
namespace DorleRex.ViewModels
{
    public enum _NSR_AUDIO_MIXINFO
    {
        NSR_AUDIO_OUTPUT_ENABLED = 0x00000001,
        NSR_AUDIO_INPUT_ENABLED = 0x00000002,
        NSR_AUDIO_UNMIXED = 0x00000004,
        NSR_SPEAKER_AND_MIC = NSR_AUDIO_UNMIXED
    }
}
