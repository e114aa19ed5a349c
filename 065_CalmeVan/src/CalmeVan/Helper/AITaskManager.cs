/*
 * Starts the native AI layer and fetches an online purchase link, all through one shared instance.
 * Init sets the process-wide TLS protocols, selects the test server if the setting asks for it,
 * and starts GlobalInitializer. CurrentConfig and UploadApiAddress both read the configuration
 * GlobalInitializer holds, and Uninit cleans it up. QueryPurchaseLinkAsync fills
 * OnlinePurchaseLink in the background. AutoGetOnlinePurchaseLinke waits for that query when the
 * link is still empty, then writes the account into the link. NotifyAITaskCompleted lets other
 * code raise the completion event through this instance.
 */
using Microsoft.Win32;
using CalmeVan.NativeWrapper;
using CalmeVan.Properties;
using CymeLix.NET.AI;
using CymeLix.NET.NativeLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Net;
using System.Threading.Tasks;
using System.Web;

namespace CalmeVan.helper
{
    public class AITaskManager
    {
        /// <summary>
        /// These keys pick, from the response's desktopapps array, the entry whose name equals
        /// VALUE_APPNAME and read its purchase-link field.
        /// </summary>
        public const string KEY_DESKTOPAPPS = "desktopapps";
        public const string KEY_APPNAME = "name";
        public const string KEY_CREDITSPACKLINK = "creditspack_link";
        public const string VALUE_APPNAME = "Ellemex PhotoSnap";

        /// <summary>
        /// Carries a task result to OnAITaskCompleted handlers; the class only holds values, and
        /// whoever raises the event fills them in.
        /// </summary>
        public class AITaskCompletedEventArgs : EventArgs
        {
            public bool IsSuccessful { get; set; }

            public string SourceImageFilePath { get; set; }

            public string EffectedImageFilePath { get; set; }

            public string ActionTag { get; set; }
        }

        public event EventHandler<AITaskCompletedEventArgs> OnAITaskCompleted;

        /// <summary>
        /// Holder for the single instance: the CLR runs type initialization once and on first use,
        /// so Instance is created lazily and only once, even across threads.
        /// </summary>
        private class Nested
        {
            /// <summary>
            /// An explicit static constructor stops the type from being marked beforefieldinit, so
            /// the instance is built when Instance is first read and not earlier.
            /// </summary>
            static Nested() { }
            internal static readonly AITaskManager instance = new AITaskManager();
        }

        public static AITaskManager Instance
        {
            get { return Nested.instance; }
        }

        public AINativeWrapper.CURRENTGLOBALCONFIG CurrentConfig
        {
            get
            {
                return GlobalInitializer.CurrentConfig;
            }
        }

        public string UploadApiAddress
        {
            get
            {
                // The base address is joined with no separator, so it must end in a slash or "api"
                // runs into its last path segment; ClientId goes in unescaped.
                return CurrentConfig.AIBaseAddress + "api/v2/file/upload?c=" + ClientId + "&t=upload";
            }
        }

        /// <summary>
        /// The private setter is never used in the code shown, so the value stays at its
        /// initializer.
        /// </summary>
        public string ClientId { get; private set; } = "psn-client";

        public string QueryOnlinePurchaseLinkApi
        {
            get
            {
                return "https://login.vendor.example/api/setting/inapp_purchase";
            }
        }

        /// <summary>
        /// Empty until a query finds a matching entry; the value stored is URL-decoded, and a
        /// failed query leaves the old value in place.
        /// </summary>
        public string OnlinePurchaseLink { get; set; } = String.Empty;

        private AITaskManager()
        {
        }

        public void Init()
        {
            // ServicePointManager is process-wide, so this allows TLS 1.0, 1.1 and 1.2 for every
            // later WebRequest in the process, including the purchase-link query.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls
                        | SecurityProtocolType.Tls11
                        | SecurityProtocolType.Tls12;

            // The test-server switch on the license wrapper is called before
            // GlobalInitializer.Initialize, which gets the same flag.
            if (Settings.Default.UseAITestServer == true)
            {
                SASLicenseCheckWrapper.SAS_UseTestServer();
            }

            GlobalInitializer.Initialize(Settings.Default.UseAITestServer);

            // The task is not awaited, so Init returns at once and OnlinePurchaseLink may still be
            // empty right after it.
            if (CalmeVanHelper.CanOpenWebLink)
            {
                QueryPurchaseLinkAsync();
            }
        }

        public void Uninit()
        {
            GlobalInitializer.Cleanup();
        }

        /// <summary>
        /// With no subscribers it returns quietly; otherwise the handlers run synchronously on the
        /// caller's thread.
        /// </summary>
        public void NotifyAITaskCompleted(object sender, AITaskCompletedEventArgs args)
        {
            if (OnAITaskCompleted == null)
            {
                return;
            }

            OnAITaskCompleted(sender, args);
        }

        /// <summary>
        /// Runs the blocking HttpWebRequest on a thread-pool thread. ConfigureAwait(false) keeps
        /// the continuation off the caller's context, which lets AutoGetOnlinePurchaseLinke block
        /// on this task from a UI thread without deadlocking.
        /// </summary>
        public async Task QueryPurchaseLinkAsync()
        {
            await Task.Run(() =>
            {
                Uri queryUri = new Uri(QueryOnlinePurchaseLinkApi);
                HttpWebRequest request = WebRequest.Create(queryUri) as HttpWebRequest;
                // Reload bypasses any cached copy, so each call asks the server for current
                // settings.
                request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Reload);
                // A 10000 ms timeout makes GetResponse throw a WebException, which the catch below
                // logs.
                request.Timeout = 10000;
                request.KeepAlive = false;
                try
                {
                    using (WebResponse response = request.GetResponse())
                    {
                        // Only JSON responses are parsed; any other content type leaves
                        // OnlinePurchaseLink unchanged.
                        if (response.ContentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
                        {
                            using (Stream stream = response.GetResponseStream())
                            {
                                if (stream != null)
                                {
                                    using (StreamReader reader = new StreamReader(stream))
                                    {
                                        if (reader != null)
                                        {
                                            string st = reader.ReadToEnd();
                                            dynamic dynObj = JsonConvert.DeserializeObject(st);
                                            if (dynObj != null)
                                            {
                                                // The desktopapps value is turned back into text and
                                                // parsed again. This yields the JArray both when the
                                                // value is a nested array and when it is a string
                                                // that holds array JSON.
                                                JArray testArray = (Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject((string)dynObj[KEY_DESKTOPAPPS].ToString());
                                                if (testArray != null)
                                                {
                                                    for (var i = 0; i < testArray.Count; i++)
                                                    {
                                                        // The match is invariant and ignores case; break
                                                        // keeps the first matching entry.
                                                        if (String.Compare(testArray[i][KEY_APPNAME].ToString(),VALUE_APPNAME, StringComparison.InvariantCultureIgnoreCase) == 0)
                                                        {
                                                            string link = testArray[i][KEY_CREDITSPACKLINK].ToString();
                                                            // UrlDecode turns %3D into = and + into a space, so
                                                            // the stored link is in plain form.
                                                            OnlinePurchaseLink = HttpUtility.UrlDecode(link);
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            reader.Close();
                                        }
                                        stream.Close();
                                    }
                                }
                            }
                        }
                        response.Close();
                    }
                }
                catch (WebException ex)
                {
                    // Network failures are only logged; the link keeps its previous value and
                    // callers fall back to their default.
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                    return;
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the default link unless an online link exists and an account is given. When the
        /// link is still empty, it blocks until a fresh query finishes.
        /// </summary>
        public string AutoGetOnlinePurchaseLinke(Account.AccountInformation accountInformation, string defaultPurchaseLink = "http://www.vendor.example/redir.php?id=15958")
        {
            string purchaseLink = defaultPurchaseLink;
            bool hasOnlineLink = !string.IsNullOrEmpty(OnlinePurchaseLink);
            if (!hasOnlineLink)
            {
                // query online link
                QueryPurchaseLinkAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                hasOnlineLink = !string.IsNullOrEmpty(OnlinePurchaseLink);
            }

            if (hasOnlineLink && accountInformation != null)
            {
                string BILL_EMAIL_FORMAT = "BILL_EMAIL=";
                string url = "&URL";
                string emailPlaceHolder = "xxx@ellemex.com";
                // There are two link shapes. If BILL_EMAIL= is already present, the placeholder
                // address is swapped for the account. Otherwise the account is inserted before
                // &URL. If neither marker is found, the default link is returned.
                if (OnlinePurchaseLink.IndexOf(BILL_EMAIL_FORMAT) >= 0)
                {
                    // The test is > 0 and not >= 0, so a placeholder at the very start is not
                    // replaced; a missing placeholder leaves the default link.
                    if (OnlinePurchaseLink.IndexOf(emailPlaceHolder) > 0)
                    {
                        purchaseLink = OnlinePurchaseLink.Replace(emailPlaceHolder, accountInformation.Account);
                    }
                }
                else
                {
                    int index = OnlinePurchaseLink.IndexOf(url);
                    if (index >= 0)
                    {
                        // Example: "a?x=1&URL=b" with account "u" gives
                        // "a?x=1&BILL_EMAIL=u&URL=b"; the &URL part is kept from index onward.
                        purchaseLink = OnlinePurchaseLink.Substring(0, index) + "&" + BILL_EMAIL_FORMAT + accountInformation.Account + OnlinePurchaseLink.Substring(index, OnlinePurchaseLink.Length - index);
                    }
                }
            }
            return purchaseLink;
        }
    }
}
