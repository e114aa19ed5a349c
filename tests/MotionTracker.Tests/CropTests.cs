using MotionTracker.EditingUI;
using MotionTracker.Helper;
using Xunit;

namespace MotionTracker.Tests
{
    /// <summary>
    /// The crop settings of the tracked video (VideoCropVM): margins in source pixels, refitted to
    /// the chosen aspect ratio.
    /// </summary>
    public class CropTests
    {
        [Fact]
        public void ChoosingAnAspectRatioRefitsTheCropAboutItsCentre()
        {
            VideoCropVM crop = new VideoCropVM(1600, 900);
            crop.Crop = new CropRectD();

            crop.AspectRatio = CropAspectRatio.AR4_3;

            // A 4:3 crop of the full 1600 x 900 frame is 1200 wide, 200 cut from each side.
            Assert.Equal(new[] { 200, 0, 200, 0 }, new[] { crop.Left, crop.Top, crop.Right, crop.Bottom });
        }
    }
}
