/*
 * Frame durations in milliseconds: 1000/25 = 40, and 1000/30 ≈ 33.3, cut to 33.
 */
namespace DorleRex.Playback
{
    internal enum FrameMSec
    {
        Invalid = 0,
        Fps25 = 40,
        Fps30 = 33
    }
}
