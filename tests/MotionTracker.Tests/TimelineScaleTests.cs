using MotionTracker.EditingUI;
using Xunit;

namespace MotionTracker.Tests
{
    /// <summary>
    /// The timeline's scale (TimeLineConstant), through which a drop, trim or move at a pixel offset
    /// becomes a frame of the model (TrackViewModel.InsertItems): 22 pixels a frame times the zoom,
    /// rounded to the nearest frame.
    /// </summary>
    public class TimelineScaleTests
    {
        [Fact]
        public void PixelOffsetsBecomeTheNearestFrameAtTheZoom()
        {
            Assert.Equal(10, TimeLineConstant.ConvertUIWidthToTime(0.5, 110));
            Assert.Equal(1, TimeLineConstant.ConvertUIWidthToTime(1, 30));
            Assert.Equal(2, TimeLineConstant.ConvertUIWidthToTime(1, 34));
            Assert.Equal(110, TimeLineConstant.ConvertTimeToUIWidth(0.5, 10));
            Assert.Equal(22, TimeLineConstant.GetRoundUIWidthFromUIWidth(1, 30));
        }
    }
}
