/*
 * Declares two internal enums: alignment directions and the kinds of filled rectangle.
 */
namespace DTTextEdit
{
    internal enum AlignDirection
    {
        Forward,
        Back
    }
    internal enum FillRectType
    {
        OverwriteCaret,
        InsertCaret,
        LineMarker,
        UpdateArea
    }
}
