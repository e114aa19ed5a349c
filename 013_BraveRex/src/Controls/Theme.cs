/*
 * Two UI themes: Bright = 0 and Dark = 1.
 */
namespace BraveRex.Controls
{
    public enum Theme
    {
        Bright,
        Dark
    }
}
