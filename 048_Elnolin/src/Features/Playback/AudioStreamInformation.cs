/*
 * Plain mutable holder pairing an audio language string with an HD-audio flag.
 */
namespace Elnolin.Features.Playback
{
    public class AudioStreamInformation
    {
        public string AudioLanguage { get; set; }

        public bool IsHDAudio { get; set; }

    }
}
