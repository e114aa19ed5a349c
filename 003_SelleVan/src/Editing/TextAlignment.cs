/*
 * Defines text alignment values where Left is zero, so Center is 1 and Right is 2.
 */
namespace SelleVan.Editing
{
    public enum TextAlignment
    {
        Initial = -2,
        None = -1,
        Left = 0,
        Center,
        Right
    }
}
