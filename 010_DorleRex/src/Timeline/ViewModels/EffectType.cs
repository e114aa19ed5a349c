/*
 * Kinds of timeline effect, with None as the zero default.
 */
namespace DorleRex.Timeline.ViewModels
{
    public enum EffectType
    {
        None,
        Subtitle,
        Zoom,
        Mouse,
        Audio
    }
}
