using System.Windows;

namespace CommonUI.Controls
{
    /// <summary>
    /// Footer button layouts for a shell dialog.
    /// </summary>
    public enum ShellDialogFooterButtonLayout
    {
        Default,

        SplitThree
    }

    public enum IndicatorStatus
    {
        None,

        Pending,

        Running,

        Done,

        Failed
    }

    /// <summary>
    /// Dialog size classes, largest to smallest.
    /// </summary>
    public enum DialogType
    {
        Max,

        Standard,

        Min,

        // 040's MessageDialog names: the frame with the "don't show again" header row takes the
        // standard width, the bare message the smallest.
        Header = Standard,

        ContentOnly = Min
    }

    internal enum ShellDialogWidthProfile
    {
        Titled,

        Inline,

        Content
    }
}
