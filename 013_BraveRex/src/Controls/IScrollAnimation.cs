/*
 * Holds a settable switch for animated scrolling on the implementer.
 */
namespace BraveRex.Controls
{
    public interface IScrollAnimation
    {
        bool IsScrollAnimationEnabled { get; set; }
    }
}
