/*
 * Runs the page's AI super-resolution optimize action. A button click reads capability flags and
 * then does one of five things: reports that the best setup is in use, asks for registration,
 * shows the failure prompt, checks for a component update, or runs an optimize build. The build
 * runs on a BackgroundWorker that starts an external process while a modal wait dialog is shown.
 * The worker and the click handler share the static dialog and a static result code. Closing the
 * dialog, whether by the user or by the completion handler, ends the wait, and the click handler
 * then picks the follow-up dialog from the result.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.License;
using Ellemex.Recode.Dialogs;
using Ellemex.Recode.Encoding.PTT.Helpers;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Resources;
using Ellemex.Recode.Utilities;

using LicenseHelper = Ellemex.Recode.Helper.LicenseHelper;

namespace Ellemex.Recode.Controls
{
    /// <summary>
    /// Interaction logic for OptionsPerformancePage.xaml
    /// </summary>
    public partial class OptionsPerformancePage
    {
        /// <summary>
        /// Static so the worker thread can see whether the dialog was closed; each optimize run
        /// replaces it.
        /// </summary>
        public static OptimizeWaitDlg _optimizeProgressDlg = null;

        private BackgroundWorker mOpitimizeWorker;
        /// <summary>
        /// Result of the last optimize run; -1 means the worker has not stored a result yet, and
        /// the click handler polls until it changes.
        /// </summary>
        private static int _optimizeReturnVal = -1;

        /// <summary>
        /// Device name filled in by the capability check; messages put it in place of the
        /// [NVIDIA_CARD] placeholder.
        /// </summary>
        private string _aiDevice = "";

        private bool _supportDirectML;

        public OptionsPerformancePage()
        {
            InitializeComponent();

            // The button is enabled only when the general capability check returns a positive
            // value.
            OptimizeButton.IsEnabled = AIHelper.CheckGeneralCapbility(out _aiDevice, out _supportDirectML) > 0;
        }

        private void Optimize_DoWork(object sender, DoWorkEventArgs e)
        {
            var tensorRTSRPath = Utils.GetEllemexApplicationPath(EllemexApplicationId.AISRRunTimeFilter);

            if (File.Exists(tensorRTSRPath))
            {
                // When the filter file exists, its file name is swapped for TensorRTSR64.exe in
                // the same folder, e.g. C:\A\filter.exe becomes C:\A\TensorRTSR64.exe; otherwise
                // the filter path is used unchanged.
                var index = tensorRTSRPath.LastIndexOf("\\");
                tensorRTSRPath = tensorRTSRPath.Substring(0, index) + @"\TensorRTSR64.exe";
            }

            try
            {
                var process = Process.Start(tensorRTSRPath, " -check build");

                // Polls in one-second steps so that a closed wait dialog is noticed while the
                // process is still running.
                while (!_optimizeProgressDlg.IsClosed && !process.HasExited)
                {
                    process.WaitForExit(1000);
                }

                if (_optimizeProgressDlg.IsClosed)
                {
                    // A closed dialog counts as a cancel: the process is killed and the result is
                    // 0.
                    process.Kill();
                    process.Close();

                    _optimizeReturnVal = 0;
                }
                else
                {
                    _optimizeReturnVal = process.ExitCode;
                }
            }
            catch (Exception)
            {
                // Any failure to start or watch the process also yields 0, which leads the click
                // handler to the update check rather than the optimized message.
                _optimizeReturnVal = 0;
            }
        }

        private void Optimize_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closing the dialog here releases the ShowDialog call in the click handler.
            if (!_optimizeProgressDlg.IsClosed && _optimizeProgressDlg != null)
            {
                _optimizeProgressDlg.Close();
            }
        }

        private void CheckAISRUpdate()
        {
            if (!LicenseHelper.CheckLimitation(LicenseLimitationId.Rpp_UseAISR, true))
            {
                return;
            }

            var localVersion = Utils.GetEllemexApplicationVersion(EllemexApplicationId.AISRRunTimeFilter);
            // A missing local version always counts as needing a download; otherwise any
            // case-insensitive difference from the remote version does.
            var updateAvailable = localVersion.Length == 0;

            if (!updateAvailable)
            {
                var remoteVersion = "";
                var downloadLink = "";
                var forceUpdate = false;

                // If the remote query throws, no update is assumed and the failure dialog is shown
                // instead.
                try
                {
                    LicenseHelper.GetUpdateStateSync((int)EllemexApplicationId.AISRRunTimeFilter, out remoteVersion,
                        out downloadLink, ref forceUpdate);

                    updateAvailable = String.Compare(localVersion, remoteVersion, StringComparison.OrdinalIgnoreCase) != 0 ? true : false;
                }
                catch
                {
                }  
            }
            if (updateAvailable)
            {
                // The component is installed only when the OK/Cancel prompt returns true.
                if (RecodeMessageBox.ShowOkCancelLocalized(StringLoader.Load("idsOptimizeDownloadIsRequired").Replace("[NVIDIA_CARD]", _aiDevice), "Ellemex Recode", PredefinedButtonId.CancelButton, null) == true)
                {
                    Utils.InstallAIComponents(_aiDevice);
                }
            }
            else
            {
                ShowFailedOptimizeDialog();
            }
        }

        private void ShowOptimizedDialog()
        {
            RecodeMessageBox.Show(StringLoader.Load("idsUsingBestPossibleAISR").Replace("[NVIDIA_CARD]", _aiDevice), "Ellemex Recode", null);
        }

        private void ShowFailedOptimizeDialog()
        {
            var linkPath = "";

            // The ref argument lets the dialog write the do-not-optimize-again option back. The
            // feedback tool is started only when the dialog returns true, its path is non-empty
            // and the license allows AI super-resolution.
            if (RecodeMessageBox.CustomShowYesNo(StringLoader.Load("idsFailedToOptimize").Replace("[NVIDIA_CARD]", _aiDevice).Replace("[APPLICATION_NAME]",
                "Ellemex Recode"), "Ellemex Recode",
                ref Helper.Locator.Options.Warnings.DoNotOptimizeAgain, StringLoader.Load("idsSendFeedback"),
                StringLoader.Load("idsOK"), StringLoader.Load("idsDontOptimizeAgain")))
            {
                linkPath = Utils.GetEllemexApplicationPath(EllemexApplicationId.KnowHowPlus);
                if (!string.IsNullOrEmpty(linkPath))
                {
                    if (LicenseHelper.CheckLimitation(LicenseLimitationId.Rpp_UseAISR, true))
                    {
                        Helper.GoogleAnalytics.GAnalyticsHelper.Instance.TrackEvent("Level 2", "Click Ellemex KnowHow PLUS",
                            "EllemexKnowHow", "Global Output Settings screen", "", "");
                        ProcessStartInfo procStartInfo = new ProcessStartInfo(linkPath)
                        {
                            Arguments = " -m ReportIssue",
                            WindowStyle = ProcessWindowStyle.Normal
                        };
                        Process.Start(procStartInfo);
                    }
                }
            }
        }

        private void OptimizeButton_Click(object sender, RoutedEventArgs e)
        {
            const int NOT_SETUP_NKH = 1;
            const int NOT_SETUP_AISR = 1 << 1;
            const int NOT_VALID_KNOWHOW_INFO = 1 << 2;
            const int NEW_AISR_BUILD_REQUEST = 1 << 3;
            const int AI_INFERENCE_SKIPPED = 8;

            string modelName;

            var ret = AIHelper.CheckNvidiaCapability(out modelName);

            // Each flag tests one bit of the returned mask; AI_INFERENCE_SKIPPED is compared with
            // the process exit code, not with this mask.
            var isNvidiaCapbliblityOK = (ret & NOT_SETUP_NKH) == NOT_SETUP_NKH;
            var isNotValidKnowHowInfo = (ret & NOT_VALID_KNOWHOW_INFO) == NOT_VALID_KNOWHOW_INFO;
            var isNewAISRBuildRequest = (ret & NEW_AISR_BUILD_REQUEST) == NEW_AISR_BUILD_REQUEST;
            var isToOptimize = (ret & NOT_SETUP_AISR) == NOT_SETUP_AISR;

            // Condition to start optimizing
            if (!(isToOptimize || isNewAISRBuildRequest || isNotValidKnowHowInfo) || !isNvidiaCapbliblityOK)
            {
                // Reached unless the 1 bit is set and at least one of the 2, 4 or 8 bits is set;
                // e.g. ret 3 goes on to optimize, while ret 1 or ret 2 shows this message.
                ShowOptimizedDialog();
                return;
            }

            // Without a startable license the registration flow is shown and nothing is optimized.
            if (!App.Current.License.IsApplicationStartable(EllemexApplicationId.AISRRunTimeFilter))
            {
                // ask user to register Recode to download AISR
                App.Current.EllemexApplication.CheckAndDisplayApplication(EllemexApplicationId.AISRRunTimeFilter, App.Current.MainWindowHandle, null, null, WebLinkId.None);
                return;
            }

            // Invalid info is checked before a build request, so it wins when both bits are set.
            if (isNotValidKnowHowInfo)
            {
                ShowFailedOptimizeDialog();
                return;
            }

            if (isNewAISRBuildRequest)
            {
                CheckAISRUpdate();
                return;
            }
            else
            {
                _optimizeProgressDlg = new OptimizeWaitDlg();
                _optimizeProgressDlg.DataContext = this;
                _optimizeProgressDlg.Owner = System.Windows.Application.Current.MainWindow;

                // The worker is created once per page and reused, so its handlers are attached
                // only once.
                if (this.mOpitimizeWorker == null)
                {
                    this.mOpitimizeWorker = new System.ComponentModel.BackgroundWorker();
                    this.mOpitimizeWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.Optimize_RunWorkerCompleted);
                    this.mOpitimizeWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.Optimize_DoWork);
                    this.mOpitimizeWorker.WorkerSupportsCancellation = true;
                }
                // Reset before starting so the polling loop below waits for this run's result.
                _optimizeReturnVal = -1;
                mOpitimizeWorker.RunWorkerAsync();

                // Blocks until the dialog closes, by the user or by the completion handler.
                _optimizeProgressDlg.ShowDialog();

                // After a user close the worker may still be finishing, so this waits until it
                // stores a result.
                while (_optimizeReturnVal == -1)
                {
                    System.Threading.Thread.Sleep(500);
                }

                // Exit code 8 shows the optimized message; every other result, including 0 from a
                // cancel or an error, goes to the update check.
                if (AI_INFERENCE_SKIPPED == _optimizeReturnVal)
                {
                    ShowOptimizedDialog();
                }
                else
                {
                    CheckAISRUpdate();
                }
            }
        }
    }
}
