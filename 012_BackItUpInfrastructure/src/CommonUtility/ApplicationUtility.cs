/*
 * Provides independent static application helpers. They compose an error text that starts with its
 * numeric code, launch two companion help applications, choose the product name to show from the
 * license, and strip the store protocol prefix from command-line arguments. The only shared state
 * is three static readonly strings; the error-code format among them is loaded from resources
 * once, when the class is first used. Each launch helper logs its steps and turns any exception
 * into a false return instead of rethrowing it.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using BackItUp.Infrastructure;
using static BIUCore.DataManager;
using Utilities.Common;
using System.Threading;
using BackItUp.Theme.Events;
using BackItUp.Theme.Controls;
using BackItUp.Theme.CustomControl;
using BackItUp.Theme.Models;
using BackItUp.NLogger;
using BIUCore.Error;
using System.Diagnostics;


using System.Linq;
using Ellemex.License;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.Infrastructure.Extensions;
using Alphaleonis.Win32.Filesystem;

namespace BackItUp.Infrastructure.CommonUtility
{
    public class ApplicationUtility
    {
        private static readonly string Key_ErrorCode = ResourceProvider.LoadString("IDS_ERRORCODE_FORMAT");
        private static readonly string NEWLINE = "\r\n";
        private static readonly string PROTOCOL_WINDOWS_STORE = "backitupautostart";

        public static string ComposeErrorStringWithCode(ErrorCode errorCode, string errorMessage)
        {
            // The integer value of the error code fills the resource format, and CRLF separates
            // that line from the message. For code 12 and the message "Disk full", the result is
            // the formatted code line, a line break, then "Disk full".
            string errorCodeStr = string.Format(Key_ErrorCode, (int)errorCode) + NEWLINE;
            return errorCodeStr + errorMessage;
        }

        #region EllemexKnowhow
        public static bool TryToLaunchEllemexKnowHow()
        {
            bool resutl = false;
            try
            {
                LogHelper.UILogger.Debug("Trying to launch Knowhow");
                // The package folder under the LocalAppData folder serves only as an installation
                // check; the app itself is started through its URI protocol.
                string knowHowAppPackagePath = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), "Packages\\EllemexAG.EllemexKnowHow_k5ye2zvjqqeaw");
                if (string.IsNullOrEmpty(knowHowAppPackagePath) || !Directory.Exists(knowHowAppPackagePath))
                {
                    LogHelper.UILogger.Debug("Got empty Knowhow path");
                    resutl = false;
                }
                else
                {
                    // Process.Start on a protocol URI lets the shell start the registered handler.
                    // True is returned as soon as the call does not throw, without waiting for the
                    // app.
                    Process.Start("neroknowhow://");
                    LogHelper.UILogger.Debug("Process.Start neroknowhow://");
                    resutl = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("Launching KnowHow failed with exception", ex);
                resutl = false;
            }
            return resutl;
        }

        public static bool TryToLaunchEllemexKnowHowPlus(bool isLiveGuideMode = false)
        {
            bool result = false;
            try
            {
                LogHelper.UILogger.DebugFormat("Trying to launch EllemexKnowHowPlus, isLiveGuideMode:{0}", isLiveGuideMode);
                var path = EllemexHelper.GetEllemexApplicationPath(EllemexApplicationId.KnowhowPlus);
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    LogHelper.UILogger.Debug("Got empty EllemexKnowHowPlus path");
                    result = false;
                }
                else
                {
                    // Needs a main window: if Application.Current or MainWindow is null, the
                    // exception is caught and false is returned. The handle is cast to uint so it
                    // can go on the command line and to the guide helper.
                    uint hostAppHandle = (uint)Application.Current.MainWindow.GetHandle();
                    ProcessStartInfo startInfo = new ProcessStartInfo(path);

                    // Live guide mode passes a mode switch instead of the handle; otherwise a
                    // handle of 1234 gives the arguments "-w 1234".
                    if (isLiveGuideMode)
                    {
                        startInfo.Arguments = " -m LiveGuide";
                    }
                    else
                    {
                        startInfo.Arguments = "-w " + hostAppHandle;
                    }
                    startInfo.WindowStyle = ProcessWindowStyle.Normal;

                    Process.Start(startInfo);
                    if (isLiveGuideMode)
                    {
                        // The guide is enabled only after the process has started without an
                        // exception, using the current culture name such as "en-US" and the same
                        // window handle.
                        string langID = Thread.CurrentThread.CurrentCulture.Name;
                        EllemexGuideHelper.Instance.EnableEllemexGuide("Ellemex BackItUp", Utility.GetProductVersion(), langID, hostAppHandle, EllemexLicenseManager.Instance.ProductType);
                    }
                    LogHelper.UILogger.Debug("Process.Start EllemexKnowHowPlus");
                    result = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("Launching EllemexKnowHowPlus failed with exception", ex);
                result = false;
            }
            return result;
        }
        #endregion

        #region App license related

        public static string GetDisplaiedAppNameByLicense()
        {
            string displayedAppName = EllemexLicenseManager.Instance.ApplicationName;
            // A generation-independent license replaces the licensed application name with a fixed
            // product name.
            if (EllemexLicenseManager.Instance.IsAppVersionNotGenerationDependent)
            {
                displayedAppName = "Ellemex BackItUp";
            }
            return displayedAppName;
        }
        #endregion

        //when start up with URI windows store, the params likes: EllemexBackItUpTriggerAutomation.exe - params:;"backitupautostart:/job-guid-adddasdhbdba"
        //we remove the backitupautostart, so we can just get a guid
        public static string[] FilterApplicationReceivedParameters(string[] args)
        {
            // Null input yields an empty array, so callers can iterate over the result without a
            // null check.
            if (null == args)
            {
                return new string[0];
            }

            string[] newParams = new string[args.Count()];
            for (int i = 0; i < args.Length; i++)
            {
                string oldStr = args[i];
                // Every case-sensitive occurrence of the prefix with its colon is removed, so
                // "backitupautostart:/job-1" becomes "/job-1". Arguments without the prefix pass
                // through unchanged.
                string newStr = oldStr.Replace(PROTOCOL_WINDOWS_STORE + ":", "");
                newParams[i] = newStr;
            }
            // Both the raw and the filtered arguments are traced, each joined with semicolons, to
            // help diagnose how the application was launched.
            Trace.WriteLine("Params of application received is: " + string.Join(";", args) + ", after filter it turns to: " + string.Join(";", newParams));
            return newParams;
        }
    }
}
