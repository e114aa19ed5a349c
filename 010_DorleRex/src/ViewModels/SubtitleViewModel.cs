using System.Windows;
using System.Windows.Input;
using DorleRex.Dialog;
using DorleRex.Helper;
using DorleRex.Resources;
using DorleRex.Timeline;
using DorleRex.Timeline.ViewModels;

namespace DorleRex.ViewModels
{
    /// <summary>
    /// The subtitle panel: the subtitle track being edited, which part of it is selected (text,
    /// subtitle style or translation style), the credit points a recognition would take, and the
    /// online recognition and translation. The online service is reached only through the account
    /// module; this program names no translation call of it, so a translation asked for is reported
    /// unavailable and no recognition runs.
    /// </summary>
    public class SubtitleViewModel : ViewModeBase
    {
        private bool isEnableAutoTranslate;
        private bool isSubtitleInprogress;
        private bool isRefreshAccountInfo;
        private bool isTextSelected;
        private bool isSubtitleStyleSelected;
        private bool isTranslateStyleSelected;
        private string pointNumber;
        private bool isServiceUnavailableShown;

        public SubtitleViewModel()
        {
            CancelAutoSubtitleCommand = new GenericCommand(o => IsSubtitleInprogress = false);
        }

        public SubtitleTrack SubtitleTrack
        {
            get
            {
                var mainWindow = Application.Current.MainWindow as MainWindow;
                return mainWindow == null || mainWindow.TimelineViewModel == null ? null : mainWindow.TimelineViewModel.SubtitleTrack;
            }
        }

        public ICommand CancelAutoSubtitleCommand { get; private set; }

        /// <summary>While subtitles are being recognised, editing and seeking wait.</summary>
        public bool IsSubtitleInprogress
        {
            get { return isSubtitleInprogress; }
            private set { isSubtitleInprogress = value; OnPropertyChanged("IsSubtitleInprogress"); }
        }

        /// <summary>Each subtitle edited is translated again.</summary>
        public bool IsEnableAutoTranslate
        {
            get { return isEnableAutoTranslate; }
            set { isEnableAutoTranslate = value; OnPropertyChanged("IsEnableAutoTranslate"); }
        }

        /// <summary>Subtitles are typed by hand (the editing window was asked for manual editing).</summary>
        public bool IsManualEditSubtitle
        {
            get
            {
                var mainWindow = Application.Current.MainWindow as MainWindow;
                return mainWindow != null && mainWindow.VideoPlaybackViewModel.PlaybackWindow != null
                    && mainWindow.VideoPlaybackViewModel.PlaybackWindow.IsManualSubtitleClicked;
            }
        }

        public bool IsRefreshAccountInfo
        {
            get { return isRefreshAccountInfo; }
            set { isRefreshAccountInfo = value; OnPropertyChanged("IsRefreshAccountInfo"); }
        }

        public bool IsTextSelected
        {
            get { return isTextSelected; }
            set { isTextSelected = value; OnPropertyChanged("IsTextSelected"); }
        }

        public bool IsSubtitleStyleSelected
        {
            get { return isSubtitleStyleSelected; }
            set { isSubtitleStyleSelected = value; OnPropertyChanged("IsSubtitleStyleSelected"); }
        }

        public bool IsTranslateStyleSelected
        {
            get { return isTranslateStyleSelected; }
            set { isTranslateStyleSelected = value; OnPropertyChanged("IsTranslateStyleSelected"); }
        }

        /// <summary>The credit points the recognition of the opened video takes, as shown ("-2").</summary>
        public string PointNumber
        {
            get { return pointNumber; }
            set { pointNumber = value; OnPropertyChanged("PointNumber"); }
        }

        /// <summary>
        /// Translating a subtitle needs the online service, which this program reaches through no named
        /// call: the item is left untranslated and the service is reported unavailable (once).
        /// </summary>
        public void SubtitleTranslation(SubtitleItem item)
        {
            if (item == null)
            {
                return;
            }
            item.IsTranslating = false;
            if (!isServiceUnavailableShown)
            {
                isServiceUnavailableShown = true;
                UXMessageBox.Show(Strings.IDS_SUBTITLE_SERVICE_UNAVAILABLE, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.OK);
            }
        }

        public void StopTranslate(SubtitleItem item)
        {
            if (item != null)
            {
                item.IsTranslating = false;
            }
        }

        public void UpdateUndoOperations()
        {
            var mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null && mainWindow.TimelineViewModel != null)
            {
                mainWindow.TimelineViewModel.UpdateUndoOperations();
            }
        }
    }
}
