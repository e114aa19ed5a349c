/*
 * Asks a server for the size and final address of a remote file before it is downloaded. Start
 * builds a web request, and DoStart adds cookies or Basic credentials for HTTP, sets the request
 * up for a size query and begins an asynchronous response, with a thread-pool wait that runs
 * OnTimeOut if the response is slow. EndGetResponse stores the length and response URI, or retries
 * with a fresh request. When it succeeds or gives up, it signals downloadFinishedEvent and raises
 * ContentLengthChanged. Stop and Dispose use that event to wait for any running request to end.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using Ellemex.Framework.MediaLibrary.Helper;
using NetworkFileTransferLibrary.Exceptions;
using NetworkFileTransferLibrary.Helper;
using NetworkFileTransferLibrary.Properties;

namespace NetworkFileTransferLibrary.Download
{
    internal class DownloadContentLength : IDisposable
    {
        /// <summary>
        /// The request in flight, replaced on each retry; Stop, OnTimeOut and EndGetResponse read
        /// it to abort or complete that request.
        /// </summary>
        private WebRequest webRequest;
        private string requestCookies;
        private string requestUsername;
        private string requestPassword;
        /// <summary>
        /// Counts failed attempts within one Start run and is reset by Start(Uri). With
        /// MaxTryConnectCount of 3, failures pre-increment it to 1 and 2 (retry) and then 3 (stop),
        /// so at most three attempts are made.
        /// </summary>
        private long retryCounter;

        /// <summary>
        /// Cleared by Stop so that the exception caused by its Abort ends the run instead of
        /// starting a retry.
        /// </summary>
        private bool isRetry = true;
        /// <summary>
        /// Signalled whenever no request is running. It starts signalled so a first Stop does not
        /// block; Start(Uri) resets it and EndGetResponse sets it on each exit that ends the run.
        /// </summary>
        private EventWaitHandle downloadFinishedEvent = new EventWaitHandle(true, EventResetMode.ManualReset);

        public DownloadContentLength()
        {
        }

        /// <summary>
        /// Raised on the callback's thread-pool thread when a run ends, both on success and after
        /// retries run out; not raised when the run ends because of Stop.
        /// </summary>
        public event EventHandler<EventArgs> ContentLengthChanged;

        /// <summary>
        /// Left unchanged when every attempt fails, so it keeps the value from an earlier run, or
        /// 0.
        /// </summary>
        public long ContentLength { get; private set; }

        public Uri RealServerPath { get; private set; }

        public TaskProtocol Protocol { get; private set; }

        /// <summary>
        /// Cookies and credentials are kept in fields so DoStart can apply them again on every
        /// retry; new Uri throws UriFormatException for a malformed string.
        /// </summary>
        public void Start(string requestUri, string cookies, string username, string password)
        {
            requestCookies = cookies;
            requestUsername = username;
            requestPassword = password;
            Start(new Uri(requestUri));
        }

        private void Start(Uri requestUri)
        {
            // Ends any earlier run and waits for it, so only one request is active at a time.
            Stop();
            var request = WebRequestHelper.CreateWebRequest(requestUri);
            if (request == null)
                throw new NetworkFileTransferException("cannot create a request from " + requestUri);

            retryCounter = 0;
            // Reset only after the request exists, so a failed creation leaves the event signalled
            // and later Stop calls do not hang.
            downloadFinishedEvent.Reset();
            DoStart(request);
        }

        public void Stop()
        {
            isRetry = false;
            var tempWebRequest = webRequest;
            if (tempWebRequest != null)
                tempWebRequest.Abort();

            // Blocks until EndGetResponse signals; returns at once when no run is active.
            downloadFinishedEvent.WaitOne();
            // Restored so the next Start can retry again.
            isRetry = true;
        }

        private void DoStart(WebRequest request)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            var httpRequest = request as HttpWebRequest;
            if (httpRequest != null)
            {
                Protocol = TaskProtocol.HTTP;
                if (!string.IsNullOrEmpty(requestCookies))
                {
                    var cookieContainer = new CookieContainer();
                    // Parses the cookie header string against the request URI.
                    cookieContainer.SetCookies(httpRequest.RequestUri, requestCookies);
                    httpRequest.CookieContainer = cookieContainer;
                }
                if (!string.IsNullOrEmpty(requestUsername) && !string.IsNullOrEmpty(requestPassword))
                {
                    var cc = new CredentialCache();
                    // Credentials are attached only when both a user name and a password are
                    // given, and only for HTTP.
                    cc.Add(httpRequest.RequestUri, "Basic", new NetworkCredential(requestUsername, requestPassword));
                    request.Credentials = cc;
                }
            }
            else if (request is FtpWebRequest)
                Protocol = TaskProtocol.FTP;
            else
                Protocol = TaskProtocol.Undefined;

            // Stored before BeginGetResponse so the callback and the timeout can reach this
            // request.
            this.webRequest = request;
            request.SetWebRequestForContentLength();
            // The wait runs OnTimeOut exactly once: with isTimeOut true after RequestTimeout
            // elapses, or false when the response completes first.
            ThreadPool.RegisterWaitForSingleObject(request.BeginGetResponse(EndGetResponse, null).AsyncWaitHandle, OnTimeOut, null, Settings.Default.RequestTimeout, true);
        }

        //如果超时了,将会调用retry，直到达到最大重试次数，或者出现某个错误（catch一定会交到下面的EndGetResponse）
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void OnTimeOut(object state, bool isTimeOut)
        {
            // On a timeout the abort makes EndGetResponse throw, which sends control into its
            // retry path; when the response arrived in time nothing is done.
            if (isTimeOut)
            {
                //read timeout or connect to "": 调用abort()，会取消当前异步发起的请求("BeginGetResponse",当然也有可能是 EndGetResponse就超时了），这时出现异常
                //retry
                var tempWebRequest = webRequest;
                if (tempWebRequest != null)
                {
                    try
                    {
                        tempWebRequest.Abort();
                    }
                    catch (Exception e)
                    {
                        MHStackTrace.Instance.Trace(e);
                        //ignore
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void EndGetResponse(IAsyncResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            // The field holds the request this callback belongs to; a retry replaces it only
            // further down in this method.
            var response = webRequest;
            try
            {
                using (var webResponse = response.EndGetResponse(result))
                {
                    ContentLength = webResponse.ContentLength;
                    RealServerPath = webResponse.ResponseUri;
                }
            }
            catch (Exception e) //当调用webRequest.Abort()时会出现异常,或其他异常
            {
                MHStackTrace.Instance.Trace(e);
                // Stop cleared the flag, so the run ends quietly without raising
                // ContentLengthChanged.
                if (!isRetry)
                {
                    downloadFinishedEvent.Set();
                    return;
                }
                //当前可用
                if (NetworkInterface.GetIsNetworkAvailable() && ++retryCounter < Settings.Default.MaxTryConnectCount)
                {
                    try
                    {
                        // A fresh request for the same URI, since an aborted or failed WebRequest
                        // cannot be sent again.
                        var tempWebRequest = WebRequestHelper.CreateWebRequest(response.RequestUri);
                        if (tempWebRequest != null)
                        {
                            DoStart(tempWebRequest);
                            // Returns without signalling, so the event stays reset while the retry
                            // runs.
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }
            }
            // Reached on success, after retries run out, when the network is down, or when a retry
            // request cannot be created.
            downloadFinishedEvent.Set();
            var tempHandler = ContentLengthChanged;
            if (tempHandler != null)
                tempHandler(this, new EventArgs());
        }

        /// <summary>
        /// The finalizer releases nothing; cleanup happens only through Dispose().
        /// </summary>
        ~DownloadContentLength() { Dispose(false); }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Waits for any active request before the wait handle is disposed.
                Stop();
                using (downloadFinishedEvent) { downloadFinishedEvent = null; }
            }
        }
    }
}
