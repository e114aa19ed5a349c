/*
 * Shows a progress value and state on the main window's taskbar button through WPF's
 * TaskbarItemInfo. The TaskbarItemInfo is created the first time it is needed. When there is no
 * application or main window, writes are dropped and reads return neutral values.
 */
using System;
using System.Windows;
using System.Windows.Shell;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The progress shown on the program's taskbar button (the main window's TaskbarItemInfo).
    /// Set on the UI thread.
    /// </summary>
    public class Taskbar
    {
        /// <summary>
        /// Every access to Info, even a read of Progress, attaches a new TaskbarItemInfo to the
        /// main window if it has none. It returns null only when there is no current application or
        /// no main window yet.
        /// </summary>
        private TaskbarItemInfo Info
        {
            get
            {
                var window = Application.Current != null ? Application.Current.MainWindow : null;
                if (window == null)
                {
                    return null;
                }
                if (window.TaskbarItemInfo == null)
                {
                    window.TaskbarItemInfo = new TaskbarItemInfo();
                }
                return window.TaskbarItemInfo;
            }
        }

        /// <summary>The progress, 0 to 1.</summary>
        public double Progress
        {
            // Before a main window exists, a read returns 0 and a write is silently ignored.
            get { var info = Info; return info != null ? info.ProgressValue : 0; }
            set { var info = Info; if (info != null) info.ProgressValue = value; }
        }

        public TaskbarItemProgressState ProgressState
        {
            // With no window, a read returns None, the state that shows no progress.
            get { var info = Info; return info != null ? info.ProgressState : TaskbarItemProgressState.None; }
            set { var info = Info; if (info != null) info.ProgressState = value; }
        }
    }
}
