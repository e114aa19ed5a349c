/*
 * Wraps a Windows service through ServiceController so callers can check whether it is installed
 * and running, start it elevated through net.exe, wait for it, and stop it. The constructor reads
 * the initial status, and a failure there or in Refresh marks the service as not installed. Each
 * public operation catches and logs its own exceptions, so callers learn the outcome only from
 * IsServiceRunning and IsServiceInstalled.
 */
using BackItUp.NLogger;
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using Utilities.Generation;

namespace BackItUp.Modules.Home.SmartPhone
{
    class NBServiceController
    {
        /// <summary>
        /// Both values come from the GenerationManager strategy; StartServiceCommand becomes the
        /// net.exe argument string.
        /// </summary>
        public static readonly string NBServiceName = GenerationManager.Instance.GenerationStrategy.NBServiceName;
        public static readonly string StartServiceCommand = "start " + GenerationManager.Instance.GenerationStrategy.NBServiceName;
        /// <summary>
        /// Upper bound for WaitServiceStarted, which advances by 1000 per poll, so there are at
        /// most three one-second sleeps.
        /// </summary>
        private readonly int MaxWaitMilSeconds = 3000;

        private bool _isServiceRunning;
        public bool IsServiceRunning
        {
            get { return _isServiceRunning; }
            set { _isServiceRunning = value; }
        }

        /// <summary>
        /// Assumed installed until reading the status throws.
        /// </summary>
        private bool _isServiceInstalled = true;
        public bool IsServiceInstalled
        {
            get { return _isServiceInstalled; }
            set { _isServiceInstalled = value; }
        }

        private string _serviceName;
        public string ServiceName
        {
            get { return _serviceName; }
            set { _serviceName = value; }
        }

        private ServiceController _serviceController;

        public NBServiceController(string serviceName)
        {
            try
            {
                _serviceName = serviceName;

                // Creating a ServiceController for a missing service does not throw; reading
                // Status does, and that is what sends control to the catch.
                _serviceController = new ServiceController(serviceName);
                _isServiceRunning = (ServiceControllerStatus.Running == _serviceController.Status);
            }
            catch (Exception ex)
            {
                _isServiceInstalled = false;
                LogHelper.UILogger.Error("Failed", ex);
            }
        }

        public void Refresh()
        {
            try
            {
                _serviceController.Refresh();
                _isServiceRunning = (ServiceControllerStatus.Running == _serviceController.Status);
            }
            catch (Exception ex)
            {
                _isServiceInstalled = false;
                LogHelper.UILogger.Error("Failed", ex);
            }
        }

        public void WaitServiceStarted()
        {
            try
            {
                Refresh();
                // i steps 0, 1000, 2000, so a service that stays stopped gets three
                // refresh-and-sleep rounds, about three seconds; the loop ends early once Refresh
                // sees Running.
                for (int i = 0; !_isServiceRunning && i < MaxWaitMilSeconds; i += 1000)
                {
                    Refresh();
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("Failed", ex);
            }
        }

        public void StartService()
        {
            try
            {
                var exePath = Environment.GetFolderPath(Environment.SpecialFolder.System);
                exePath = Path.Combine(exePath, "net.exe");

                var startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = true;
                // Shell execute with the RunAs verb asks Windows to run net.exe elevated.
                startInfo.Verb = "RunAs";
                startInfo.FileName = exePath;
                startInfo.Arguments = StartServiceCommand;

                var p = new Process
                {
                    StartInfo = startInfo
                };
                p.Start();
                // Waits up to 30000 ms for net.exe, then re-reads the status whether or not it has
                // finished.
                p.WaitForExit(30000);
                p.Close();
                p.Dispose();

                Refresh();
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("Failed", ex);
            }
        }

        public void StopService()
        {
            try
            {
                _serviceController.Stop();
                // WaitForStatus without a timeout blocks until the service reports Stopped.
                _serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
                _isServiceRunning = (ServiceControllerStatus.Running == _serviceController.Status);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("Failed", ex);
            }
        }
    }
}
