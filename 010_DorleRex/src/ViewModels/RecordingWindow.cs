/*
 * Wraps a capturable window as a UI list item with a display name, an enabled flag, a command and
 * a change-notifying thumbnail. NoneWindow is a disabled placeholder entry, and
 * RecordingWindowTitle marks header rows through IsTitle.
 */
using CaptureScreenLib;
using System;
using System.Windows.Input;
using System.Windows.Media;

namespace DorleRex.ViewModels
{
    public class RecordingWindow : RecordableWindow
    {
        public RecordingWindow(string title, IntPtr handle) : base(title, handle)
        {
        }

        /// <summary>
        /// The argument must cast to WindowRecordingSource, and the current main window must be a
        /// MainWindow, or construction throws.
        /// </summary>
        public RecordingWindow(RecordableWindow window) : base(window.Title, ((WindowRecordingSource)window).Handle)
        {
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            this.ItemCommand = mainWindow.ScreenRecorderViewModel.StartWindowRecordingCommand;
            this.IsEnabled = true;
        }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// For example, a window titled Notepad shows as the IDS_WINDOW text, then " - Notepad".
        /// </summary>
        public string DisplayName { get { return Resources.Strings.IDS_WINDOW + " - " + Title; } }

        public virtual bool IsTitle { get { return false; } }

        public ICommand ItemCommand { get; set; }

        private ImageSource thumbnail;
        public ImageSource Thumbnail
        {
            get { return thumbnail; }
            set
            {
                // Raises the change notification only when the value actually changes.
                if (value != thumbnail)
                {
                    thumbnail = value;
                    OnPropertyChanged(nameof(Thumbnail));
                }
            }
        }
    }

    public class NoneWindow : RecordingWindow
    {
        public NoneWindow(string title, IntPtr handle) : base(title, handle)
        {
            this.IsEnabled = false;
        }
    }

    public class RecordingWindowTitle : RecordingWindow
    {
        public RecordingWindowTitle(string title, IntPtr handle) : base(title, handle)
        {
        }

        /// <summary>
        /// Lets item templates tell header rows from real windows.
        /// </summary>
        public override bool IsTitle => true;
    }
}
