/*
 * Holds frame rates as double constants, with -1 marking an invalid rate; the private constructor
 * keeps the class from being created.
 */
namespace Elnolin.DataModel
{
    /// <summary>
    /// Known valid frame rates.
    /// </summary>
    public sealed class FrameRate
    {
        public const double Invalid = -1;

        public const double Fps23Point976 = 23.976;

        public const double Fps24 = 24;

        public const double Fps25 = 25;

        public const double Fps29DPoint97 = 29.97;

        public const double Fps30 = 30;

        private FrameRate()
        {
            // static class
        }
    }
}
