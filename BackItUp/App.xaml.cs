using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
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
    /// BackItUp.exe. One copy runs: a second start asks the running copy for its state over 012's pipe, has a
    /// hidden copy show its window, and ends.
    /// The licence is checked first (a refused licence ends the start); then the configuration and job list are
    /// loaded, the modules composed, the pipe served and the shell shown ("/WinStart", the start at logon by
    /// 034's service, keeps it hidden); then the update check runs (no part shows a version it finds).
    /// </summary>
    public partial class App : Application
    {
        /// <summary>012's PipeServer name.</summary>
        private const string PipeName = "BackItUp_{8A1CBA58-B7FC-4C20-9E6D-0F16C470E579}";

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            if (AskRunningCopy())
            {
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
        /// True when a copy already serves the pipe: it is sent the state query that its MessageParser answers, and is
        /// then asked to show its main window (a hidden copy, started with /WinStart, shows; a visible one comes forward).
        /// </summary>
        private static bool AskRunningCopy()
        {
            string state = Ask("{\"check\":\"appstate\"}", 500);
            if (state == null)
            {
                return false;
            }
            LogHelper.UILogger.DebugFormat("BackItUp is already running: {0}", state);
            // The running copy's pipe takes the next request once it has closed the last (two seconds).
            Ask("{\"check\":\"show\"}", 5000);
            return true;
        }

        /// <summary>The running copy's answer to the request over its pipe; null when no copy serves the pipe.</summary>
        private static string Ask(string message, int timeout)
        {
            try
            {
                using (var client = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut))
                {
                    client.Connect(timeout);
                    var request = Encoding.UTF8.GetBytes(message);
                    client.Write(request, 0, request.Length);
                    client.Flush();
                    using (var reader = new StreamReader(client))
                    {
                        return reader.ReadLine() ?? string.Empty;
                    }
                }
            }
            catch (TimeoutException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
