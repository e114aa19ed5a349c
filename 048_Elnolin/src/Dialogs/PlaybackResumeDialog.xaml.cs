/*
 * Asks whether to resume playback. ResumePlayback and NeverShowAgain both start as true before
 * InitializeComponent runs. OK stores the state of the resume control, and closing any other way
 * leaves ResumePlayback at true.
 */
using System.Windows;
using System.Windows.Controls;
using Ellemex.Framework.UXLibrary.Controls;

namespace Elnolin.Dialogs
{
    /// <summary>
    /// Interaction logic for PlaybackResumeDialog.xaml
    /// </summary>
    public partial class PlaybackResumeDialog : ToolWindow
    {
        public PlaybackResumeDialog()
        {
            this.NeverShowAgain = true;
            this.ResumePlayback = true; // the default option is to resume
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and an indeterminate (null) state counts as not
            // resuming.
            this.ResumePlayback = (this.resume.IsChecked == true);
            Close();
        }

        public bool NeverShowAgain { get; set; }

        public bool ResumePlayback { get; set; }

        public string Prompt { get; set; }
    }
}
