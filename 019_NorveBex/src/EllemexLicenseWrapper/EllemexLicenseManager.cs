/*
 * Wraps the license library for this application as a singleton that is created on first use. Init
 * loads the application license, checks that it belongs to this application and runs the start-up
 * check; Uninit disposes both native objects. Most readers return a neutral answer such as false
 * or SubBrand_Undefined while no license is held, but IsFree has no such check and needs a
 * successful Init first. GetEllemex365State queues a subscription check on the WPF dispatcher, and
 * that check can shut the application down. LaunchEllemexStart finds the launcher through
 * installer registry values and starts it as a separate process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Ellemex.License;

namespace NorveBex.EllemexLicenseWrapper
{
    public class EllemexLicenseManager
    {
        #region Singleton

        /// <summary>
        /// The runtime runs this nested class's static constructor at most once, on the first
        /// access to Instance, so the manager is created lazily and only once.
        /// </summary>
        class Nested
        {
            internal static readonly EllemexLicenseManager instance;

            static Nested()
            {
                instance = new EllemexLicenseManager();
            }
        }

        public static EllemexLicenseManager Instance { get { return Nested.instance; } }

        /// <summary>
        /// Init uses this id both to load the license and to compare against the id the license
        /// reports back.
        /// </summary>
        EllemexApplicationId applicationId = EllemexApplicationId.EllemexApp_NorveBex2027;
        public EllemexApplicationId ApplicationId { get { return applicationId; } private set { applicationId = value; } }

        /// <summary>
        /// The constructor is private, so Instance is the only way to get the manager.
        /// </summary>
        EllemexLicenseManager() { }

        #endregion

        #region Properties

        IApplicationLicense applicationLicense;
        IEllemexApplication ellemexApplication;

        public IApplicationLicense ApplicationLicense { get { return applicationLicense; } private set { applicationLicense = value; } }
        public IEllemexApplication EllemexApplication { get { return ellemexApplication; } private set { ellemexApplication = value; } }

        #endregion

        #region Interop

        /// <summary>
        /// Returns false only when the license reports a different application id; in that case
        /// ApplicationLicense stays set and is not disposed. Any other failure, including a
        /// start-up status other than Ok, disposes and clears both objects and is rethrown wrapped
        /// as "License initialization failed".
        /// </summary>
        public  bool Init()
        {
            try
            {
                // The UI culture is captured before the license calls because OnAppStart receives
                // it and can reject the language.
                var uiCultureInfo = Thread.CurrentThread.CurrentUICulture;

                ApplicationLicense = Global.CheckAndInitLicense(ApplicationId);

                var _ellemexLicensedAppId = ApplicationId;
                var _variantId = EllemexApplicationVariant.EllemexAppVariant_Main;

                // The license writes its own application and variant ids back through the ref
                // arguments. Because the call starts from ApplicationId, a value the license
                // leaves unchanged passes the check below.
                ApplicationLicense.GetApplicationId(ref _ellemexLicensedAppId, ref _variantId);

                if (_ellemexLicensedAppId != ApplicationId)
                {
                    App.Logger.WriteLine("ApplicationId is not equal to License app id");
                    return false;
                }

                EllemexApplication = new CEllemexApplicationAdapter();
                if (EllemexApplication != null && ApplicationLicense != null)
                {
                    OnAppStart_Status result =
                            EllemexApplication.OnAppStart(
                                ApplicationId,
                                EllemexApplicationFlags.Naf_Default,
                                LicenseInitFlags.Lif_Default,
                                IntPtr.Zero,
                                uiCultureInfo);

                    // Only Ok lets Init continue; False, OkLangNotAllowed and any unknown status
                    // throw, and the catch below turns that into cleanup plus a wrapped exception.
                    switch (result)
                    {
                        case OnAppStart_Status.Ok:
                            break;

                        case OnAppStart_Status.False:
                            throw new Exception("License doesn't allow application to start");

                        case OnAppStart_Status.OkLangNotAllowed:
                            {
                                string message = string.Format("License doesn't allow the language, uiCultureInfo: {0}", uiCultureInfo);
                                App.Logger.WriteLine(message);
                                App.Logger.WriteLine("This cannot happen (switched off in the license)");
        
                                throw new Exception("Unsupported license response");
                            }

                        default:
                            throw new Exception("Unknown license response");
                    }
                }
            }
            catch (Exception exception)
            {
                // Disposes and clears whatever was created before the failure, so a later Init or
                // Uninit does not find a partly initialized license.
                if (ApplicationLicense != null)
                {
                    ApplicationLicense.Dispose();
                    ApplicationLicense = null;
                }

                if (EllemexApplication != null)
                {
                    EllemexApplication.Dispose();
                    EllemexApplication = null;
                }

                throw new Exception("License initialization failed", exception);
            }

            if (ApplicationLicense == null)
            {
                throw new Exception("ApplicationLicense == NULL, return false");
            }

            if (EllemexApplication == null)
            {
                throw new Exception("EllemexApplication == NULL, return false");
            }

            return true;
        }

        /// <summary>
        /// With a null owner, nothing is shown and the method returns true. Otherwise the owner's
        /// Win32 handle, which is zero if the window has no handle yet, goes to OnShowMainWindow;
        /// an exception there is logged and reported as false.
        /// </summary>
        public bool ShowLicenseWindow(System.Windows.Window owner)
        {
            bool result = true;

            if (owner != null)
            {
                IntPtr hOwnerWindow = new WindowInteropHelper(owner).Handle;

                try
                {
                    result = EllemexApplication.OnShowMainWindow(hOwnerWindow);
                }
                catch (Exception e)
                {
                    result = false;
                    App.Logger.WriteLine("OnShowMainWindow exception:" + e.Message);
                }
            }

            if (!result)
            {
                App.Logger.WriteLine("ShowLicenseWindow rel: " + result.ToString());
            }
            return result;
        }
        
        /// <summary>
        /// Returns true when no license is loaded, when the user is already signed in, or when the
        /// check throws; only the sign-in dialog's own result can make it false.
        /// </summary>
        public bool CheckAndShowSigninDialog(IntPtr hwnd)
        {
            //show the login dialog box if needed.
            try
            {
                if (ApplicationLicense!=null && !ApplicationLicense.IsSignin())
                {
                    return ApplicationLicense.ShowSigninDialog(hwnd);
                }
            }
            catch (Exception e)
            {
                App.Logger.WriteLine("ShowSigninDialog exception:" + e.Message);
            }
            return true;
        }

        /// <summary>
        /// Both references are cleared after disposal, so a second call does nothing. The license
        /// is disposed before the application object, in the same order as Init's failure path.
        /// </summary>
        public void Uninit()
        {
            if (ApplicationLicense != null)
            {
                ApplicationLicense.Dispose();
                ApplicationLicense = null;
            }

            if (EllemexApplication != null)
            {
                EllemexApplication.Dispose();
                EllemexApplication = null;
            }
        }

        #endregion

        /// <summary>
        /// Queues the subscription check on the dispatcher and returns at once. The outer catch
        /// covers only the queuing; inside the queued action, only timeouts from the session
        /// wrapper are caught.
        /// </summary>
        public void GetEllemex365State()
        {
            try
            {
                if (System.Windows.Application.Current != null && System.Windows.Application.Current.Dispatcher != null)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                    {
                        // Starts at -1, so if the license call times out or never writes a value,
                        // the check below treats the subscription as expired and shuts the
                        // application down.
                        int remaniningDays = -1;
                        IntPtr windowHandle = Utilities.Util.Extension.GetHandle(System.Windows.Application.Current.MainWindow);

                        try
                        {
                            using (var wrapper = AdvertisingSessionWrapper.Create())
                            {
                                // A TimeoutException from the wrapper is traced, and the method
                                // continues with whatever remaining-days value has been written so
                                // far.
                                wrapper.PrepareOnRetry(null).Monitor(() =>
                                {
                                    int tickCount = System.Environment.TickCount;
                                    EnumEllemex365State returnValue = this.ApplicationLicense.GetEllemex365State(windowHandle, ref remaniningDays);
                                    // The difference in Environment.TickCount gives the license
                                    // call's elapsed milliseconds for the log line.
                                    tickCount = System.Environment.TickCount - tickCount;
                                    App.Logger.WriteLine("GetEllemex365State, remainingDays: " + remaniningDays + ", it costs " + tickCount + " milliseconds, return value :" + returnValue);
                                });
                            }
                        }
                        catch (TimeoutException e)
                        {
                            Trace.TraceWarning("Timeout in AdvertisingSessionWrapper: {0}", e.ToString());
                        }

                        // When this limitation is positive, the user also has to be signed in, and
                        // declining the sign-in dialog shuts the application down.
                        bool noAds = Instance.GetLimitation(LicenseLimitationId.LicenseLim_EllemexIAM_Allowed, GetLimitation_Flag.NoAdvertising);

                        // Zero or fewer remaining days, including the initial -1, ends the
                        // application before any sign-in check.
                        if (remaniningDays <= 0)
                        {
                            System.Windows.Application.Current.Shutdown();
                            return;
                        }
                        else
                        {
                            if (noAds)
                            {
                                IntPtr hwnd = Utilities.Util.Extension.GetHandle(System.Windows.Application.Current.MainWindow);
                                if (!Instance.CheckAndShowSigninDialog(hwnd))
                                {
                                    System.Windows.Application.Current.Shutdown();
                                }
                            }
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                App.Logger.WriteLine(ex.ToString());
                System.Windows.Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Any positive limitation value counts as granted; zero, a negative value or no loaded
        /// license gives false.
        /// </summary>
        public bool GetLimitation(LicenseLimitationId id, GetLimitation_Flag limitationOptions)
        {
            if (applicationLicense == null)
            {
                return false;
            }
            return applicationLicense.GetLimitation(id, limitationOptions) > 0;
        }

        /// <summary>
        /// The outputs are reset first, so with no license the caller gets empty strings,
        /// forceUpdate set to false and a false result.
        /// </summary>
        public bool GetUpdateState(out string version, out string releaseNote, ref bool forceUpdate)
        {
            version = string.Empty;
            releaseNote = string.Empty;
            forceUpdate = false;

            if (applicationLicense == null)
            {
                return false;
            }

            return applicationLicense.GetUpdateState(out version, out releaseNote, ref forceUpdate);
        }

        /// <summary>
        /// Returns false only when Process.Start throws. If the launcher path is empty or the file
        /// is missing, nothing starts and the method still returns true. Disposing the Process
        /// object releases only this handle and leaves the launched program running.
        /// </summary>
        public bool LaunchEllemexStart(string arguments)
        {
            var nerostartPath = getAppPath(EllemexApplicationId.EllemexApp_EllemexLauncher2019);

            if (!string.IsNullOrEmpty(nerostartPath) && File.Exists(nerostartPath))
            {
                using (var myProcess = new Process())
                {
                    myProcess.StartInfo.FileName = nerostartPath;

                    if (!string.IsNullOrEmpty(arguments))
                    {
                        myProcess.StartInfo.Arguments = arguments;
                    }
                    try
                    {
                        myProcess.Start();
                    }
                    catch (Exception ex)
                    {
                        App.Logger.WriteLine(ex.Message);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Only the sub-brand is returned; the brand id from GetBranding is discarded.
        /// </summary>
        public EnumSubBrandId GetBranding()
        {
            if (applicationLicense == null)
            {
                return EnumSubBrandId.SubBrand_Undefined;
            }

            EnumBrandingId brandId;
            EnumSubBrandId subBrandId;

            applicationLicense.GetBranding(out brandId, out subBrandId);

            return subBrandId;
        }

        /// <summary>
        /// Distrib_Any and 0 are only starting values passed by reference; the result is true only
        /// when the license writes back Distrib_Free.
        /// </summary>
        public bool IsFree()
        {
            DistribId rtDistribId = DistribId.Distrib_Any;
            int rtDistribSubId = 0;
            applicationLicense.GetDistributionId(0, ref rtDistribId, ref rtDistribSubId);

            return rtDistribId == DistribId.Distrib_Free;
        }

        /// <summary>
        /// Each value under the installer key maps a file path (the value name) to a date string
        /// (the value data). Among entries whose file exists, the first becomes the candidate, and
        /// a later entry replaces it only when its parsed date is later. For example, existing
        /// paths A with date d1 and B with a later date d2 give B. If a date cannot be parsed, that
        /// comparison is skipped, and the method returns an empty string when no file exists.
        /// </summary>
        private string getAppPath(EllemexApplicationId appId)
        {
            // The numeric value of the application id names the subkey to read.
            string regPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Installer\\neropack\\" + ((int)(appId)).ToString();
            List<KeyValuePair<string, string>> _values = new List<KeyValuePair<string, string>>();
            this.GetAllValuesFromKey(regPath, _values);
            string appPath = string.Empty;
            string parseDate = string.Empty;
            if (_values.Any())
            {
                foreach (var KeyValue in _values)
                {
                    if (IsFileExist(KeyValue.Key))
                    {
                        if (appPath == string.Empty)
                        {
                            appPath = KeyValue.Key;
                            parseDate = KeyValue.Value;
                        }
                        else
                        {
                            try
                            {
                                if ((DateTime.Parse(KeyValue.Value) > DateTime.Parse(parseDate)))
                                {
                                    appPath = KeyValue.Key;
                                    parseDate = KeyValue.Value;
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }

                }
            }
            return appPath;
        }

        private static bool IsFileExist(string path)
        {
            if (path == "")
            {
                return false;
            }
            if (System.IO.File.Exists(path))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the 32-bit registry view of HKEY_LOCAL_MACHINE, so 32-bit and 64-bit processes
        /// read the same key. Only string values are collected. The method returns -1 when the
        /// subkey is absent and 0 otherwise, even when an exception was swallowed. getAppPath
        /// ignores this code and looks only at the list.
        /// </summary>
        private int GetAllValuesFromKey(string subKey, List<KeyValuePair<string, string>> values)
        {
            int retCode = 0;

            try
            {
                var registry32 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                Microsoft.Win32.RegistryKey registryKey = registry32.OpenSubKey(subKey, false);
                if (registryKey != null)
                {
                    string[] valueNames = registryKey.GetValueNames();

                    if (valueNames != null)
                    {
                        foreach (string valueName in valueNames)
                        {
                            string regValue = registryKey.GetValue(valueName) as string;

                            if (regValue != null)
                            {
                                values.Add(new KeyValuePair<string, string>(valueName, regValue));
                            }
                        }
                    }

                }
                else
                {
                    retCode = -1;
                }
            }
            catch (Exception)
            {

            }

            return retCode;
        }
    }
}
