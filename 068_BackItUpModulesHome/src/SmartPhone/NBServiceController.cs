/*
 * Tracks and controls one Windows service through System.ServiceProcess.ServiceController, caching
 * whether it is installed and whether it is running. The constructor and Refresh read the status;
 * any failure there marks the service as not installed, and none of the methods set
 * IsServiceInstalled back to true. StartService launches net.exe elevated and then refreshes.
 * WaitServiceStarted polls for a running state for a few seconds. StopService stops the service
 * and blocks until it reports stopped.
 */
using BackItUp.NLogger;
using System;
using System.Diagnostics;
using System.IO;
using Utilities.Generation;

namespace BackItUp.Modules.Home.SmartPhone
{
    class NBServiceController
    {
        private readonly int MaxWaitMilSeconds = 3000;
        /// <summary>
        /// Both values come from the generation strategy when the type is initialised, so
        /// StartServiceCommand always names this service, whatever name an instance was built with.
        /// </summary>
        public static readonly string NBServiceName = GenerationManager.Instance.GenerationStrategy.NBServiceName;
        public static readonly string StartServiceCommand = "start " + GenerationManager.Instance.GenerationStrategy.NBServiceName;
        
        private bool _isServiceInstalled = true;
        private bool _isServiceRunning;
        private string _serviceName;
       
        public bool IsServiceRunning
        {
            get { return _isServiceRunning; }
            set { _isServiceRunning = value; }
        }

        public bool IsServiceInstalled
        {
            get { return _isServiceInstalled; }
            set { _isServiceInstalled = value; }
        }

        public string ServiceName
        {
            get { return _serviceName; }
            set { _serviceName = value; }
        }

        System.ServiceProcess.ServiceController _serviceController;

        /// <summary>
        /// A failure here, such as reading Status for a service that does not exist, leaves
        /// _isServiceInstalled false; _serviceController may still be set.
        /// </summary>
        public NBServiceController(string serviceName)
        {
            try
            {
                _serviceName = serviceName;
                _serviceController = new System.ServiceProcess.ServiceController(serviceName);
                _isServiceRunning = System.ServiceProcess.ServiceControllerStatus.Running == _serviceController.Status;
            }
            catch (Exception e)
            {
                _isServiceInstalled = false;
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        public void Refresh()
        {
            try
            {
                _serviceController.Refresh();
                _isServiceRunning = System.ServiceProcess.ServiceControllerStatus.Running == _serviceController.Status;
            }
            catch (Exception e)
            {
                _isServiceInstalled = false;
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        public void WaitServiceStarted()
        {
            try
            {
                Refresh();
                // Checks at most three times, one second apart (i = 0, 1000, 2000), and stops
                // early once a refresh sees Running.
                for (int i = 0; !IsServiceRunning && i < MaxWaitMilSeconds; i += 1000)
                {
                    Refresh();
                    System.Threading.Thread.Sleep(1000);
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        /// <summary>
        /// The RunAs verb needs UseShellExecute and asks Windows to run net.exe with elevation,
        /// which can show a consent prompt. The wait is capped at 30 seconds, after which the
        /// status is read again whether or not net.exe has finished.
        /// </summary>
        public void StartService()
        {
            try
            {
                string sysFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.System);
                sysFolder = Path.Combine(sysFolder, "net.exe");
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = true;
                startInfo.Verb = "RunAs";
                startInfo.FileName = sysFolder;
                startInfo.Arguments = StartServiceCommand;
                Process pro = new Process
                {
                    StartInfo = startInfo
                };
                pro.Start();
                pro.WaitForExit(30 * 1000);
                pro.Close();
                pro.Dispose();
                Refresh();
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }

        public void StopService()
        {
            try
            {
                _serviceController.Stop();
                // WaitForStatus is called without a timeout, so this call blocks until the service
                // reports Stopped.
                _serviceController.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped);
                _isServiceRunning = System.ServiceProcess.ServiceControllerStatus.Running == _serviceController.Status;
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
            }
        }
    }
}
