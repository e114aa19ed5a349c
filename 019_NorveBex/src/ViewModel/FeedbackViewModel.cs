/*
 * Backs a feedback dialog: it collects a message, contact details, system information, an optional
 * log file and an optional screenshot of the main window, and sends them through FeedbackService.
 * The constructor captures the screenshot, lists the log folder and reads OS details once;
 * commands then act on that state. Sending merges the text fields into one detail string, turns
 * the selected attachments into files and closes the passed window only after the send completes.
 * The screenshot can be replaced by the result of an image editor dialog before sending.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Shell;
using Newtonsoft.Json.Linq;
using NorveBex.Util;
using NorveBex.View;
using SharpCompress.Archives;
using SharpCompress.Common;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace NorveBex.ViewModel
{
    public class FeedbackViewModel : ViewModelBase
    {
        public string Content
        {
            get => _content;
            set
            {
                Set(ref _content, value);
                // Without this notification the send button would keep its old enabled state,
                // because CanSendFeedBack depends only on Content.
                SendFeedBackCommand.RaiseCanExecuteChanged();
            }
        }
        private string _content;

        public string Email
        {
            get => _email;
            set
            {
                Set(ref _email, value);
                // Shows the additional comment field only for addresses that match the regex,
                // which is tested against a lower-cased copy so upper-case input also matches.
                ShowAdditionalComment = Regex.IsMatch(value.ToLowerInvariant(), @".+?@ellemex\.com");
            }
        }
        private string _email;

        public string FullName
        {
            get => _fullName;
            set => Set(ref _fullName, value);
        }
        private string _fullName;

        public bool UploadScreenshot
        {
            get => _uploadScreenshot;
            set => Set(ref _uploadScreenshot, value);
        }
        private bool _uploadScreenshot;

        public RelayCommand<Window> SendFeedBackCommand { get; }
        public ObservableCollection<FileInfo> LogFiles { get; }

        public BitmapSource ScreenShot
        {
            get => _screenShot;
            set => Set(ref _screenShot, value);
        }
        private BitmapSource _screenShot;

        public FileInfo LogFile
        {
            get => _selectedLogFile;
            set => Set(ref _selectedLogFile, value);
        }
        public bool UploadLog
        {
            get => _uploadLog;
            set => Set(ref _uploadLog, value);
        }

        public string AdditionalComment
        {
            get => _additionComment;
            set => Set(ref _additionComment, value);
        }

        public bool ShowAdditionalComment
        {
            get => _showAdditionalComment;
            set => Set(ref _showAdditionalComment, value);
        }

        #region Feedback container
        private FileInfo _selectedLogFile;
        private bool _uploadLog;
        private string _additionComment;
        private bool _showAdditionalComment;
        #endregion

        public ICommand ViewLogCommand { get; }
        public ICommand ViewScreenshotCommand { get; }

        private readonly FeedbackService _service;

        /// <summary>
        /// Feedback of System Information
        /// </summary>
        public string SystemInfo
        {
            get => _systemInfo;
            set => Set(ref _systemInfo, value);
        }
        private string _systemInfo;

        #region MarkDown

        public RelayCommand EditImageCommand { get; private set; }

        #endregion

        public FeedbackViewModel()
        {
            _service = new FeedbackService();
            // The command parameter is the dialog window, which the send handler closes on
            // success.
            SendFeedBackCommand = new RelayCommand<Window>(SendFeedBackAsync, CanSendFeedBack);
            ViewLogCommand = new RelayCommand(ViewLog, CanViewLog);
            ViewScreenshotCommand = new RelayCommand(ViewScreenshot);
            EditImageCommand = new RelayCommand(EditImage);
            var logFolder = new DirectoryInfo(App.Logger.LogFolder);
            LogFiles = new ObservableCollection<FileInfo>(logFolder.Exists ? logFolder.GetFiles() : new FileInfo[0]);
            // Picks the last entry in the order GetFiles returned, or null when the folder is
            // missing or empty.
            LogFile = LogFiles.Count > 0 ? LogFiles[LogFiles.Count - 1] : null;
            if (Application.Current?.MainWindow != null)
            {
                ScreenShot = CreateScreenShot(Application.Current.MainWindow);
            }
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT Caption, Version FROM Win32_OperatingSystem"))
                {
                    // Each returned object overwrites SystemInfo, so only the last one is kept.
                    foreach (var os in searcher.Get())
                    {
                        SystemInfo = os["Caption"] + " " + os["Version"] + Environment.NewLine + "USBxCOPY " + Product.Version;
                    }
                }
            }
            catch (Exception)
            {
                // Any WMI failure falls back to the runtime's OS version string.
                SystemInfo = Environment.OSVersion + Environment.NewLine + "USBxCOPY " + Product.Version;
            }
        }

        #region privates


        /// <summary>
        /// Draws the element through a VisualBrush into an off-screen visual and rasterises it at
        /// 96 DPI, so a 800.6 by 600 element gives an 800 by 600 bitmap because the cast truncates.
        /// </summary>
        private BitmapSource CreateScreenShot(UIElement root)
        {
            var visual = new DrawingVisual();
            var rect = new Rect(root.RenderSize);
            using (var c = visual.RenderOpen()) // ①オブジェクトの内容を描く
            {
                c.DrawRectangle(new VisualBrush(root), null, rect); // UI描画を設定
            }
            var bmp = new RenderTargetBitmap((int)rect.Width, (int)rect.Height, 96, 96, PixelFormats.Default);
            bmp.Render(visual);
            return bmp;
        }

        private FileInfo SaveAsFile(BitmapSource source)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            // The name carries only the time of day, so two saves within the same second reuse one
            // path.
            var filePath = new FileInfo(Path.Combine(Path.GetTempPath(), "USBxCOPY " + DateTime.Now.ToString("HH-mm-ss") + ".png"));
            using (var stream = filePath.OpenWrite())
            {
                encoder.Save(stream);
            }
            return filePath;
        }

        /// <summary>
        /// Exceptions from the await are caught here, so a failed send shows a message box and
        /// leaves the window open.
        /// </summary>
        private async void SendFeedBackAsync(Window _)
        {
            try
            {
                var mergedDetail = Content + Environment.NewLine + SystemInfo + Environment.NewLine;
                if (!string.IsNullOrWhiteSpace(AdditionalComment))
                {
                    mergedDetail += "AdditionalComment : " + AdditionalComment + Environment.NewLine;
                }
                if (!string.IsNullOrWhiteSpace(Email))
                {
                    mergedDetail += "Email : " + Email;
                }
                // An unticked option leaves null in its slot, so the array always has two entries:
                // log first, then screenshot. The screenshot is written to a temp PNG only when it
                // will be sent.
                var files = new[] { UploadLog ? LogFile : null, UploadScreenshot ? SaveAsFile(ScreenShot) : null };
                await _service.SendFeedbackAsync(FullName, Email, mergedDetail, files);
                _.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private bool CanSendFeedBack(Window arg)
        {
            return !string.IsNullOrWhiteSpace(Content);
        }

        private void ViewLog()
        {
            try
            {
                // Opens the log with the shell's default handler; any failure is ignored.
                Process.Start(LogFile.FullName);
            }
            catch
            {

            }
        }
        private bool CanViewLog() => LogFile?.Exists ?? false;

        private void ViewScreenshot()
        {
            try
            {
                // Writes a new temp PNG on each view, so edits made since the last view are shown.
                Process.Start(SaveAsFile(ScreenShot).FullName);
            }
            catch
            {
            }
        }

        private void EditImage()
        {
            var view = new ImageEditWindow();
            var viewModel = new ImageEditViewModel(ScreenShot, view, new CanvasItemProvider());
            view.DataContext = viewModel;
            // The edited image replaces the screenshot only when the dialog returns true;
            // cancelling keeps the previous image.
            if (view.ShowDialog() == true)
            {
                ScreenShot = viewModel.Rendered;
            }
        }
        #endregion
    }
}
