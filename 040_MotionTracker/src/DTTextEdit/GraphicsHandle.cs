/*
 * Enums for the text editor covering text alignment, drawing resource kinds, scroll directions and
 * move axis; values count up from zero.
 */
using System.Windows;
using System.Windows.Media;

namespace DTTextEdit
{
    enum StringAlignment
    {
        Left,
        Center,
        Right,
    }

    enum ResourceType
    {
        Font,
        Brush,
        Antialias,
        InlineChar
    }

    enum ScrollDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    enum MoveFlow
    {
        Horizontical,
        Vertical
    }
}
