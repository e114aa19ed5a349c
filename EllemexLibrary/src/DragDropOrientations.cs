using System;

namespace Ellemex.Library
{
    /// <summary>
    /// The directions in which a drop target inserts the dropped items (and scrolls).
    /// </summary>
    [Flags]
    public enum DragDropOrientations
    {
        None = 0x0,
        HorizontalScroll = 0x1,
        VerticalScroll = 0x2,
        HorizontalInsert = 0x4,
        VerticalInsert = 0x8,
        All = HorizontalScroll | VerticalScroll | HorizontalInsert | VerticalInsert,
    }
}
