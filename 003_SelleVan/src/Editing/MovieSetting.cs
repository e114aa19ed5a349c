/*
 * Holds a movie's format as plain settable properties and fills them from other sources. The copy
 * constructor takes all seven fields from another IMovieSetting, or leaves them at their defaults
 * when given null. SetSettingFromTrackerOption derives the format from a MotionTrackerOption's
 * timeline and audio data. IsSame compares all seven fields.
 */
using SelleVan.Common;
using SelleVan.MovieOption.Interface;

namespace SelleVan.Editing
{
    /// <summary>
    /// The format of a movie: name, picture (aspect, size, frame rate, TV standard) and sound
    /// (sampling rate, channels).
    /// </summary>
    public class MovieSetting : IMovieSetting
    {
        public MovieSetting()
        {
        }

        public MovieSetting(IMovieSetting setting)
        {
            if (setting != null)
            {
                MovieName = setting.MovieName;
                AspectRatio = setting.AspectRatio;
                SampleFormat = setting.SampleFormat;
                Resolution = setting.Resolution;
                FrameRate = setting.FrameRate;
                SamplingRate = setting.SamplingRate;
                AudioChannel = setting.AudioChannel;
            }
        }

        public string MovieName { get; set; }

        public VMDAspectRatio AspectRatio { get; set; }

        public VMDSampleFormat SampleFormat { get; set; }

        public VMDResolution Resolution { get; set; }

        public VMDFrameRate FrameRate { get; set; }

        public VMDSamplingRate SamplingRate { get; set; }

        public VMDAudioChannel AudioChannel { get; set; }

        /// <summary>
        /// Takes the format of the tracked video: the timeline's size, display aspect and frame
        /// rate, and the sound's rate and channels. A frame rate of 25 or 50 is PAL, others NTSC.
        /// </summary>
        public void SetSettingFromTrackerOption(MotionTrackerOption option)
        {
            uint width = option.timeline.width;
            uint height = option.timeline.height;
            // Width and height are unsigned in the option and are cast to int for VMDResolution.
            Resolution = VMDResolution.FromInt((int)width, (int)height);
            uint numerator = option.timeline.displayAspectNumerator;
            uint denominator = option.timeline.displayAspectDenominator;
            // Without a display aspect the pixel size is used instead; for example, 1920 × 1080
            // with no aspect gives 1920 / 1080, about 1.78.
            if (numerator == 0 || denominator == 0)
            {
                numerator = width;
                denominator = height;
            }
            // The zero check covers a timeline whose height is also 0, giving a ratio of 0 instead
            // of dividing by zero.
            AspectRatio = VMDAspectRatio.FromDouble(denominator == 0 ? 0 : numerator / (double)denominator);
            // For example, 30000 / 1001 gives about 29.97; a zero denominator gives 0.
            double frameRate = option.timeline.frameRateDenominator == 0 ? 0 : option.timeline.frameRateNumerator / (double)option.timeline.frameRateDenominator;
            FrameRate = VMDFrameRate.FromDouble(frameRate);
            // A rate that AreMoreClose matches to 25 or 50 selects PAL; any other rate, 0
            // included, selects NTSC.
            SampleFormat = (frameRate.AreMoreClose(25) || frameRate.AreMoreClose(50)) ? VMDSampleFormat.FromPAL() : VMDSampleFormat.FromNTSC();
            SamplingRate = VMDSamplingRate.FromInt((int)option.audio.samplingRate);
            AudioChannel = VMDAudioChannel.FromInt((int)option.audio.channels);
        }

        public bool IsSame(IMovieSetting setting)
        {
            // A null setting never matches. The VMD fields compare with their == operator, and the
            // names compare exactly, with case counted.
            return setting != null
                && MovieName == setting.MovieName
                && AspectRatio == setting.AspectRatio
                && SampleFormat == setting.SampleFormat
                && Resolution == setting.Resolution
                && FrameRate == setting.FrameRate
                && SamplingRate == setting.SamplingRate
                && AudioChannel == setting.AudioChannel;
        }
    }
}
