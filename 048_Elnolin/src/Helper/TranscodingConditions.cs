using Elnolin.ViewModels;

namespace Elnolin.Sdk.Enums
{
    /// <summary>
    /// The transcoding choices the device settings dialog compares the music setting with: not transcoding is
    /// MusicTranscoding.Origin (its "no conversion" member).
    /// </summary>
    public static class TranscodingConditions
    {
        public const MusicTranscoding DontTranscode = MusicTranscoding.Origin;
    }
}
