/*
 * Holds shared preview sizing numbers as public static fields, so any code can read or reassign
 * them while the program runs.
 */
namespace MotionTracker.Converters
{
    public static class PreviewSizeConst
    {
        public static double PreviewExWidth = 32;
        public static double PreviewExHeight = 145;
        public static double PreviewRatio = 16.0 / 9.0;
        public static double DefaultRatio = 4.0 / 3.0;

        public static double RulerScale = 6.0;
        public static double RulerHeight = 16;
    }
}
