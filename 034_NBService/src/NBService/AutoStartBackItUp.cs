/*
 * Polls every 8 seconds, after Start, for a logged-in user name from TSControl. Once a name
 * appears, the handler waits 8 more seconds, stops the timer through Cancel and starts
 * BackItUp.exe as that user with "/WinStart". It skips the launch if a process named BackItUp is
 * already running. The timer and the handler share the checkingLoginUserTimer field, which Cancel
 * clears.
 */
using System;
using System.ServiceProcess;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;
using System.IO;
using System.Threading;
using System.Configuration.Install;
using System.Diagnostics;
using AirLinkService;
using BackItUp.LiveUpdate;
using NBWcfRestLib;
using NBWcfRestLib.Files;
using System.Timers;

namespace NBService
{
    public class AutoStartBackItUp
    {
        /// <summary>
        /// Null until Start runs and again after Cancel.
        /// </summary>
        private System.Timers.Timer checkingLoginUserTimer = null;

        public void Start()
        {
            ServiceLogImpl.DefaultLogger.Debug("AutoStartBackItUp Start");
            checkingLoginUserTimer = new System.Timers.Timer();
            checkingLoginUserTimer.Interval = 8000;
            checkingLoginUserTimer.Enabled = true;
            // Elapsed fires on a thread-pool thread, and AutoReset stays at its default of true,
            // so ticks repeat until Cancel disables the timer.
            checkingLoginUserTimer.Elapsed += checkingLoginUserTimer_Elapsed;
        }

        private void checkingLoginUserTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            string userLogin = TSControl.GetLoginUserName();
            if (string.IsNullOrEmpty(userLogin))
            {
                return;
            }

            // Blocks this timer thread for 8 seconds after a user is first seen. The timer keeps
            // firing during the wait because it is only disabled on the next line.
            Thread.Sleep(8 * 1000);

            // Stops further ticks before the launch, so later ticks do not try again.
            Cancel();

            StartBackItUp();
        }

        private void StartBackItUp()
        {
            ServiceLogImpl.DefaultLogger.Debug("StartBackItUp");
            try
            {
                // Checks the login again because the user may have logged off during the delays.
                string userLogin = TSControl.GetLoginUserName();
                if (string.IsNullOrEmpty(userLogin))
                {
                    ServiceLogImpl.DefaultLogger.Debug("StartBackItUp, User don't login");
                    return;
                }

                ServiceLogImpl.DefaultLogger.Debug("=====Start Launch BackItUp.exe");
                Process[] processes = Process.GetProcessesByName("BackItUp");
                // Returns when any matching process exists, whatever its session.
                if (null == processes || 0 < processes.Length)
                {
                    ServiceLogImpl.DefaultLogger.Debug("=====BackItUp.exe already run");
                    return;
                }
                System.Threading.Thread.Sleep(2000);

                string basePath = System.AppDomain.CurrentDomain.BaseDirectory;
                // The search starts at the last character, so a trailing backslash is found and
                // only it is removed, e.g. "C:\App\" becomes "C:\App" and exePath is
                // "C:\App\BackItUp.exe".
                basePath = basePath.Substring(0, basePath.LastIndexOf(@"\", basePath.Length - 1));
                string exePath = Path.Combine(basePath, "BackItUp.exe");
                ServiceLogImpl.DefaultLogger.Debug(exePath);

                LiveUpdateManager.NTLaunchAsUser(basePath, exePath, "/WinStart");
            }
            catch (Exception ex)
            {
                // Logs and swallows every failure, so nothing escapes onto the timer thread.
                ServiceLogImpl.DefaultLogger.Debug(ex);
            }
        }

        public void Cancel()
        {
            if (checkingLoginUserTimer != null)
            {
                checkingLoginUserTimer.Enabled = false;
                checkingLoginUserTimer.Elapsed -= checkingLoginUserTimer_Elapsed;
                checkingLoginUserTimer.Dispose();
            }
            // Safe to call more than once, and safe before Start.
            checkingLoginUserTimer = null;
        }
    }
}
