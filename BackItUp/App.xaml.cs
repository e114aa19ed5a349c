using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.Infrastructure.NamedPipe;
using BackItUp.LiveUpdate;
using BackItUp.NLogger;
using Ellemex.Framework.Toolkit;

namespace BackItUp
{
    /// <summary>
    /// BackItUp.exe. One copy runs: a second start finds the running copy's mutex, asks it over 012's pipe to show
    /// its window, and ends.
    /// The licence is checked first (a refused licence ends the start); then the configuration and job list are
    /// loaded, the modules composed, the pipe served and the shell shown ("/WinStart", the start at logon by
    /// 034's service, keeps it hidden); then the update check runs (no part shows a version it finds).
    /// </summary>
    public partial class App : Application
    {
        /// <summary>012's PipeServer name.</summary>
        private const string PipeName = "BackItUp_{8A1CBA58-B7FC-4C20-9E6D-0F16C470E579}";

        private readonly string _InstanceMutex = "BackItUpInstanceMutex";

        private Mutex _mutex;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            bool createdNew;
            // Held from the start to the end of the process, per user as the other programs take theirs: a copy that
            // is still starting serves no pipe yet, and one that has just answered keeps its pipe busy for a while.
            _mutex = new Mutex(true, _InstanceMutex + "." + Environment.UserName, out createdNew);
            if (!createdNew)
            {
                AskRunningCopy();
                Shutdown();
                return;
            }

            try
            {
                if (!EllemexLicenseManager.Instance.Init())
                {
                    LogHelper.UILogger.Debug("The licence is not for this application");
                    Shutdown();
                    return;
                }
            }
            catch (FrameworkException ex)
            {
                LogHelper.UILogger.Error("License initialization failed", ex);
                Shutdown();
                return;
            }

            ConfigurationManager.Instance.Init();
            UIJobController.Instance.Init();
            new Bootstrapper().Run();
            PipeServer.Instance.Listen();

            if (e.Args.Any(arg => string.Equals(arg, "/WinStart", StringComparison.OrdinalIgnoreCase)))
            {
                MainWindow.Visibility = Visibility.Hidden;
            }
            else
            {
                MainWindow.Show();
            }
            ViewController.Instance.GotoHomeView(null);

            LiveUpdateManager.Instance.StartCheck(false);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            LiveUpdateManager.Instance.Cancel();
            PipeServer.Instance.Close();
            UIJobController.Instance.Uninit();
            EllemexLicenseManager.Instance.Uninit();
            base.OnExit(e);
        }

        /// <summary>
        /// Asks the running copy over 012's pipe to show its main window (a hidden copy, started with /WinStart, shows; a
        /// minimized one is restored; a visible one comes forward).
        /// </summary>
        private static void AskRunningCopy()
        {
            // The running copy's pipe takes the next request once it has closed the last (two seconds), and a copy
            // still starting serves it once it is up; a copy that doesn't answer in time is left as it is.
            string answer = null;
            try
            {
                using (var client = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut))
                {
                    client.Connect(5000);
                    var request = Encoding.UTF8.GetBytes("{\"check\":\"show\"}");
                    client.Write(request, 0, request.Length);
                    client.Flush();
                    using (var reader = new StreamReader(client))
                    {
                        answer = reader.ReadLine();
                    }
                }
            }
            catch (TimeoutException)
            {
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
                // The pipe's name is the machine's: another user's copy may hold it.
            }
            LogHelper.UILogger.DebugFormat("BackItUp is already running: {0}", answer ?? "no answer");
        }
    }
}
