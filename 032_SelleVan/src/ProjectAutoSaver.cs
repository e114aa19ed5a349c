/*
 * Runs periodic auto-save using one System.Timers.Timer. Its Elapsed handler, which runs on a pool
 * thread, posts the save work to the UI dispatcher at ApplicationIdle priority. That work skips
 * the save while auto-save is suspended, while a PPT import is running, or when the native side
 * reports auto-save as off. Otherwise it saves the current title when the editing page is shown,
 * then asks the native side to auto-save the project. Start, Stop and UpdateInterval manage the
 * timer, and NewProjectSaved stores the auto-save paths in the configuration.
 */
using System;
using System.Timers;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.EditingUI;

namespace SelleVan
{
    public class ProjectAutoSaver
    {
        private Timer _autoSaveTimer;

        /// <summary>
        /// Only the first call creates the timer; later calls are ignored, even with a different
        /// interval, so use UpdateInterval for that. The interval is in milliseconds, and
        /// System.Timers.Timer rejects zero or negative values with an ArgumentException.
        /// </summary>
        public void Start(int interval)
        {
            if (_autoSaveTimer == null)
            {
                _autoSaveTimer = new Timer();
                _autoSaveTimer.Interval = interval;
                _autoSaveTimer.Elapsed += AutoSaveTimer_Elapsed;
                _autoSaveTimer.Enabled = true;
                _autoSaveTimer.Start();
            }
        }

        /// <summary>
        /// Disposing and clearing the field lets a later Start create a fresh timer.
        /// </summary>
        public void Stop()
        {
            if (_autoSaveTimer != null)
            {
                _autoSaveTimer.Stop();
                _autoSaveTimer.Dispose();
                _autoSaveTimer = null;
            }
        }

        public void UpdateInterval(int newInterval)
        {
            if (_autoSaveTimer != null)
            {
                _autoSaveTimer.Interval = newInterval;
            }
        }

        public void NewProjectSaved(string docPathName, string autoSaveProject)
        {
            AppSolution.Configuration.Projects.LastAutoSavedProject = autoSaveProject;
            AppSolution.Configuration.Projects.DocPathNameForAutoSave = docPathName;
            AppSolution.Configuration.Save();
        }

        /// <summary>
        /// The title is saved before the project auto-save command is sent. A failed title save
        /// only skips the title-info update, and a failed project save is only traced.
        /// </summary>
        private void AutoSaveTimer_Elapsed(object source, ElapsedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                new Action(() =>
                {
                    // Unified gate: skip if AutoSave is suspended (e.g. importing PPT)
                    if (AutoSaveGate.IsSuspended)
                        return;

                    if (!AMCMethods.ExpressFunc.IsImportingPPT()
                        && AMCMethods.CommandHandler(AMCCommandId.EId_MainMenu_GetProjectAutoSaveState, System.IntPtr.Zero, System.IntPtr.Zero))
                    {
                        if (MainWindow.GetCurrPage() == PageId.EditingPage)
                        {
                            TitleLoadInfo outInfo = new TitleLoadInfo();
                            if (EditingSolution.Manager.Saver.SaveTitle(EditingSolution.Manager.CurrentTitleId, ref outInfo, false))
                            {
                                AMCMethods.ExpressFunc.SetTitleInfo(outInfo, true);
                            }
                        }

                        if (!AMCMethods.CommandHandler(AMCCommandId.EId_ProgressDlg_AutoSaveProject, System.IntPtr.Zero, System.IntPtr.Zero))
                        {
                            NVTrace.TraceOutput(@"AutoSaveProject failed.");
                        }
                    }
                    return;
                }));
        }

    }
}
