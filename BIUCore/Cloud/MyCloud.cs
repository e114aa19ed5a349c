// Stands in for the client of the maker's cloud service. It talks to the service at BACKITUP_CLOUD_ADDRESS
// (environment) or the appSetting BackItUpCloudAddress, by default the cloud stand-in on this machine
// (stubs/BackItUpCloud), as the hub's cloud account does: sign-in with e-mail and password or with the code of a
// browser sign-in, the account's user and space, and the upload of an online backup job's files. Where the
// service doesn't answer, signing in fails as with no connection. The account has no subscription (plan) here.
// Accounts at other providers (Google Drive, OneDrive, Dropbox) are not served: their sign-in fails the same way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using BackItUp.OnlineService;

namespace BIUCore.Cloud
{
    /// <summary>
    /// The user's account at the maker's cloud.
    /// </summary>
    public class MyCloud : IMyCloud
    {
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        private readonly CloudStorageProvider provider = CloudStorageProvider.Unknown;
        private volatile bool busy;
        private string permanentToken;
        private string storageToken;
        private string storageAddress;

        public MyCloud()
        {
        }

        /// <summary>An account at the provider's service, for the e-mail given (none when empty).</summary>
        public MyCloud(CloudStorageProvider provider, string email)
        {
            this.provider = provider;
            if (!string.IsNullOrEmpty(email))
                CachedUser = new CloudUser { Email = email };
        }

        /// <summary>The service's address (its browser sign-in page is under it as well).</summary>
        public static string Address
        {
            get { return Environment.GetEnvironmentVariable("BACKITUP_CLOUD_ADDRESS") ?? ConfigurationManager.AppSettings["BackItUpCloudAddress"] ?? "http://127.0.0.1:18092"; }
        }

        public event CloudNotifyEventHandler Notify;

        public bool IsSignedIn
        {
            get { return User != null; }
        }

        public CloudUser User { get; private set; }

        public CloudUser CachedUser { get; private set; }

        public Subscription Subscription { get; private set; }

        public bool IsUnlimitedAccount
        {
            get { return false; }
        }

        public bool IsProFeatureEnable
        {
            get { return Subscription != null; }
        }

        /// <summary>Whether a sign-in is under way.</summary>
        public bool IsBusy
        {
            get { return busy; }
        }

        /// <summary>Signs in with e-mail and password: the service answers a one-time code, which is then signed in with.</summary>
        public void SignIn(string email, string password)
        {
            Start(() =>
            {
                string address = Address + "/connect?client_id=YOUR_CLIENT_ID&response_type=code&client_name=" + Uri.EscapeDataString(Environment.MachineName) + "&redirect_uri=biu%3A%2F%2Fauthenticate";
                string redirect = (string)Call("POST", address, null, new Dictionary<string, object> { { "email", email }, { "password", password } })["redirect_url"];
                Authorize(redirect.Substring(redirect.IndexOf("code=", StringComparison.Ordinal) + "code=".Length));
            }, CloudOperationType.Login);
        }

        /// <summary>
        /// Signs in with the code that a browser sign-in sent back to the redirect address; reports the authentication
        /// (which the sign-in window waits for), then the sign-in (which the sign-in view waits for).
        /// </summary>
        public void SetToken(string token, string code)
        {
            Start(() => Authorize(code), CloudOperationType.Authentication, CloudOperationType.SignIn);
        }

        public void SignOut()
        {
            if (User != null)
                CachedUser = User;
            User = null;
            Subscription = null;
            permanentToken = storageToken = storageAddress = null;
            OnNotify(new CloudNotifyEventArgs(CloudOperationType.SignOut, new CloudOperationEventArgs(true, null)));
        }

        /// <summary>The account has no subscription here, so there is none to read.</summary>
        public void RefreshSubscriptionASyncMode()
        {
        }

        /// <summary>Runs the sign-in on a thread of the pool, busy until it has ended, then reports how each operation ended.</summary>
        private void Start(Action signIn, params CloudOperationType[] operations)
        {
            if (provider != CloudStorageProvider.Unknown)
            {
                foreach (CloudOperationType operation in operations)
                    OnNotify(new CloudNotifyEventArgs(operation, new CloudOperationEventArgs(false, new WebException("The provider's cloud service cannot be reached."))));
                return;
            }
            busy = true;
            ThreadPool.QueueUserWorkItem(state =>
            {
                Exception error = null;
                try
                {
                    signIn();
                }
                catch (Exception ex)
                {
                    BackItUp.NLogger.LogHelper.OnlineLogger.Error("Sign-in to the cloud failed", ex);
                    error = ex;
                }
                busy = false;
                foreach (CloudOperationType operation in operations)
                    OnNotify(new CloudNotifyEventArgs(operation, new CloudOperationEventArgs(error == null, error)));
            });
        }

        /// <summary>Takes the account's permanent token for the code, then reads its user and space.</summary>
        private void Authorize(string code)
        {
            string form = "grant_type=authorization_code&code=" + Uri.EscapeDataString(code) + "&redirect_uri=biu%3A%2F%2Fauthenticate";
            permanentToken = (string)Call("POST", Address + "/api/v1/oauth/token", null, form)["access_token"];
            var user = new EllemexUser { Email = (string)((IDictionary)Call("GET", Address + "/api/v1/user", "Bearer " + permanentToken, null)["data"])["email"] };
            ReadSpace(user);
            User = CachedUser = user;
        }

        /// <summary>Reads the account's storage: the token and address of its files, its space and the space used.</summary>
        private void ReadSpace(CloudUser user)
        {
            var storage = (IDictionary)Call("POST", Address + "/api/v1/subscriptions/storage/auth", "Bearer " + permanentToken, string.Empty)["data"];
            storageToken = (string)storage["access_token"];
            storageAddress = (string)storage["api_host"];
            var space = (IDictionary)((IDictionary)((IList)storage["subscriptions"])[0])["space"];
            user.CapacitySpace = Convert.ToInt64(space["capacity"]);
            user.UsedSpace = Convert.ToInt64(space["used"]);
        }

        /// <summary>
        /// An upload into the account's storage for one run: each file to its path there ("Job/C/Docs/a.txt"), the
        /// folders it lacks made, a file already there written over. Null when no one is signed in. Each call takes
        /// the storage token read last (reading the space again gives a new one).
        /// </summary>
        internal Action<string, string> StartUpload()
        {
            CloudUser user = User;
            if (user == null)
                return null;
            ReadSpace(user);
            var folders = new Dictionary<string, Dictionary<string, string>>();
            return (file, path) =>
            {
                string id = "0";
                string[] names = path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < names.Length; i++)
                {
                    Dictionary<string, string> entries;
                    if (!folders.TryGetValue(id, out entries))
                    {
                        entries = new Dictionary<string, string>();
                        foreach (IDictionary entry in (IList)Call("GET", storageAddress + "/files/list?parentid=" + id + "&num=" + int.MaxValue, "Bearer " + storageToken, null)["data"])
                            entries[(string)entry["name"]] = (string)entry["fileid"];
                        folders[id] = entries;
                    }
                    string parentId = id;
                    if (!entries.TryGetValue(names[i], out id))
                    {
                        bool isDir = i < names.Length - 1;
                        string date = (isDir ? DateTime.UtcNow : File.GetLastWriteTimeUtc(file)).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                        var item = new Dictionary<string, object> { { "parentid", parentId }, { "name", names[i] }, { "is_dir", isDir }, { "creationdate", date }, { "modificationdate", date } };
                        entries[names[i]] = id = (string)((IDictionary)Call("POST", storageAddress + "/files/create", "Bearer " + storageToken, item)["data"])["fileid"];
                    }
                }
                using (FileStream content = File.OpenRead(file))
                    Call("PUT", storageAddress + "/files/upload?fileid=" + id, "Bearer " + storageToken, content);
            };
        }

        /// <summary>
        /// Sends a request to the service (a body of JSON, form text or a file's content) and reads its JSON answer.
        /// A refused account is an UnauthorizedAccessException; no answer is a WebException.
        /// </summary>
        private static IDictionary Call(string method, string address, string authorization, object body)
        {
            var request = (HttpWebRequest)WebRequest.Create(address);
            request.Method = method;
            if (authorization != null)
                request.Headers[HttpRequestHeader.Authorization] = authorization;
            if (body != null)
            {
                Stream content = body as Stream;
                if (content == null)
                {
                    request.ContentType = body is string ? "application/x-www-form-urlencoded" : "application/json; charset=UTF-8";
                    content = new MemoryStream(Encoding.UTF8.GetBytes(body as string ?? Json.Serialize(body)));
                }
                request.ContentLength = content.Length;
                request.AllowWriteStreamBuffering = false;
                using (Stream stream = request.GetRequestStream())
                    content.CopyTo(stream);
            }
            try
            {
                using (WebResponse response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    return Json.Deserialize<Dictionary<string, object>>(reader.ReadToEnd());
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var response = (HttpWebResponse)ex.Response)
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                        throw new UnauthorizedAccessException("The cloud service refused the account.", ex);
                }
                throw;
            }
        }

        public CloudStorageProvider CloudProvider
        {
            get { return provider; }
        }

        public string GetEmail()
        {
            return User == null ? null : User.Email;
        }

        public string GetDisplayname()
        {
            return User == null ? null : (User.FirstName + " " + User.LastName).Trim();
        }

        public string GetAccountIdentification(bool refresh)
        {
            return GetEmail();
        }

        public string GetFirstName(bool refresh)
        {
            return User == null ? null : User.FirstName;
        }

        public string GetLastName(bool refresh)
        {
            return User == null ? null : User.LastName;
        }

        /// <summary>The space used, in bytes; refresh reads it from the service again.</summary>
        public long GetUsedSpace(bool refresh)
        {
            if (refresh)
                Refresh();
            return User == null ? 0 : User.UsedSpace;
        }

        /// <summary>The account's space, in bytes; refresh reads it from the service again.</summary>
        public long GetTotalSpace(bool refresh)
        {
            if (refresh)
                Refresh();
            return User == null ? 0 : User.CapacitySpace;
        }

        /// <summary>Reads the space again; where the service doesn't answer, the space read last stays.</summary>
        private void Refresh()
        {
            try
            {
                CloudUser user = User;
                if (user != null)
                    ReadSpace(user);
            }
            catch (Exception ex)
            {
                BackItUp.NLogger.LogHelper.OnlineLogger.Error("The cloud's space cannot be read", ex);
            }
        }

        protected void OnNotify(CloudNotifyEventArgs e)
        {
            var handler = Notify;
            if (handler != null)
                handler(this, e);
        }
    }
}
