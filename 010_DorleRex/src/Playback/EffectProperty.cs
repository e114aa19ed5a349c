/*
 * Lists effect attributes. UpdateEffect on IPlayer and IPlaybackThread takes a list of these
 * values along with the visual items to update.
 */
namespace DorleRex.Playback
{
    public enum EffectProperty
    {
        TimeSpan,
        Text,
        Font,
        FontSize,
        FontStyle,
        Alignment,
        TextColor,
        OutlineColor,
        ShadowColor,
        BackgroundColor,
        LetterSpacing,
        LineSpacing,
        Scale,
        OffsetX,
        OffsetY,
        OutlineThickness,
        ShadowPosition,
        MousePosition
    }
}
