/*
 * Shows a movable modal dialog whose message is a resource text with the running assembly's file
 * version inserted. The dialog is owned by the application's main window, and ShowDialog returns
 * true for OK and false for Cancel. The version and message are computed before
 * InitializeComponent, and the window is its own DataContext, so its markup can bind VersionString
 * and Message.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Reflection;

using MotionTracker.MTResources;


namespace MotionTracker.EditingUI
{
    public partial class NoLongerUpdateDialog : Window
    {
        public NoLongerUpdateDialog()
        {
            _versionString = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString();
            // Every [APP_VERSION] placeholder in the resource text is replaced by the version;
            // text without the placeholder is used unchanged.
            _message = MotionTracker.MTResources.Strings.GetString("EditingUI.NoUpdateTips").Replace("[APP_VERSION]", _versionString);

            this.InitializeComponent();
            this.DataContext = this;
            this.Owner = Application.Current.MainWindow;
        }

        public string VersionString { get { return _versionString; } }
        public string Message { get { return _message; } }

        private string _versionString = "";
        private string _message = "";


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Dragging with the left button held moves the window. An exception while reading the
        /// source's type name is swallowed, and the drag still happens.
        /// </summary>
        private void Move_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                try
                {
                    if (e.OriginalSource.GetType().FullName.Equals("System.Windows.Documents.Button"))
                    {
                        return;
                    }
                }
                catch { }
                DragMove();
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
