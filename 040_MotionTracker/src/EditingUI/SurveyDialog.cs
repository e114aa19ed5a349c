/*
 * Asks the user to take a survey and records the answer in Result for the caller to read. Opening
 * the survey sets OpenedSurvey and closes the window. Cancelling, or closing the window any other
 * way, records Declined.
 */
using SelleVan.Common;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using CommonUI.Controls;
using System.Diagnostics;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// SurveyDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SurveyDialog : ShellDialogWindow
    {
        public SurveyResult Result { get; private set; }

        public SurveyDialog()
        {
            this.InitializeComponent();

            this.DataContext = this;
            this.Result = SurveyResult.None;

            this.Owner = Application.Current.MainWindow;
        }

        private void Survey_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The browser is started on a pool thread and not awaited, so the dialog closes at
                // once; the catch here covers only starting the task and closing.
                Task.Run(
                    () =>
                    {
                       return OpenSurvey();
                    }
                    );

                Result = SurveyResult.OpenedSurvey;
                Close();
            }
            catch(Exception ex)
            {
                NVTrace.TraceOutput(ex.ToString());
            }
        }

        private async Task OpenSurvey()
        {
            // Process.Start with a web address hands it to the system's default handler.
            Process.Start("http://www.survey-vendor.example/redir.php?id=16861");
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Result = SurveyResult.Declined;
                Close();
            }
            catch (Exception ex)
            {
                NVTrace.TraceOutput(ex.ToString());
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The buttons set only Result, so after them DialogResult is still unset and becomes
            // false here. Result is replaced only while it is still None, which happens when the
            // window is closed without a button.
            if (this.DialogResult.HasValue == false)
            {
                this.DialogResult = false;
                if (Result == SurveyResult.None)
                {
                    Result = SurveyResult.Declined;
                }
            }
            base.OnClosing(e);
        }
    }
}
