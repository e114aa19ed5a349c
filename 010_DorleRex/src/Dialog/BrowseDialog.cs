/*
 * Lets the user pick a replacement for a video file; the dialog's message is a resource string
 * with the original path put in place of [FILE_NAME]. Browse opens a file picker limited to the
 * original file's extension and pre-filled with its name. Picking a file stores it in NewVideoPath
 * and sets DialogResult to true. Cancelling the picker or the dialog sets it to false.
 */
namespace DorleRex.Dialog
{
    using Microsoft.Win32;
    using System;
    using System.Windows;
    using System.IO;
    using CommonUI.Controls;
    using NLogic;

    /// <summary>
    /// Interaction logic for BrowseDialog.xaml
    /// </summary>
    public partial class BrowseDialog : ShellDialogWindow
    {
        private string _msg = "";
        /// <summary>
        /// Folder the picker starts in. If empty, the saved folder from CommonSettings is used; if
        /// set but missing on disk, no start folder is set.
        /// </summary>
        private string latestUsedPath = "";

        public BrowseDialog(string oriVideoPath, string latestUsedPath)
        {
            InitializeComponent();

            // XAML bindings resolve against this window's own properties, such as Message.
            DataContext = this;

            this.Owner = Application.Current.MainWindow;
            OriVideoPath = oriVideoPath;
            Message = DorleRex.Resources.Strings.IDS_PROJECT_NOT_EXIST.Replace("[FILE_NAME]", OriVideoPath);
            this.latestUsedPath = latestUsedPath;
        }

        public string OriVideoPath { set; get; }
        public string NewVideoPath { set; get; }
        public string Message
        {
            set
            {
                if (value != _msg)
                {
                    _msg = value;
                }
            }
            get
            {
                return _msg;
            }
        }

        private void browseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();

                if (!string.IsNullOrEmpty(latestUsedPath))
                {
                    DirectoryInfo dataFolderInfo = new DirectoryInfo(latestUsedPath);

                    if (dataFolderInfo.Exists)
                    {
                        dialog.InitialDirectory = dataFolderInfo.FullName;
                    }
                }
                else
                {
                    dialog.InitialDirectory = CommonSettings.Instance.SavedFolder;
                }

                string ext = System.IO.Path.GetExtension(OriVideoPath);
                // Example: for "clip.mp4", ext is ".mp4" and the filter becomes "(*.mp4)|*.mp4";
                // with no extension it becomes "(*)|*".
                dialog.Filter = "(*" +
                ext + ")|*" + ext;

                dialog.FileName = System.IO.Path.GetFileName(OriVideoPath);

                // A WinForms timer ticks through the message loop that ShowDialog keeps running,
                // so the HOME key press is sent 300 ms later while the picker is open.
                System.Windows.Forms.Timer sendKeysTimer = new System.Windows.Forms.Timer();
                sendKeysTimer.Interval = 300;
                sendKeysTimer.Tick += (s, args) =>
                {
                    sendKeysTimer.Stop();
                    sendKeysTimer = null;

                    System.Windows.Forms.SendKeys.SendWait("{HOME}");
                };
                sendKeysTimer.Start();


                var result = dialog.ShowDialog();
                if (result == true)
                {
                    NewVideoPath = dialog.FileName;
                    DialogResult = true;
                }
                else
                {
                    DialogResult = false;
                }

                // The timer is still set if the picker closed before it ticked; stopping it here
                // keeps HOME from being sent later.
                if(sendKeysTimer != null)
                {
                    sendKeysTimer.Stop();
                    sendKeysTimer = null;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; Close below still runs.
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }

            Close();
        }

        /// <summary>
        /// Cancel button clicked
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }

}
