using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using Ellemex.Framework.Policy;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.Wpf;
using Ellemex.License;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;

namespace Ellemex.Recode
{
    /// <summary>
    /// The Recode application: a framework application over the licence policy of the Recode product.
    /// Its licence objects come from the policy; without a licence they are what the licence gives.
    /// </summary>
    public partial class App : EllemexApplication
    {
        /// <summary>
        /// The disc types that Disc2Device's start file names, with the import that each one takes.
        /// </summary>
        private static readonly Dictionary<string, MediaSourceType> LaunchSourceTypes = new Dictionary<string, MediaSourceType>
        {
            { "DVD", MediaSourceType.DvdDisc }, { "BD", MediaSourceType.BDDisc }, { "HDVD", MediaSourceType.AVCHD }
        };

        private IntPtr _mainWindowHandle = IntPtr.Zero;
        private CultureInfo _uiCulture;

        public static EllemexApplicationId EllemexAppId { get { return EllemexApplicationId.EllemexApp_EllemexRecode2026; } }

        public static new App Current
        {
            get { return Application.Current as App; }
        }

        public App()
            : base(new Ellemex11Policy(EllemexAppId, false))
        {
            UICultureChanged += (sender, e) => _uiCulture = e.Culture;
        }

        public IApplicationLicense License
        {
            get { return GetLicenseObject<IApplicationLicense>("ApplicationLicense"); }
        }

        public IEllemexApplication EllemexApplication
        {
            get { return GetLicenseObject<IEllemexApplication>("EllemexApplication"); }
        }

        /// <summary>
        /// The handle of the main window; read from the main window while none was set.
        /// </summary>
        public IntPtr MainWindowHandle
        {
            get
            {
                if (_mainWindowHandle == IntPtr.Zero && MainWindow != null)
                {
                    _mainWindowHandle = new System.Windows.Interop.WindowInteropHelper(MainWindow).Handle;
                }
                return _mainWindowHandle;
            }
            set { _mainWindowHandle = value; }
        }

        /// <summary>
        /// The version of the application's entry assembly.
        /// </summary>
        public string Version
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? GetType().Assembly;
                return assembly.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// The UI culture the policy chose at start-up.
        /// </summary>
        public CultureInfo UICulture
        {
            get { return _uiCulture ?? Thread.CurrentThread.CurrentUICulture; }
        }

        /// <summary>
        /// Whether each transcoding job writes its log.
        /// </summary>
        public bool JobLoggingIsEnabled { get; set; }

        /// <summary>
        /// Opens the source named in the file given at start (Disc2Device's "&lt;guid&gt;.launchinfo.xml": Type and
        /// SourcePath) in the job list of its type, through the home view's import. Without an argument, or with a file
        /// that can't be read, nothing is opened.
        /// </summary>
        public void OpenLaunchSource()
        {
            var args = Environment.GetCommandLineArgs();
            XElement info;
            try
            {
                info = XElement.Load(args[1]);
            }
            catch (Exception)
            {
                return;
            }
            MediaSourceType type;
            if (LaunchSourceTypes.TryGetValue((string)info.Attribute("Type") ?? string.Empty, out type))
            {
                Locator.Instance.HomeVM.ImportMedia(type, new[] { (string)info.Attribute("SourcePath") });
            }
        }

        public Window FindActiveWindow()
        {
            return Ellemex.Library.Extensions.ApplicationExtensions.FindActiveWindow(this);
        }

        /// <summary>
        /// Returns null when the lookup throws or the object is not a T.
        /// </summary>
        private T GetLicenseObject<T>(string objectName) where T : class
        {
            try
            {
                return ApplicationPolicy.GetUnderlyingObject(objectName) as T;
            }
            catch (Exception)
            {
                Logger.Error("Failed to retrieve License object");
                return null;
            }
        }
    }
}
