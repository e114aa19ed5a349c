/*
 * Read-only output format of a movie: its name plus video and audio parameters, with IsSame for
 * comparing against another setting.
 */
using SelleVan.Common;
using SelleVan.Editing;

namespace SelleVan.MovieOption.Interface
{
    public interface IMovieSetting
    {
        string MovieName { get; }

        VMDAspectRatio AspectRatio { get; }
        VMDSampleFormat SampleFormat { get; }
        VMDResolution Resolution { get; }
        VMDFrameRate FrameRate { get; }
        VMDSamplingRate SamplingRate { get; }
        VMDAudioChannel AudioChannel { get; }

        bool IsSame(IMovieSetting setting);
    }
}
