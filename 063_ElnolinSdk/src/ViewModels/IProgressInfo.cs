/*
 * Describes one progress entry for display: text fields, total progress, indeterminate and success
 * flags, remaining time, and cancel and go-back commands. TotalRemainTime is a non-nullable
 * TimeSpan, so HasTotalRemainTime is the separate flag beside it.
 */
using System;
using System.Windows.Input;

namespace Elnolin.Sdk.ViewModels
{
    public interface IProgressInfo
    {
        string Description { get; }

        string ProgressInfo { get; }

        string ProgressDetails { get; }

        string ProgressBubble { get; }

        string ToolTip { get; }

        int TotalProgress { get; }

        bool IsIndeterminate { get; }

        bool IsCancelButtonHidden { get; }

        bool IsSuccessfullyDone { get; }

        bool HasTotalRemainTime { get; }

        TimeSpan TotalRemainTime { get; }

        ICommand CancelCommand { get; }

        ICommand GoBackCommand { get; }
    }
}
