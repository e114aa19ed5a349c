/*
 * Checks RefTime's conversions between frame counts and durations in 100-nanosecond units, and its
 * choice of export bitrates from size, frame rate and the last argument.
 */
using DorleRex.Helper;
using Xunit;

namespace DorleRex.Tests
{
    public class RefTimeTests
    {
        [Fact]
        public void FramesAndDurationsConvertAtTheTimelineRate()
        {
            // Two seconds at 30 fps are 60 frames; 60 frames at 29.97 fps are 2.002 s.
            Assert.Equal(60, RefTime.DurationToFrameCount(20000000L, 30));
            // 60 / 29.97 s is 2.002002... s, and the result 20020020 shows that the fraction below
            // one unit is dropped.
            Assert.Equal(20020020, RefTime.FrameCountToDuration(60, 29.97));
        }

        [Fact]
        public void ExportBitrateFollowsTheFirstFittingLevel()
        {
            RefTime.GetDefaultProfileBitrate(1920, 1080, 30, 1, out long bitrateDefault, out long bitrateMax, out long suggest, 0);
            Assert.Equal(10000000, bitrateDefault);
            Assert.Equal(20000000, bitrateMax);

            RefTime.GetDefaultProfileBitrate(1920, 1080, 30, 1, out long hevcDefault, out long hevcMax, out long hevcSuggest, 2);
            Assert.True(hevcMax > 0);

            // A size and rate beyond every level find no fitting entry, and the outputs come back
            // as 0 rather than as a fallback.
            RefTime.GetDefaultProfileBitrate(100000, 100000, 240, 1, out long none, out long noneMax, out long noneSuggest, 0);
            Assert.Equal(0, none);
            Assert.Equal(0, noneMax);
        }
    }
}
