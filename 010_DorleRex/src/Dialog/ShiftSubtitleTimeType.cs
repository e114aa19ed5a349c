/*
 * Scopes for a subtitle time shift: all, selected, or selected onward.
 */
namespace DorleRex.Dialog
{
    public enum ShiftSubtitleTimeType
    {
        AllLines,
        SelectedLine,
        SelectedAndSubsequentLines
    }
}
