/*
 * Describes the window chrome and state that a view exposes to its host: title bar, back and
 * refresh buttons, zoom, thumbnail size and progress. Views are identified by ViewType bit flags.
 */
using Ellemex.Duplicate.ViewModels;
using System;
using System.Windows.Input;

namespace Ellemex.Duplicate.Views
{
    public interface IViewCommon
    {
        bool IsShowMainWindowTitleBar { get; }

        bool IsShowMainWindowBackButton { get; }

        string Title { get; }

        bool IsShowRefreshButton { get; }

        ICommand RefreshCommand { get; }

        bool IsZoomVisible { get; }

        /// <summary>
        /// This and ThumbnailSize are the only settable members. Every other member is read-only to
        /// callers.
        /// </summary>
        bool IsZooming { get; set; }

        int ThumbnailSize { get; set; }

        ViewType CurrentViewType { get; }

        bool IsInProgressing { get; }

        bool IsShowSimilarSettingCombox { get; }


        bool IsShowMarkButton { get; }

        bool IsShowViewTypeChangeButton { get; }

    }
    /// <summary>
    /// Each member is a distinct bit, so values can be combined. For example, HomeView |
    /// SummaryView is 0x11.
    /// </summary>
    [Flags]
    public enum ViewType
    {
        HomeView = 0x1,
        DuplicateView = 0x2,
        ImageDetailView = 0x4,
        FolderDetailView = 0x8,
        SummaryView = 0x10,
        ToDeleteView = 0x20,
        SimilarView = 0x40,
        SimilarDetailView = 0x80
    }
}
