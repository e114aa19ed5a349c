/*
 * Periodically saves the open project to a fixed AutoSave.nmt file in the configured auto-save
 * folder. Start creates a System.Timers.Timer only when none exists, so repeated calls are ignored
 * until Stop disposes it. UpdateInterval changes the period of a running timer. Elapsed fires on a
 * thread-pool thread, so each tick posts the save to the WPF dispatcher at ApplicationIdle
 * priority.
 */
using System;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using SelleVan.Common;
using Window = System.Windows.Window;

namespace MotionTracker.EditingUI
{
    public class ProjectAutoSaver
    {
        private Timer _autoSaveTimer;

        /// <summary>
        /// The interval is in milliseconds, the unit of Timer.Interval. A value of zero or less
        /// makes the Interval setter throw.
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

        /// <summary>
        /// Each save overwrites the same file and records its path as LastAutoSavedProject before
        /// the configuration is saved. Any failure in creating the folder, saving or writing the
        /// configuration is logged through NVTrace instead of escaping to the dispatcher.
        /// </summary>
        private void AutoSaveTimer_Elapsed(object source, ElapsedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                try
                {
                    string autoSaveDir = AppSolution.Configuration.Projects.AutoSaveDirectory;

                    if (!Directory.Exists(autoSaveDir))
                    {
                        Directory.CreateDirectory(autoSaveDir);
                    }

                    string autosave = Path.Combine(autoSaveDir, "AutoSave.nmt");
                    ProjectManager.Instance.AutoSaveProject(autosave);
                    AppSolution.Configuration.Projects.LastAutoSavedProject = autosave;

                    //This is necessary, since if something happens, we need to know when was the last autosave performed before crash.
                    AppSolution.Configuration.Save();
                }
                catch (Exception ex)
                {
                    NVTrace.ExceptionOutput(ex);
                }
            }));
        }
    }
}
