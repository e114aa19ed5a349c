/*
 * Bootstraps the WPF application. The constructor picks the default UI culture. OnStartup merges a
 * theme dictionary, allows one running instance per user through a named mutex, sets
 * ApplicationBranding from the license level and starts GAnalyticsHelper tracking. A second
 * instance passes its command line to the running one through a named pipe in TryConnectAITag and
 * shuts down before base.OnStartup runs. OnExit tells ThumbnailManage to stop and closes its
 * background tasks.
 */
using System;
using System.Linq;
using System.Windows;
using BraveRex.Properties;
using BraveRex.Metadata;
using BraveRex.Helper;
using System.Xml.Serialization;
using BraveRex;
using BraveRex.Resources;
using MessageBox = BraveRex.CustomMessageBox;
using System.Threading;
using System.Globalization;
using System.Windows.Threading;
using System.IO.Pipes;
using System.Security.Principal;
namespace BraveRex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        string appName;
        string appFullName;
        string productName;
        string appVersion;

        
        /// <summary>
        /// Set once in OnStartup and readable anywhere as a static; an empty string means no
        /// branding label applies.
        /// </summary>
        public static string ApplicationBranding { get; set; }
        public App() 
        {
            // If the registry lookup throws, the exception is traced and the default UI culture is
            // left unchanged.
            try
            {
                System.Globalization.CultureInfo ellemexLanguage = RegistryHelper.GetDefaultEllemexLanguage();
                if (ellemexLanguage != null)
                {
                    // Setting the default applies to every thread in the app domain whose UI
                    // culture was not set explicitly, so resource strings load in this language.
                    CultureInfo.DefaultThreadCurrentUICulture = ellemexLanguage;
                }
                else
                {
                    CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            MHStackTrace.Instance.TraceMessage("Init application");

        }

        CultureInfoHelper cultureInfoHelper;
        protected override void OnStartup(StartupEventArgs e)
        {

            #region Change Theme
            // A theme value of 1 loads the bright dictionary; any other value, including 0, loads
            // the dark one.
            if (Settings.Default.ApplicationTheme == 1)
            {
                ResourceDictionary MetroResourceDic = Application.LoadComponent(new Uri("/BraveRex;component/Resources/Bright.xaml", UriKind.Relative)) as ResourceDictionary;
                this.Resources.MergedDictionaries.Add(MetroResourceDic);
            }
            else
            {
                ResourceDictionary MetroResourceDic = Application.LoadComponent(new Uri("/BraveRex;component/Resources/Dark.xaml", UriKind.Relative)) as ResourceDictionary;
                this.Resources.MergedDictionaries.Add(MetroResourceDic);
            }
            #endregion

            MHStackTrace.Instance.TraceMessage("OnStartup");

            
            bool createdNew = false;
            // Appending the user name makes the mutex per user, so another account can run its own
            // instance.
            string strGlobalMutex = _InstanceMutex + "." + Environment.UserName;
            try
            {
                #region Check if other same application is running
                // create mutually exclusive. The named mutex is system-wide.
                _mutex = new Mutex(true, strGlobalMutex, out createdNew);

                //if the mutex already exists, the createdNew will be false and indicate another instance of this application is already running
                if (!createdNew)
                {
                    _instanceIsAlreadyRunning = true;
                }
                #endregion

                // if this is not the first instance launched, we are done; shut down the current instance
                if (_instanceIsAlreadyRunning)
                {
                    MHStackTrace.Instance.TraceMessage("OnStartup 1");
                    // The command line is handed over through the pipe only when the running
                    // instance's window could be brought forward; either way this process then
                    // exits.
                    bool bConnectMainWindow = NativeMethods.SwitchToAlreadyRunningInstance();

                    if (bConnectMainWindow)
                    {
                        MHStackTrace.Instance.TraceMessage("OnStartup2");
                        TryConnectAITag();
                    }

                    MHStackTrace.Instance.TraceMessage("OnStartup3");

                    Current.Shutdown();
                    return;
                }

            
            }
            catch (Exception ex)
            {
                // Any failure while creating the mutex or contacting the other instance is traced
                // and also ends this process.
                MHStackTrace.Instance.Trace(ex);
                Current.Shutdown();
                return;
            }

           

            MHStackTrace.Instance.TraceMessage("Init License");
            // Reached only by the first instance, so Startup event handlers never run in a process
            // that is about to shut down.
            base.OnStartup(e);

            // Levels 2, 3 and 4 map to fixed labels. For example, level 3 sets "Essentials" and
            // skips the free-version check, which runs against a different application id only
            // when the level is none of these.
            int iAIEditionLevel = TorsaLia.EllemexLicenseWrap.License_CheckBranding(org.NIDL_PI_World.NIDL_LI_Applications.AI_Tagging_Standard);

            if (iAIEditionLevel == 2)
            {
                ApplicationBranding = "Trial";
            }
            else if (iAIEditionLevel == 3)
            {
                ApplicationBranding = "Essentials";
            }
            else if (iAIEditionLevel == 4)
            {
                ApplicationBranding = "Lite";
            }
            else if (TorsaLia.EllemexLicenseWrap.License_IsFreeVersion(org.NIDL_PI_World.NIDL_LI_Applications.AI_Photo_Tagger_Basic))
            {
                ApplicationBranding = "Free";
            }
            else
            {
                ApplicationBranding = "";
            }

            MHStackTrace.Instance.TraceMessage("GA track");

             
            string appVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // The client id is generated and saved on the first launch, so later launches report
            // under the same id.
            if (String.IsNullOrEmpty(BraveRex.Properties.Settings.Default.GAClientId))
            {
                BraveRex.Properties.Settings.Default.GAClientId = Guid.NewGuid().ToString();
                BraveRex.Properties.Settings.Default.Save();
            }

            GAnalyticsHelper.StartGATrack(BraveRex.Resources.Strings.IDS_APPLICATION_TITLE, appVersion, BraveRex.Properties.Settings.Default.GAClientId, BraveRex.Properties.Settings.Default.GASessionCount, "UA-XXXXXXXX-X");

            GAnalyticsHelper.TrackLevelOneEvent("Home screen", "General", "Start");

        }

        /// <summary>
        /// Connects to a local named pipe, waiting up to 3000 ms, writes every command-line
        /// argument joined by '|', then closes the pipe. args[0] is the executable path, so the
        /// result is true only when extra arguments were passed: launching with one file gives two
        /// args and true. A timeout or any other exception is traced and yields false.
        /// </summary>
        private bool TryConnectAITag()
        {
            try
            {
                NamedPipeClientStream pipeStream = new NamedPipeClientStream(".", "1D785150-7016-44B7-8CB6-7CD324B796A0",
                    PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);


                pipeStream.Connect(3000);

                StreamString ss = new StreamString(pipeStream);

                string[] args = Environment.GetCommandLineArgs();
                ss.WriteString(string.Join("|", args));
                pipeStream.Close();
                if (args.Count() > 1)
                    return true;
                
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
            return false;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The stop flag is raised before either thumbnail task is closed.
            ThumbnailManage.StopGetThumbnail = true;
            ThumbnailManage.CloseBuildThumbnailTask();
            ThumbnailManage.CloseBuildExifThumbnailTask();
        }

        public static readonly String generation = "2027";
        public static readonly String productLine = "Ellemex2027Suite";

        #region Functions and data
        private readonly Object usage = new Object();
        private bool isInitialized;
        /// <summary>
        /// Kept in a field so the owned mutex stays referenced for the life of the application
        /// while later launches test its name.
        /// </summary>
        Mutex _mutex;
        private readonly string _InstanceMutex = "EllemexAIPhotoTaggerInstanceMutex2026";
        /// <summary>
        /// Set only in OnStartup, when the named mutex already existed.
        /// </summary>
        private bool _instanceIsAlreadyRunning;


        #endregion

    }
}
