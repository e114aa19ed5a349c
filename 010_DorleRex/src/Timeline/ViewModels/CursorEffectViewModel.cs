/*
 * Cursor effect enums: circle animation styles, each carrying a 32-bit value through the Generic
 * attribute, and numbered cursor styles.
 */
using DorleRex.Helper;

namespace DorleRex.Timeline.ViewModels
{
    public enum AnimationStyle
    {
        /// <summary>
        /// None carries zero, unlike every circle style.
        /// </summary>
        [Generic(0)]
        None,
        [Generic(0xFF0000FF)]
        BlueCircle,
        [Generic(0xFFFF0000)]
        RedCircle,
        [Generic(0xFFFFFF00)]
        YellowCircle,
        [Generic(0xFF00FF00)]
        GreenCircle,
        [Generic(0xFFFFFFFF)]
        WhiteCircle,
    }

    public enum CursorStyle
    {
        /// <summary>
        /// Numbering starts at one, so default(CursorStyle) is 0 and matches no named member.
        /// </summary>
        Normal = 1,
        Arrow = 2,
        Circle = 3,
        Pointer = 4,
        Hand = 5,
        RedArrow = 6,
        BlueArrow = 7,
        WhiteArrow = 8,
        Watermelon = 9,
        Pencil = 10
    }
}
