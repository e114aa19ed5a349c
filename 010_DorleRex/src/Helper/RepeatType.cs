/*
 * Repeat modes: Off, AB, Chapter and Title, Off being zero.
 */
namespace DorleRex.Helper
{
    public enum RepeatType
    {
        Off,
        AB,
        Chapter,
        Title
    }
}
