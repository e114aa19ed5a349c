using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using Ellemex.License;
using GalaSoft.MvvmLight.Threading;
using NorveBex.EllemexLicenseWrapper;
using NorveBex.Common;
using NorveBex.Util;
using NorveBex.View;
using NorveBex.ViewModel;
using Utilities.Util;

namespace NorveBex
{
    /// <summary>
    /// Loads the string table, starts the licence (a refused licence ends the program), then shows
    /// the main window over MainViewModel. It owns the advertising session that licence calls run in.
    /// </summary>
    public partial class App : Application, IAdvertisingSessionProvider
    {
        private static ThreadWithDispatcher advertisingThread;

        private readonly object sessionLock = new object();

        public static Logger Logger { get; } = new Logger(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ellemex", "USBxCOPY", "log"));

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DispatcherHelper.Initialize();
            LanguageLoader.LoadLanguage();

            bool licensed;
            try
            {
                licensed = EllemexLicenseManager.Instance.Init();
            }
            catch (Exception exception)
            {
                Logger.WriteLine(exception.ToString());
                licensed = false;
            }
            if (!licensed)
            {
                Shutdown();
                return;
            }

            var window = new MainWindow { DataContext = new MainViewModel() };
            MainWindow = window;
            window.Show();
            if (!EllemexLicenseManager.Instance.ShowLicenseWindow(window))
            {
                Shutdown();
                return;
            }
            EllemexLicenseManager.Instance.GetEllemex365State();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            EllemexLicenseManager.Instance.Uninit();
            if (advertisingThread != null)
            {
                advertisingThread.Close();
                advertisingThread = null;
            }
            base.OnExit(e);
        }

        #region Advertising management

        public void StartAdvertisingSession()
        {
            AdvertisingSessionException ex = null;
            // The owner window is read on the UI thread before the advertising thread is entered,
            // so that a call from the UI thread can't wait on itself.
            IntPtr handle = IntPtr.Zero;
            Dispatcher.Invoke(new Action(() => handle = this.FindActiveWindow().GetHandle()));
            // The session lives on its own STA thread; a failure is thrown again on the caller's.
            AdvertisingThread.Invoke(() =>
            {
                try
                {
                    if (AdvertisingSession == null)
                    {
                        AdvertisingSession = new CAdvertisingSessionAdapter(handle, "Ellemex USBxCOPY", AdvertisingSessionMode);
                    }
                    AdvertisingSession.ResetSession();
                }
                catch (Exception e)
                {
                    ex = new AdvertisingSessionException("Start of advertising session failed", e);
                }
            });
            if (ex != null)
            {
                throw ex;
            }
        }

        public void EndAdvertisingSession()
        {
            AdvertisingThread.Invoke(() =>
            {
                try
                {
                    if (AdvertisingSession != null)
                    {
                        AdvertisingSession.Dispose();
                        AdvertisingSession = null;
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLine(e.ToString());
                }
            });
        }

        public object SessionLock => sessionLock;

        /// <summary>The program shows the engine's standard messages only: no product's limitations are its own.</summary>
        public IEnumerable<LicenseLimitationId> GetLimitations(IEnumerable<EllemexProductId> products)
        {
            return new List<LicenseLimitationId>();
        }

        public void OnLimitationActivated(LicenseLimitationId limitationId)
        {
            Logger.WriteLine("Limitation activated: " + limitationId);
        }

        public IAdvertisingSession AdvertisingSession { get; private set; }

        public EllemexAdverSessionMode AdvertisingSessionMode => EllemexAdverSessionMode.NASM_AUTO_DISPLAY_MESSAGES;

        private static ThreadWithDispatcher AdvertisingThread =>
            advertisingThread ?? (advertisingThread = new BackgroundThreadWithDispatcher("AdvertisingSession.STA_thread", ApartmentState.STA));

        #endregion Advertising management
    }
}
