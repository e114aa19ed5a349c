/*
 * Lists the subtitle attributes, from timing and text through font, colours, spacing, scale,
 * offsets, outline and shadow.
 */
using System;

namespace DorleRex.Playback
{
    public enum SubtitleProperty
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
        LetterSpacing,
        LineSpacing,
        Scale,
        OffsetX,
        OffsetY,
        OutlineThickness,
        ShadowPosition
    }
}
