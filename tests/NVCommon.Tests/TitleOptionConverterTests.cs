/*
 * Checks, for each listed frame rate, that DoubleToFrameRate maps the result of FrameRateToDouble
 * back to the same value. This includes the rates whose names carry a fractional part.
 */
using SelleVan.Common;
using Xunit;

namespace NVCommon.Tests
{
    public class TitleOptionConverterTests
    {
        [Theory]
        [InlineData(OptionsFrameRate.FrameRate_23_976)]
        [InlineData(OptionsFrameRate.FrameRate_24)]
        [InlineData(OptionsFrameRate.FrameRate_25)]
        [InlineData(OptionsFrameRate.FrameRate_29_97)]
        [InlineData(OptionsFrameRate.FrameRate_50)]
        [InlineData(OptionsFrameRate.FrameRate_59_94)]
        public void FrameRatesConvertBackFromTheirValue(OptionsFrameRate rate)
        {
            Assert.Equal(rate, TitleOptionConverter.DoubleToFrameRate(TitleOptionConverter.FrameRateToDouble(rate)));
        }
    }
}
