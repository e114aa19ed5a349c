/*
 * An export dialog that works on the main window's playback view model, which it uses as
 * DataContext. It mirrors the model's VideoBitrate into a string property for the bitrate box. On
 * export it picks the file extension from the audio options, asks before overwriting, then hands
 * the file name to the model and starts the export. Both string properties validate through static
 * callbacks. The text-changed handlers revert failed binding updates by restoring the bound text.
 * The model's change event is subscribed only while the dialog is loaded.
 */
using CommonUI;
using DorleRex.ViewModels;
using DorleRex.Resources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.ComponentModel;
using System.Windows.Data;
using DorleRex.Helper;

namespace DorleRex.Dialog
{
    /// <summary>
    /// Interaction logic for SaveasDialog.xaml
    /// </summary>
    public partial class SaveAsDialog : CommonUI.Controls.ShellDialogWindow
    {
        /// <summary>
        /// A string mirror of the model's VideoBitrate; every write is checked by
        /// ValidateBitrateValue.
        /// </summary>
        public string VideoBitrateString
        {
            get { return (string)GetValue(VideoBitrateStringProperty); }
            set { SetValue(VideoBitrateStringProperty, value); }
        }

        // Using a DependencyProperty as the backing store for VideoBitrate.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty VideoBitrateStringProperty =
            DependencyProperty.Register("VideoBitrateString", typeof(string), typeof(SaveAsDialog), new PropertyMetadata("1", null, null), ValidateBitrateValue);
	
        /// <summary>
        /// The export file name without extension; ValidateFilenameValue rejects any write that
        /// contains characters invalid in file names.
        /// </summary>
        public string Filename
        {
            get { return (string)GetValue(FilenameProperty); }
            set { SetValue(FilenameProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Filename.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty FilenameProperty =
            DependencyProperty.Register("Filename", typeof(string), typeof(SaveAsDialog), new PropertyMetadata("1", null, null), ValidateFilenameValue);

        /// <summary>
        /// Taken from the main window in the constructor; the handlers below use it directly and
        /// rely on it being set.
        /// </summary>
        private VideoPlaybackViewModel videoPlaybackViewModel;

		public SaveAsDialog()
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                videoPlaybackViewModel = mainWindow.VideoPlaybackViewModel;
                if (videoPlaybackViewModel != null)
                {
                    // Seeded before InitializeComponent so the bitrate box starts with the model's
                    // current value.
                    VideoBitrateString = videoPlaybackViewModel.VideoBitrate.ToString();

                    DataContext = videoPlaybackViewModel;
                }
            }
            Loaded += SaveAsDialog_Loaded;
            Unloaded += SaveAsDialog_Unloaded;
            InitializeComponent();
        }

        private void SaveAsDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            videoPlaybackViewModel.PropertyChanged -= VideoPlaybackViewModel_PropertyChanged;
        }

        private void SaveAsDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribing on Loaded and unsubscribing on Unloaded limits model updates to the time
            // the dialog is loaded.
            videoPlaybackViewModel.PropertyChanged += VideoPlaybackViewModel_PropertyChanged;
        }

        private void VideoPlaybackViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "VideoBitrate")
            {
                VideoBitrateString = videoPlaybackViewModel.VideoBitrate.ToString();
            }
        }

        public static bool ValidateFilenameValue(object value)
        {
            String s = (string)value;
            char[] invalidChars = Path.GetInvalidFileNameChars();
            // An empty name passes, since only the presence of an invalid character fails the
            // check.
            if (s.IndexOfAny(invalidChars) >= 0)
            {
                return false;
            }

            return true;
        }

        public static bool ValidateBitrateValue(object value)
        {
            int result;
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            string str = (string)value;
            // A leading zero rejects the text, so "0" and "0128" both fail; "" skips this test and
            // fails in TryParse.
            if (str.Length > 0 && str.ElementAt(0) == '0')
            {
                return false;
            }
            // Accepts whole numbers from 0 up to the model's MaxVideoBitrate; for example, with a
            // maximum of 8000, "9000" fails. The minimum is enforced later, when the box loses
            // focus.
            return Int32.TryParse((string)value, out result) && result >= 0 && result <= mainWindow.VideoPlaybackViewModel.MaxVideoBitrate;
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ExportBtn_Click(object sender, RoutedEventArgs e)
        {
            string filepath = videoPlaybackViewModel.CurrentItem.Uri.LocalPath;
            // MP4 unless exporting audio only, in which case the AAC encoder gives .m4a and any
            // other encoder gives .wav.
            string extension = ".mp4";
            if (videoPlaybackViewModel.IsExportAudioOnly)
            {
                if (videoPlaybackViewModel.IsAACAudioEncoder)
                {
                    extension = ".m4a";
                }
                else
                {
                    extension = ".wav";
                }
            }

            // The checked path is ExportPath, a backslash, Filename and the extension, so folder
            // Out, name clip and .mp4 give Out\clip.mp4. Answering No leaves the dialog open for a
            // new name.
            if (File.Exists(videoPlaybackViewModel.ExportPath + "\\" + Filename + extension))
            {
                string stringOverWrite = String.Format(Strings.IDS_FILE_EXIST, Filename + extension);
                if (UXMessageBox.Show(videoPlaybackViewModel.PlaybackWindow, stringOverWrite, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // The dialog closes before the name is handed over and ExportFile runs.
            this.Close();

            videoPlaybackViewModel.ExportFileName = Filename;

            videoPlaybackViewModel.ExportFile();
        }

        private void SelectPathBtn_Click(object sender, RoutedEventArgs e)
        {
            // The folder picker opens at the current export folder if it exists, otherwise at the
            // user's Videos folder, and is owned by this window's handle.
            string str = FolderBrowseDialog.SelectFolder(
                (!String.IsNullOrEmpty(videoPlaybackViewModel.ExportPath) && System.IO.Directory.Exists(videoPlaybackViewModel.ExportPath)) ? videoPlaybackViewModel.ExportPath :
                    Environment.GetFolderPath(Environment.SpecialFolder.MyVideos),
                this.GetHandle());
            // An empty result changes nothing. A folder that fails CanSaveFile is reported and not
            // kept. Otherwise the folder becomes both the model's export path and the stored
            // export folder setting.
            if (!String.IsNullOrEmpty(str))
            {
                if (!ScreenRecorderHelper.CanSaveFile(str))
                {
                    UXMessageBox.Show(String.Format(Strings.IDS_SAVE_FILE_ERROR, str), Strings.IDS_APPLICATION_TITLE, MessageBoxButton.OK);
                }
                else
                {
                    videoPlaybackViewModel.ExportPath = str;
                    CommonSettings.Instance.ExportFolder = str;
                }
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int parseRes = 0;
            // Rejects typed text that does not parse as an integer, so keys such as "-" or "a" are
            // dropped; this filters typing only.
            bool result = Int32.TryParse(e.Text, out parseRes);
            e.Handled = !result;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moving focus to bord takes focus from the text boxes, so their LostFocus handling
            // applies the pending edit.
            bord.Focus();
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                bord.Focus();
            }
        }

        private void VideobitrateTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            // IsInitialized keeps this handler from acting on TextChanged raised while the XAML is
            // still loading.
            if (!IsInitialized || textBox == null)
                return;

            BindingExpression binding = textBox.GetBindingExpression(TextBox.TextProperty);

            // After a rejected update, the box is reset to the last accepted value and fully
            // selected, so the next keystroke replaces it.
            if (binding != null && binding.Status == BindingStatus.UpdateSourceError)
            {

                binding.UpdateTarget();

                textBox.Select(0, textBox.Text.Length);
            }
        }

        private void VideobitrateTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
            int result = 0;
            // Clamps into the model's range: with a range of 1000 to 8000, 500 becomes 1000 in
            // both the box and the model, 9000 becomes 8000, and 4000 is stored as is. Text that
            // does not parse is ignored.
            if (Int32.TryParse((sender as TextBox).Text, out result))
            {
                if (result < videoPlaybackViewModel.MinVideoBitrate)
                {
                    VideoBitrateString = videoPlaybackViewModel.MinVideoBitrate.ToString();
                    videoPlaybackViewModel.VideoBitrate = videoPlaybackViewModel.MinVideoBitrate;
                }
                else if (result > videoPlaybackViewModel.MaxVideoBitrate)
                {
                    VideoBitrateString = videoPlaybackViewModel.MaxVideoBitrate.ToString();
                    videoPlaybackViewModel.VideoBitrate = videoPlaybackViewModel.MaxVideoBitrate;
                }
                else
                {
                    videoPlaybackViewModel.VideoBitrate = result;
                }
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (videoPlaybackViewModel.VideoBitrateView.CurrentItem == null)
                return;

            VideoBitrateType bitrate = (VideoBitrateType)videoPlaybackViewModel.VideoBitrateView.CurrentItem;

            // IsInitBitrate stays raised while the preset value is assigned, so the slider handler
            // below does not relabel the choice as custom.
            videoPlaybackViewModel.IsInitBitrate = true;
            if (bitrate == VideoBitrateType.High)
            {
                videoPlaybackViewModel.VideoBitrate = videoPlaybackViewModel.MaxVideoBitrate;
            }
            else if (bitrate == VideoBitrateType.Low)
            {
                videoPlaybackViewModel.VideoBitrate = videoPlaybackViewModel.MinVideoBitrate;
            }
            else if (bitrate == VideoBitrateType.Original)
            {
                videoPlaybackViewModel.VideoBitrate = videoPlaybackViewModel.OriginalBitrate;
            }
            else
            {
                // Any other preset uses MediumBitrate.
                videoPlaybackViewModel.VideoBitrate = videoPlaybackViewModel.MediumBitrate;
            }
            videoPlaybackViewModel.IsInitBitrate = false;
        }

        private void OutputVolSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider changes made outside a preset assignment switch the displayed choice to the
            // custom entry.
            if (IsInitialized && !videoPlaybackViewModel.IsInitBitrate)
            {
                videoPlaybackViewModel.VideoBitrateValue = Strings.IDS_CUSTOM;
            }
        }

        private void Filename_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks typed characters that are invalid in file names; the filename validator still
            // applies to text that arrives another way.
            if (e.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                e.Handled = true;
            }
        }

        private void Filename_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if(textBox != null)
            {
                // Leading spaces are stripped and the caret moved to the start; the assignment
                // raises TextChanged again, and that pass takes the normal path.
                if(textBox.Text.StartsWith(" "))
                {
                    textBox.Text = textBox.Text.TrimStart();
                    textBox.CaretIndex = 0;
                    return; 
                }
                

                BindingExpression binding = textBox.GetBindingExpression(TextBox.TextProperty);

                if (binding != null && binding.Status == BindingStatus.UpdateSourceError)
                {
                    int caret = textBox.SelectionStart;
                    int count = textBox.Text.Length;

                    binding.UpdateTarget();

                    int delCount = textBox.Text.Length;
                    // Restores the caret, shifted left by the number of characters dropped: a
                    // caret at 6 in 6 characters, reverted to 5 characters, lands at 5.
                    textBox.Select(caret - (count - delCount), 0);
                }
            }
        }

		private void resolutionCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            videoPlaybackViewModel.UpdateVideoBitrate(true);
        }
    }
}
