/*
 * Bit flags for the directions a drag may scroll or insert along. The combined values are ORs of
 * single bits, e.g. WrapVertical = 0x1 | 0x8 = 0x9.
 */
using System;
namespace BraveRex.Controls
{
    [Flags]
    public enum DragDropOrientations
    {
        None = 0x0,
        HorizontalScroll = 0x1,
        VerticalScroll = 0x2,
        HorizontalInsert = 0x4,
        VerticalInsert = 0x8,
        BothHorizontal = HorizontalInsert | HorizontalScroll,
        BothVertical = VerticalInsert | VerticalScroll,
        WrapVertical = HorizontalScroll | VerticalInsert

    }
}
