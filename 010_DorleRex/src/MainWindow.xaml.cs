extern alias NVCommon;

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO.Pipes;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using DorleRex.Helper;
using DorleRex.Timeline.ViewModels;
using DorleRex.ViewModels;
using Ellemex.License;
using AccountProxy = NVCommon::SASLicenseCheck.SASLicenseCheckProxy;
using AccountInfo = NVCommon::SASLicenseCheck.SASACCOUNTINFO;

namespace DorleRex
{
    /// <summary>
    /// The start window: it picks what to record (a display, a window, a free-form area) or opens a
    /// video or project for editing, and holds the view models that the recorder, the editing window
    /// and the dialogs share. It also takes the command lines that later starts of the program hand
    /// over, and keeps the licence and account state that the upgrade marks show.
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        private bool isShowProIcon = true;
        private Thread pipeServer;

        public MainWindow()
        {
            // The view models need this window as the application's main window, and the playback
            // view model before the timeline, whose tracks share its controller.
            VideoPlaybackViewModel = new VideoPlaybackViewModel();
            TimelineViewModel = new TimelineViewModel();
            AudioViewModel = new AudioViewModel(TimelineViewModel.AudioTrack);
            AppearanceViewModel = new AppearanceViewModel();
            ZoomViewModel = new ZoomViewModel(TimelineViewModel.ZoomTrack);
            SubtitleViewModel = new SubtitleViewModel();
            ScreenRecorderViewModel = new ScreenRecorderViewModel();

            OpenVideoCommand = new GenericCommand(o => OpenVideo());
            OpenProjectCommand = new GenericCommand(o => ProjectManager.Instance.OpenProject());

            DataContext = this;
            InitializeComponent();

            Loaded += MainWindow_Loaded;
            Activated += (sender, e) => ScreenRecorderViewModel.RefreshSources();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public VideoPlaybackViewModel VideoPlaybackViewModel { get; private set; }

        public ScreenRecorderViewModel ScreenRecorderViewModel { get; private set; }

        public SubtitleViewModel SubtitleViewModel { get; private set; }

        public TimelineViewModel TimelineViewModel { get; private set; }

        public AudioViewModel AudioViewModel { get; private set; }

        public AppearanceViewModel AppearanceViewModel { get; private set; }

        public ZoomViewModel ZoomViewModel { get; private set; }

        public ICommand OpenVideoCommand { get; private set; }

        public ICommand OpenProjectCommand { get; private set; }

        /// <summary>The signed-in account, as the account service last gave it; null when no one is signed in.</summary>
        public AccountInformation AccountInformation { get; private set; }

        /// <summary>The upgrade mark shows while the program runs unlicensed.</summary>
        public bool IsShowProIcon
        {
            get { return isShowProIcon; }
            private set
            {
                if (isShowProIcon != value)
                {
                    isShowProIcon = value;
                    OnPropertyChanged("IsShowProIcon");
                }
            }
        }

        /// <summary>
        /// The purchase pages the service gives for the program; this program names no call that
        /// fetches them, so they stay empty and the callers' default pages are opened.
        /// </summary>
        public string NSRProlink { get; private set; }

        public string NSRPurchaselink { get; private set; }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateLicenseAndAccount();
            pipeServer = new Thread(ServeCommandLines) { IsBackground = true, Name = "DorleRexCommandLine" };
            pipeServer.Start();
            CommandLineExecutor.Execute(CommandLineOptions.Parse(Environment.GetCommandLineArgs()));
        }

        /// <summary>
        /// A later start of the program hands its command line over the pipe, one argument a line, and
        /// waits for the answer (what a console shows). Each is carried out here as this copy's own.
        /// </summary>
        private void ServeCommandLines()
        {
            while (true)
            {
                try
                {
                    using (var pipe = new NamedPipeServerStream(StreamString.pipeName, PipeDirection.InOut, 1))
                    {
                        pipe.WaitForConnection();
                        var stream = new StreamString(pipe);
                        string message = stream.ReadString();
                        var feedback = new CommandLineFeedback();
                        CommandLineExecutor.Execute(CommandLineOptions.Parse((message ?? string.Empty).Split('\n')), feedback);
                        feedback.WaitForFinish(Timeout.Infinite);
                        stream.WriteString(feedback.Message ?? string.Empty);
                        pipe.WaitForPipeDrain();
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    Thread.Sleep(1000);
                }
            }
        }

        private void OpenVideo()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "*" + CommandLineOptions.VideoExtension + "|*" + CommandLineOptions.VideoExtension,
            };
            if (dialog.ShowDialog(this) == true)
            {
                VideoPlaybackViewModel.ImportFile(dialog.FileName, false, false);
            }
        }

        /// <summary>
        /// Asks the licence engine again whether the program is licensed (after a sign-in or a
        /// purchase) and reads the account.
        /// </summary>
        public void UpdateLicenseAndAccount()
        {
            bool licensed = false;
            try
            {
                licensed = TorsaLia.EllemexLicenseWrap.License_Check((int)EllemexApplicationId.EllemexApp_DorleRex);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            IsShowProIcon = !licensed;
            GetAccountInformation();
        }

        /// <summary>
        /// Reads the signed-in account from the account module. The program names no client key or
        /// id for it; where the module is missing, or refuses, no one is signed in.
        /// </summary>
        public void GetAccountInformation()
        {
            AccountInformation account = null;
            try
            {
                var info = new AccountInfo();
                string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                if (AccountProxy.SAS_GetAccountInformation(string.Empty, string.Empty, CultureInfo.CurrentUICulture.Name, version, ref info))
                {
                    account = new AccountInformation { UserPoint = info.UserPoint, Account = info.Account, Avatar = info.Avatar, NickName = info.NickName };
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
            AccountInformation = account;
            OnPropertyChanged("AccountInformation");
        }

        /// <summary>
        /// The service gives no purchase page here (see NSRProlink): the links stay empty.
        /// </summary>
        public void GetPurchaseLink()
        {
            NSRProlink = NSRProlink ?? string.Empty;
            NSRPurchaselink = NSRPurchaselink ?? string.Empty;
        }

        /// <summary>Opens the page, or the default page when there is none.</summary>
        public void OpenPurchaseLink(string link, string defaultLink)
        {
            string target = string.IsNullOrEmpty(link) ? defaultLink : link;
            if (string.IsNullOrEmpty(target))
            {
                return;
            }
            try
            {
                Process.Start(target);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }
    }
}
