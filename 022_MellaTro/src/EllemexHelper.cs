/*
 * Finds installed Ellemex products and opens them, or opens a shop page when they are missing.
 * Desktop installs are found through timestamped registry entries (GetPath). Store installs are
 * found by scanning the current user's packages and reading their manifests, and a TuneItUp Store
 * install is also probed with a URI launch query. OpenProductOrShowUrl ties these together: it
 * starts the found executable and may bring its window forward. Otherwise it picks a shop URL from
 * the static tables and hands it to OpenUrl, which tries several ways to launch a browser.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Windows.ApplicationModel;
using Windows.Management.Deployment;
using Windows.System;


namespace MellaTro
{
    public class EllemexHelper
    {
        /// <summary>
        /// Each member's integer value names the registry subkey that GetPath reads, formatted in
        /// decimal; for example TuneItUp becomes the subkey neropack\80003.
        /// </summary>
        public enum EllemexProduct
        {
            BackItUp = 240,
            DupManager = 239,
            PhotoTagger = 258,
            Score = 273,
            TuneItUp = 80003
        }

        /// <summary>
        /// Store page links keyed by product. Only products listed here can get a store link; for
        /// the rest GetShopUrl falls back to ProductUrls.
        /// </summary>
        readonly static System.Collections.Generic.Dictionary<EllemexProduct, string> MsStoreUrls = new System.Collections.Generic.Dictionary<EllemexProduct, string>()
        {
            { EllemexProduct.BackItUp,    "ms-windows-store://pdp/?productid=9MSXNBBXW7XJ" },
            { EllemexProduct.Score,       "ms-windows-store://pdp/?productid=9PPR79VX0GDL" },
            { EllemexProduct.TuneItUp,    "ms-windows-store://pdp/?productid=9MXXFZFQJQJJ&utm_source=coverdesigner&utm_medium=mellatro-click&utm_id=tiu-acquisition" }
        };

        /// <summary>
        /// Web shop links. GetShopUrl replaces the {CultureLang} token with the current culture's
        /// two-letter language code. DupManager and PhotoTagger have no entry, so their shop URL is
        /// an empty string.
        /// </summary>
        readonly static System.Collections.Generic.Dictionary<EllemexProduct, string> ProductUrls = new System.Collections.Generic.Dictionary<EllemexProduct, string>()
        {
            { EllemexProduct.BackItUp,    "http://www.ellemex.example/redir.php?id=14703" },
            { EllemexProduct.Score,       "https://score.ellemex.example/score/#/" },
            { EllemexProduct.TuneItUp,    "https://www.ellemex.example/eng/products/ellemex-tuneitup/?utm_source=coverdesigner&utm_medium=mellatro-click&utm_id=tiu-acquisition&vlang={CultureLang}" }
        };

        /// <summary>
        /// Window titles used to bring a launched product to the front; only BackItUp has one, so
        /// only its launch waits for a window.
        /// </summary>
        readonly static System.Collections.Generic.Dictionary<EllemexProduct, string> WindowTitle = new System.Collections.Generic.Dictionary<EllemexProduct, string>()
        {
            { EllemexProduct.BackItUp,    "Ellemex BackItUp" }
        };

        /// <summary>
        /// With a null class name, FindWindow matches a top-level window by its exact title and
        /// returns IntPtr.Zero when none matches.
        /// </summary>
        [DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
        extern static IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("USER32.DLL")]
        extern static bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Uses the store link only when it is asked for and one exists, otherwise the web link.
        /// Example: TuneItUp with MsStore=false under a German culture ends in vlang=de; BackItUp
        /// with MsStore=true gets its store link; DupManager gets an empty string either way.
        /// </summary>
        public static string GetShopUrl(EllemexProduct ellemexProduct, bool MsStore = false)
        {
            if (MsStore && MsStoreUrls.ContainsKey(ellemexProduct))
            {
                return MsStoreUrls[ellemexProduct];
            }

            if (ProductUrls.ContainsKey(ellemexProduct))
            {
                var result = ProductUrls[ellemexProduct];
                if (result.Contains("{CultureLang"))
                {
                    try
                    {
                        // If reading the culture throws, the generic home page is returned instead
                        // of a URL that still holds the token.
                        result = result.Replace("{CultureLang}", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
                    }
                    catch (Exception)
                    {
                        return "https://www.ellemex.example";
                    }
                }
                return result;
            }
            return "";
        }

        private static string GetWindowTitle(EllemexProduct ellemexProduct)
        {
            if (WindowTitle.ContainsKey(ellemexProduct))
            {
                return WindowTitle[ellemexProduct];
            }
            return "";
        }

        /// <summary>
        /// Only TuneItUp and Score map to a package name; any other product skips the scan and
        /// returns an empty string.
        /// </summary>
        public static string GetMsStorePackageExePath(EllemexProduct ellemexProduct)
        {
            var productName = "";

            if (ellemexProduct == EllemexProduct.TuneItUp)
            {
                productName = "EllemexTuneItUp";
            }
            else if (ellemexProduct == EllemexProduct.Score)
            {
                productName = "EllemexScore";
            }

            if (!String.IsNullOrEmpty(productName))
            { 
                // An empty user SID lists the packages of the current user. System-signed and
                // framework packages are skipped. The family name only has to contain the product
                // name, and the package must ship an AppxManifest.xml.
                foreach (var package in new PackageManager().FindPackagesForUser(String.Empty))
                {
                    if (package.SignatureKind != PackageSignatureKind.System 
                        && !package.IsFramework
                        && package.Id.FamilyName.Contains(productName ) 
                        && System.IO.File.Exists(System.IO.Path.Combine(package.InstalledPath, "AppxManifest.xml") ) )
                    {
                        var exe = "";
                        using (System.IO.FileStream fs = new System.IO.FileStream(System.IO.Path.Combine(package.InstalledPath, "AppxManifest.xml"), System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            var settings = new XmlReaderSettings
                            {
                                Async = false
                            };
                            using (XmlReader reader = XmlReader.Create(fs, settings))
                            {
                                // The whole manifest is read, so when several Application elements
                                // carry an Executable attribute, the last one wins.
                                while (reader.Read())
                                {
                                    if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "Application") && reader.HasAttributes)
                                    {
                                        exe = reader.GetAttribute("Executable");
                                    }
                                }
                            }
                        }
                        // A matching package with no executable does not end the search; the loop
                        // moves on to the next package.
                        if (!String.IsNullOrEmpty(exe))
                        {
                            // The manifest's Executable value is relative to the package's install
                            // folder, so it is joined onto InstalledPath.
                            return System.IO.Path.Combine(package.InstalledPath, exe);
                        }
                    }
                }

            }

            return "";
        }
        /// <summary>
        /// Reports whether TuneItUp's pro marker file exists. It uses the desktop install path from
        /// the registry and falls back to the Store package executable. Any exception is logged and
        /// gives false, as does finding no install at all.
        /// </summary>
        public static bool IsNTIUProInstalled()
        {
            MiniLogger.Instance.Log("IsNTIUProInstalled");

            try
            {
                var path = GetPath(EllemexProduct.TuneItUp);
                if (String.IsNullOrEmpty(path))
                {
                    path = GetMsStorePackageExePath(EllemexProduct.TuneItUp);
                }
                MiniLogger.Instance.Log("IsNTIUProInstalled - path = " + path);
                if (!String.IsNullOrEmpty(path))
                {
                    // The pro marker file is looked for next to the executable first, then under
                    // ProgramData\Ellemex\TuneItUp.
                    var pathToUseLicPro = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), "ntiupro.conf");
                    var found = System.IO.File.Exists(pathToUseLicPro);
                    if (!found)
                    {
                        pathToUseLicPro = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ellemex", "TuneItUp", "ntiupro.conf");
                        found = System.IO.File.Exists(pathToUseLicPro);
                    }
                    MiniLogger.Instance.Log("IsNTIUProInstalled - ntiupro.conf found = " + found.ToString());
                    return found;
                }

            }
            catch (Exception ex)
            {
                MiniLogger.Instance.Log("IsNTIUProInstalled - exception: " + ex.Message);
            }
            MiniLogger.Instance.Log("IsNTIUProInstalled - path not found");

            return false;
        }

        /// <summary>
        /// Blocks the calling thread until the asynchronous launch query completes.
        /// </summary>
        private static bool IsMSStoreNTIUInstalled()
        {
            return IsAppInstalledAsync("EllemexAG.EllemexTuneItUp-optimizeandspeedupyourPC_k5ye2zvjqqeaw").GetAwaiter().GetResult();
        }

        private static async Task<bool> IsAppInstalledAsync(string packageName)
        {
            try
            {
                // Asks whether the given package could handle dummyUri. The URI is only the probe
                // target; the package family name decides the result.
                var status = await Launcher.QueryUriSupportAsync(dummyUri, LaunchQuerySupportType.Uri, packageName);
                // Available and NotSupported both count as installed. Every other status, and any
                // exception caught below, gives false.
                var installed = status == LaunchQuerySupportStatus.Available || status == LaunchQuerySupportStatus.NotSupported;
                MiniLogger.Instance.Log($"App {packageName}, query status: {status}, installed: {installed}");
                return installed;
            }
            catch (Exception ex)
            {
                MiniLogger.Instance.Log($"Error checking if app {packageName} is installed. Error: {ex}");
                return false;
            }
        }

        /// <summary>
        /// Opens the desktop install found in the registry if there is one; otherwise opens a shop
        /// page. The store variant is used when the caller asks for it or when the TuneItUp Store
        /// package is detected. That Store check is made whatever product was requested.
        /// </summary>
        public static void OpenProductOrShowUrl(EllemexProduct ellemexProduct, bool MsStore = false )
        {
            var path = GetPath(ellemexProduct);
            MiniLogger.Instance.Log("OpenProductOrShowUrl - Path = " + path);
            if ( String.IsNullOrEmpty(path) && IsMSStoreNTIUInstalled())
            {
                MsStore = true;
                MiniLogger.Instance.Log("OpenProductOrShowUrl - MsStore is installed");
            }
            if (!String.IsNullOrEmpty(path))
            {
                // The executable path is handed to explorer.exe, which starts it as the shell
                // would.
                Process.Start("explorer.exe", path);
                var windowTitle = GetWindowTitle(ellemexProduct);
                if (!String.IsNullOrEmpty(windowTitle))
                {
                    var name = Path.GetFileNameWithoutExtension(path);
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    // For products with a known window title, polls for up to three seconds. Once
                    // a process named after the executable exists, it tries to foreground the
                    // window by its title and stops at the first success.
                    while (sw.ElapsedMilliseconds < 3 * 1000)
                    {
                        var processes = Process.GetProcessesByName(name);
                        if (processes != null && processes.Length > 0 )
                        {
                            if (EllemexHelper.BringToFront(windowTitle))
                            {
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                var url = GetShopUrl(ellemexProduct, MsStore);
                MiniLogger.Instance.Log("OpenProductOrShowUrl - Url = " + url);
                if (!String.IsNullOrEmpty(url))
                {
                    OpenUrl(url);
                }
            }
        }

        /// <summary>
        /// Both overloads return false when no window handle is found, otherwise the result of
        /// SetForegroundWindow.
        /// </summary>
        public static bool BringToFront(string title)
        {
            var handle = FindWindow(null, title);
            return BringToFront(handle);
        }

        public static bool BringToFront(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                return false;
            }

            return SetForegroundWindow(handle);
        }

        /// <summary>
        /// Probe URI for IsAppInstalledAsync. Static fields are set up before any static method of
        /// the class runs, so its place after the methods does not matter.
        /// </summary>
        static readonly System.Uri dummyUri = new System.Uri("https://www.ellemex.example");


        /// <summary>
        /// Tries three launch routes in order, each only if the one before threw: shell-executing
        /// the URL, the microsoft-edge: protocol, then a browser executable found under the App
        /// Paths registry keys. ErrorDialog is false on each attempt so no error dialog is shown.
        /// </summary>
        public static void OpenUrl(string url)
        {
            Process p = null;

            try
            {
                var info2 = new ProcessStartInfo(url)
                {
                    ErrorDialog = false
                };
                p = Process.Start(info2);
            }
            catch (Exception)
            {
                try
                {
                    var info2 = new ProcessStartInfo("microsoft-edge:" + url)
                    {
                        ErrorDialog = false
                    };
                    p = Process.Start(info2);
                }
                catch (Exception)
                {
                    try
                    {
                        var isEdge = false;
                        // Lookup order is firefox.exe in the 64-bit view, then the WOW6432Node
                        // view, then chrome.exe in both. The isEdge flag is set as soon as both
                        // firefox keys are missing.
                        var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\firefox.exe");
                        if (key == null)
                        {
                            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\WOW6432Node\Microsoft\Windows\CurrentVersion\App Paths\firefox.exe");
                            if (key == null)
                            {
                                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe");
                                isEdge = true;
                                if (key == null)
                                {
                                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\WOW6432Node\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe");
                                }
                            }
                        }
                        if (key != null)
                        {
                            // The key's default value holds the full path of the browser
                            // executable.
                            var exePath = (string)key.GetValue("");
                            if (!String.IsNullOrEmpty(exePath))
                            {
                                var info2 = new ProcessStartInfo(exePath);
                                // When isEdge is set the URL is passed bare; for the firefox entry
                                // it is prefixed with -url.
                                if (isEdge)
                                {
                                    info2.Arguments = url;
                                }
                                else
                                {
                                    info2.Arguments = "-url " + url;
                                }
                                info2.ErrorDialog = false;
                                p = Process.Start(info2);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Process.Start can return null when the shell hands the URL to an already running
            // process; then nothing is brought forward. Otherwise it waits at most 20 × 100 ms = 2
            // seconds for a main window, and any error here is ignored.
            try
            {
                if (p != null)
                {
                    var count = 0;
                    while (p.MainWindowHandle == IntPtr.Zero && count < 20)
                    {
                        Thread.Sleep(100);
                        count++;
                    }

                    if (p.MainWindowHandle != IntPtr.Zero)
                    {
                        EllemexHelper.BringToFront(p.MainWindowHandle);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the product executable path recorded in the registry, or an empty string. Each
        /// value under the product's subkey is named by a file path and holds a timestamp. Only
        /// values with a non-empty timestamp whose named file exists are considered, and the latest
        /// timestamp wins.
        /// </summary>
        public static string GetPath(EllemexProduct ellemexProduct)
        {
            var packagePath = "";
            var packageDate = DateTime.MinValue;

            // The 64-bit registry location is tried first, then the WOW6432Node location.
            var ellemexPack = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Installer\neropack\" + ((int)ellemexProduct).ToString("d"));

            if (ellemexPack == null)
            {
                ellemexPack = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\WOW6432Node\Microsoft\Windows\CurrentVersion\Installer\neropack\" + ((int)ellemexProduct).ToString("d"));
            }

            if (ellemexPack != null)
            {
                foreach (var valueName in ellemexPack.GetValueNames())
                {
                    try
                    {
                        var value = (string)ellemexPack.GetValue(valueName);
                        if (!String.IsNullOrEmpty(value) && File.Exists(valueName))
                        {
                            // The first existing file is kept as a fallback before parsing. So a
                            // value with a malformed timestamp still gives a path if no later
                            // entry parses; the parse exception is swallowed per value.
                            if (packagePath == "")
                            {
                                packagePath = valueName;
                            }
                            //"2020-6-12 11:4:7"
                            var format = @"yyyy-M-d H:m:s";
                            // Values are compared as parsed DateTime values, not as text: a month
                            // written as 10 sorts after 9 even though "10" comes before "9" as a
                            // string. The single-letter specifiers accept one- or two-digit
                            // fields.
                            DateTime dt = DateTime.ParseExact(value, format, new System.Globalization.CultureInfo(@"en-US"));
                            if (dt > packageDate)
                            {
                                packagePath = valueName;
                                packageDate = dt;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return packagePath;
        }

    }
}
