/*
 * A mutable pair of horizontal and vertical sizes; ToString gives "1920 x 1080" for (1920, 1080).
 */
namespace MotionTracker.Helper
{
    public class Resolution
    {
        public Resolution(int horizontal, int vertical)
        {
            Horizontal = horizontal;
            Vertical = vertical;
        }

        public override string ToString()
        {
            return string.Format("{0} x {1}", Horizontal, Vertical);

        }
        public int Horizontal { get; set; }

        public int Vertical { get; set; }

    }
}
