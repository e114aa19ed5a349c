/*
 * Connects to OneDrive through Microsoft Graph and handles local OneDrive files whose content is
 * not yet on disk. Access tokens come from an interactive browser sign-in or from a stored refresh
 * token, which is kept DES-encrypted through caller-supplied getter and setter delegates. Token
 * responses are parsed by a small hand-written JSON reader. The static Token is read by each Graph
 * request when it is sent, so refreshing it updates clients that already exist. Separately,
 * offline files are detected through their file attributes and fetched by reading their first
 * bytes, and OneDriveBreak lets another thread cancel that wait.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Graph;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.FileScannerLib
{
    public static class OneDriveHelper
    {
        private const string OneDriveClientId = "YOUR_ONEDRIVE_CLIENT_ID";

        private const string OneDriveScope = "files.readwrite.all offline_access";

        private const string OneDriveRedirectUrl = "https://login.live.com/oauth20_desktop.srf";

        /// <summary>
        /// The same ASCII string supplies both the DES key and the IV, so it must be exactly 8
        /// ASCII characters.
        /// </summary>
        private const string OneDriveEncryptKey = "CHANGEME";

        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores"), SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
        public const int FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS = 0x00400000;

        /// <summary>
        /// Loads the persisted refresh token in the hyphenated hex form produced by DesEncrypt; an
        /// empty or null result makes GetOneDriveToken start the interactive sign-in.
        /// </summary>
        public static Func<string> RefreshTokenGetter { get; set; }

        public static Action<string> RefreshTokenSetter { get; set; }

        public static string Token { get; set; }

        public static string OneDriveFolder { get; set; }

        public static string OneDriveTitle { get; set; }

        public static Func<int> ScanOneDriveOfflineFileGetter { get; set; }

        public static Action<int> ScanOneDriveOfflineFileSetter { get; set; }

        /// <summary>
        /// Both delegates must be assigned before this property is used, because it has no
        /// fallback, unlike OneDriveOnlineScanTaskUnfinishedFolders below.
        /// </summary>
        public static int ScanOneDriveOfflineFile
        {
            get { return ScanOneDriveOfflineFileGetter.Invoke(); }
            set { ScanOneDriveOfflineFileSetter.Invoke(value); }
        }

        public static Func<System.Collections.Generic.List<string>> OneDriveOnlineScanTaskUnfinishedFoldersGetter { get; set; }

        public static Action<System.Collections.Generic.List<string>> OneDriveOnlineScanTaskUnfinishedFoldersSetter { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists"), SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public static System.Collections.Generic.List<string> OneDriveOnlineScanTaskUnfinishedFolders
        {
            // With no getter assigned, each read returns a new empty list, so changes made to that
            // list are not kept.
            get { return OneDriveOnlineScanTaskUnfinishedFoldersGetter != null ? OneDriveOnlineScanTaskUnfinishedFoldersGetter.Invoke() : new System.Collections.Generic.List<string>(); }
            set { OneDriveOnlineScanTaskUnfinishedFoldersSetter?.Invoke(value); }
        }

        public static Func<bool> ConfirmScanningOneDriveOfflineFile { get; set; }

        /// <summary>
        /// Reset to false at the start of DownloadOneDriveFiles; setting it from another thread
        /// ends that method's wait loop within about a second.
        /// </summary>
        public static bool OneDriveBreak { get; set; }

        private static string DesEncrypt(string password, string key)
        {
            var cryptoProvider = new DESCryptoServiceProvider
            {
                Key = Encoding.ASCII.GetBytes(key),
                IV = Encoding.ASCII.GetBytes(key)
            };

            var data = Encoding.UTF8.GetBytes(password);
            var bytes = cryptoProvider.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);

            // BitConverter produces hyphen-separated hex pairs, for example bytes 0x0A,0xFF give
            // "0A-FF", which is the only format DesDecrypt accepts.
            return BitConverter.ToString(bytes);
        }

        private static string DesDecrypt(string password, string key)
        {
            // Reverses DesEncrypt's hex encoding; an empty input would split into one empty part
            // and make byte.Parse throw, which is why callers check for empty first.
            var strs = password.Split("-".ToCharArray());
            var datasrc = new byte[strs.Length];
            for (var i = 0; i < strs.Length; i++)
                datasrc[i] = byte.Parse(strs[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture);

            var cryptoProvider = new DESCryptoServiceProvider
            {
                Key = Encoding.ASCII.GetBytes(key),
                IV = Encoding.ASCII.GetBytes(key)
            };

            var bytes = cryptoProvider.CreateDecryptor().TransformFinalBlock(datasrc, 0, datasrc.Length);

            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Runs the interactive authorization-code flow and returns true only when an access token
        /// was obtained; errorCode is set to "network_not_available" when the server cannot be
        /// reached.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool GetOneDriveRefreshToken(ref string errorCode)
        {
            var code = string.Empty;
            var authorizeUrl =
                string.Format(CultureInfo.CurrentCulture, "https://login.microsoftonline.com/common/oauth2/v2.0/authorize?client_id={0}&scope={1}&response_type=code&redirect_uri={2}", OneDriveClientId, OneDriveScope, OneDriveRedirectUrl);

            try
            {
                // The authorize URL is first fetched directly, and the sign-in dialog opens only
                // if that request returns 200.
                var webRequest = (HttpWebRequest)WebRequest.Create(authorizeUrl);
                webRequest.Method = "GET";

                using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                code = OneDriveDialog.GetCode(OneDriveTitle, authorizeUrl, OneDriveRedirectUrl);
                            }
                            ));
                }
            }
            catch (Exception e)
            {
                if (e is WebException eWeb && eWeb.Status == WebExceptionStatus.ConnectFailure) errorCode = "network_not_available";

                Trace.TraceInformation(e.Message);
            }

            if (!string.IsNullOrEmpty(code))
            {
                var callResponse =
                    Call(string.Format(CultureInfo.CurrentCulture,
                        "client_id={0}&redirect_uri={1}&code={2}&grant_type=authorization_code",
                        OneDriveClientId, OneDriveRedirectUrl, code), ref errorCode);

                // The refresh token is saved even if no access token follows, so the next
                // GetOneDriveToken call can try the silent refresh path.
                if (callResponse.ContainsKey("refresh_token"))
                    RefreshTokenSetter(DesEncrypt((string)callResponse["refresh_token"], OneDriveEncryptKey));

                if (callResponse.ContainsKey("access_token"))
                {
                    Token = (string)callResponse["access_token"];
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Prefers the silent refresh-token grant; a new user or a missing stored token goes
        /// straight to interactive sign-in.
        /// </summary>
        private static bool GetOneDriveToken(ref string errorCode, bool newUser)
        {
            var refreshToken = RefreshTokenGetter();

            if (newUser || string.IsNullOrEmpty(refreshToken))
                return GetOneDriveRefreshToken(ref errorCode);

            var tokenResponse =
                Call(string.Format(CultureInfo.CurrentCulture,
                    "client_id={0}&redirect_uri={1}&refresh_token={2}&grant_type=refresh_token",
                    OneDriveClientId, OneDriveRedirectUrl, DesDecrypt(refreshToken, OneDriveEncryptKey)), ref errorCode);

            // Call sets "bad request" on an HTTP protocol error, such as a revoked or expired
            // refresh token, and sign-in then falls back to the interactive flow.
            if (errorCode == "bad request") return GetOneDriveRefreshToken(ref errorCode);

            if (tokenResponse.ContainsKey("access_token"))
                Token = (string)tokenResponse["access_token"];
            else
                return false;

            return true;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        private static System.Collections.Generic.IDictionary<string, object> Call(string parameters, ref string errorCode)
        {
            try
            {
                var webRequest = (HttpWebRequest)WebRequest.Create("https://login.microsoftonline.com/common/oauth2/v2.0/token");
                webRequest.Method = "POST";
                webRequest.ContentType = "application/x-www-form-urlencoded";

                using (var postStream = webRequest.GetRequestStream())
                {
                    using (var postWriter = new StreamWriter(postStream))
                    {
                        postWriter.Write(parameters);
                    }
                }

                using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    using (var responseStream = webResponse.GetResponseStream())
                    {
                        using (var responseReader = new StreamReader(responseStream))
                        {
                            var d = new System.Collections.Generic.Dictionary<string, object>();
                            DeserializeJSObject(d, responseReader);
                            return d;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (e is WebException)
                {
                    var webException = e as WebException;
                    if (webException.Status == WebExceptionStatus.ConnectFailure)
                        errorCode = "network_not_available";
                    else if (webException.Status == WebExceptionStatus.ProtocolError)
                        errorCode = "bad request";
                }

                Trace.TraceInformation(e.Message);
            }

            return new System.Collections.Generic.Dictionary<string, object>();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0"), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static void DeserializeJSObject(System.Collections.Generic.IDictionary<string, object> jsObject, TextReader reader)
        {
            var readingNameValue = false;
            var readingStringValue = false;
            var shouldEscapeNextChar = false;
            var valueName = "";
            var valueString = "";
            System.Collections.Generic.IDictionary<string, object> newDict = null;
            var listStack = new System.Collections.Generic.Stack<System.Collections.Generic.IList<object>>();
            System.Collections.Generic.IList<object> newList = null;

            int intValue;
            while ((intValue = reader.Read()) >= 0)
            {
                var ch = (char)intValue;
                // Control characters such as newlines and tabs are dropped everywhere, including
                // inside strings; spaces are not control characters and are kept.
                if (char.IsControl(ch)) continue;

                // The backslash itself is dropped and the next character is taken literally, so an
                // escaped quote does not end the string.
                if (readingStringValue && ch == '\\' && !shouldEscapeNextChar)
                {
                    shouldEscapeNextChar = true;
                    continue;
                }

                // Quote characters are not in the switch, so they fall to default and are
                // appended; DeserilizeData relies on them to tell strings from numbers.
                if (ch == '\"' && !shouldEscapeNextChar)
                    readingStringValue = !readingStringValue;

                switch (ch)
                {
                    case '[' when !readingStringValue:
                        // A '[' or '{' seen before any ':' is ignored; this is how the outermost
                        // brace of the top-level object is skipped.
                        if (!readingNameValue) break;
                        listStack.Push(new System.Collections.Generic.List<object>());
                        break;
                    case '{' when !readingStringValue:
                        if (!readingNameValue) break;
                        newDict = new System.Collections.Generic.Dictionary<string, object>();
                        // The nested object is read recursively from the same reader, which
                        // returns at its closing '}'; the following ',' or '}' at this level then
                        // stores it under the current name.
                        DeserializeJSObject(newDict, reader);
                        break;
                    case ',' when !readingStringValue:
                    case ']' when !readingStringValue:
                    case '}' when !readingStringValue:
                        if (readingNameValue)
                        {
                            object value = null;

                            // Exactly one source supplies the value, in this order: a just-closed
                            // array, a just-parsed nested object, then the raw text; empty text
                            // stores null.
                            if (newList != null)
                            {
                                value = newList;
                                newList = null;
                            }
                            else if (newDict != null)
                            {
                                value = newDict;
                                newDict = null;
                            }
                            else if (!string.IsNullOrEmpty(valueString))
                            {
                                value = DeserilizeData(valueString);
                                valueString = string.Empty;
                            }

                            // Inside an array, items are appended and readingNameValue stays true,
                            // so the following elements keep collecting as values.
                            if (listStack.Count > 0)
                                listStack.Peek().Add(value);
                            else if (!string.IsNullOrEmpty(valueName))
                            {
                                valueName = valueName.Replace("\"", "").Trim();
                                jsObject[valueName] = value;

                                valueName = string.Empty;
                                readingNameValue = false;
                            }

                            // When an array closes it is popped into newList, and the next ',' or
                            // '}' attaches it to its name or to the enclosing array.
                            if (ch == ']') newList = listStack.Pop();
                        }

                        // Returning here ends the current object level, which ends either the
                        // recursive call for a nested object or the whole parse.
                        if (ch == '}') return;
                        break;
                    case ':' when !readingStringValue:
                        readingNameValue = true;
                        break;
                    default:
                        if (readingNameValue)
                            valueString += ch;
                        else
                            valueName += ch;
                        break;
                }

                shouldEscapeNextChar = false;
            }
        }

        /// <summary>
        /// Turns one raw token into a typed value: quoted text becomes a trimmed string, or a
        /// DateTime if it is longer than 10 characters and parses as one; unquoted text becomes a
        /// long or a bool. Anything else, such as a fractional number or the literal null, yields
        /// null.
        /// </summary>
        private static object DeserilizeData(string value)
        {
            if (value.Contains('\"'))
            {
                value = value.Replace("\"", "");

                if (value.Length > 10)
                {
                    var dt = DateTime.MinValue;

                    if (DateTime.TryParse(value, out dt)) return dt;
                }

                return value.Trim();
            }

            long lr = 0;
            if (long.TryParse(value, out lr)) return lr;

            var br = false;
            if (bool.TryParse(value, out br)) return br;

            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static GraphServiceClient GetOneDriveClient(ref string errorCode, bool newUser = false)
        {
            var client = GetOneDriveClientInternal(ref errorCode, newUser);

            if (client == null) return null;

            try
            {
                client.Drive.Root.Request().GetAsync().Wait();
            }
            catch (Exception e)
            {
                Trace.TraceWarning(e.Message);

                Token = string.Empty;
                client = GetOneDriveClientInternal(ref errorCode, newUser);
            }

            return client;
        }

        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static GraphServiceClient GetOneDriveClientInternal(ref string errorCode, bool newUser)
        {
            // A cached Token is reused unless a new user is requested.
            if (newUser || string.IsNullOrEmpty(Token))
                if (!GetOneDriveToken(ref errorCode, newUser))
                    return null;

            var client = new GraphServiceClient(
                "https://graph.microsoft.com/v1.0",
                new DelegateAuthenticationProvider(async requestMessage =>
                {
                    var t = new Task(() =>
                    {
                    });
                    t.Start();
                    await t;

                    // Token is read when each request is sent rather than when the client is
                    // built, so updates to Token apply to clients that already exist.
                    requestMessage.Headers.Authorization = new AuthenticationHeaderValue("bearer", Token);
                    requestMessage.Headers.Add("SampleID", "uwp-csharp-apibrowser-sample");
                }));

            return client;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool HasOfflineFile(string path)
        {
            try
            {
                foreach (var pointToFile in System.IO.Directory.EnumerateFileSystemEntries(path))
                {
                    if (System.IO.File.Exists(pointToFile))
                    {
                        var info = new FileInfo(pointToFile);

                        if (info != null && IsOffline(info)) return true;
                    }
                    else if (System.IO.Directory.Exists(pointToFile))
                    {
                        if (HasOfflineFile(pointToFile)) return true;
                    }
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }

            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public static bool DownloadOneDriveFiles(System.Collections.Generic.IList<string> filePaths)
        {
            // Processes each path in order; files already present locally are skipped. Reading the
            // first 1 KB of an offline file makes the system fetch it, and the loop polls in
            // one-second slices so that OneDriveBreak can stop the wait. It returns false on
            // cancellation with filePaths unchanged; otherwise it removes the paths that failed
            // and returns true.
            OneDriveBreak = false;

            var failedPaths = new System.Collections.Generic.List<string>();

            foreach (var path in filePaths)
                try
                {
                    var info = new FileInfo(path);

                    if (IsOffline(info))
                    {
                        try
                        {
                            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {
                                var data = new byte[1024];
                                var readS = fs.ReadAsync(data, 0, 1024);
                                while (!OneDriveBreak && !readS.Wait(1000))
                                {
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Trace.TraceWarning(e.Message);
                            failedPaths.Add(path);
                        }
                    }

                    if (OneDriveBreak) return false;
                }
                catch (Exception e)
                {
                    Trace.TraceWarning(e.Message);
                }

            // Failed paths are removed only after the enumeration has finished, because removing
            // items from filePaths inside its own foreach would throw.
            foreach (var path in failedPaths)
                filePaths.Remove(path);

            return true;
        }

        public static bool IsOneDriveClientRunning()
        {
            // The process name must match exactly, with no extension and the same casing.
            return System.Diagnostics.Process.GetProcesses().Any(p => p.ProcessName == "OneDrive");
        }

        public static bool IsOffline(FileInfo fileInfo)
        {
            // A null FileInfo counts as offline.
            if (fileInfo == null) return true;

            // A file counts as offline if either the standard Offline attribute or the
            // FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS bit is set.
            return (fileInfo.Attributes & FileAttributes.Offline) == FileAttributes.Offline ||
                   (fileInfo.Attributes & (FileAttributes)FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS) == (FileAttributes)FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS;
        }
    }
}
