/*
 * Nine positions in a 3×3 grid, from TopLeft = 0 through BottomRight = 8.
 */
namespace Ellemex.Recode.Controls
{
    public enum AnchorPoint
    {
        TopLeft,
        TopCenter,
        TopRight,
        CenterLeft,
        Center,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
