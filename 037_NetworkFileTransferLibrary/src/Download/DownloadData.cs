using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using NetworkFileTransferLibrary.Exceptions;
using NetworkFileTransferLibrary.Helper;
using NetworkFileTransferLibrary.Properties;

namespace NetworkFileTransferLibrary.Download
{
    /// <summary>
    /// One segment of a download: the bytes from StartPosition to EndPosition (both inclusive) of
    /// the server file. Each run asks for the range from CurrentPosition on, on its own thread,
    /// raises DataReceived for each block read and DownloadFinished when the run ends. A run ended
    /// by Stop raises nothing. CurrentPosition past EndPosition means the segment is complete.
    /// </summary>
    internal sealed class DownloadData : IDisposable
    {
        private const int BufferSize = 64 * 1024;

        private readonly object syncObject = new object();
        private string serverPath;
        private string cookies;
        private string userName;
        private string password;
        private Thread worker;
        private WebRequest webRequest;
        private bool isStopping;

        public DownloadData(long start, long end, long current)
        {
            StartPosition = start;
            EndPosition = end;
            CurrentPosition = current;
        }

        /// <summary>
        /// Restores a segment from the text <see cref="ToString"/> wrote: "start,end,current".
        /// </summary>
        public DownloadData(string config)
        {
            string[] parts = config == null ? new string[0] : config.Split(',');
            long start, end, current;
            if (parts.Length != 3
                || !long.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out start)
                || !long.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out end)
                || !long.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out current))
            {
                throw new NetworkFileTransferFormatException("bad segment: " + config);
            }

            StartPosition = start;
            EndPosition = end;
            CurrentPosition = current;
        }

        public event EventHandler<DataReceivedEventArgs> DataReceived;

        public event EventHandler<DownloadFinishedEventArgs> DownloadFinished;

        public long StartPosition { get; private set; }

        public long EndPosition { get; private set; }

        public long CurrentPosition { get; private set; }

        /// <summary>
        /// Runs of this segment that failed to connect or lost the connection since its Start.
        /// </summary>
        public int FailedConnectionTimes { get; private set; }

        public void Start(string requestPath, string requestCookies, string requestUserName, string requestPassword)
        {
            serverPath = requestPath;
            cookies = requestCookies;
            userName = requestUserName;
            password = requestPassword;
            FailedConnectionTimes = 0;
            Run();
        }

        /// <summary>
        /// Asks again for the rest of the segment after a failed run.
        /// </summary>
        public void Retry()
        {
            Run();
        }

        /// <summary>
        /// Ends the running request and waits for its thread, unless called from that thread.
        /// </summary>
        public void Stop()
        {
            Thread running;
            lock (syncObject)
            {
                isStopping = true;
                running = worker;
                var request = webRequest;
                if (request != null)
                {
                    request.AbortRequest();
                }
            }

            if (running != null && running != Thread.CurrentThread)
            {
                running.Join();
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", StartPosition, EndPosition, CurrentPosition);
        }

        public void Dispose()
        {
            Stop();
        }

        private void Run()
        {
            lock (syncObject)
            {
                isStopping = false;
                worker = new Thread(Download) { IsBackground = true, Name = "DownloadData " + ToString() };
                worker.Start();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Download()
        {
            DownloadResult result;
            try
            {
                result = ReadRange();
            }
            catch (Exception e)
            {
                // A lost connection or an aborted request is an outcome of the run, reported by
                // DownloadFinished below (or not at all after Stop).
                Trace.TraceWarning("DownloadData {0}: {1}", this, e.Message);
                result = e is WebException || e is IOException ? DownloadResult.FailedToConnect : DownloadResult.Failed;
            }
            finally
            {
                lock (syncObject)
                {
                    webRequest = null;
                }
            }

            if (isStopping)
            {
                return;
            }

            if (result == DownloadResult.FailedToConnect)
            {
                FailedConnectionTimes++;
            }

            var handler = DownloadFinished;
            if (handler != null)
            {
                handler(this, new DownloadFinishedEventArgs(result));
            }
        }

        private DownloadResult ReadRange()
        {
            var request = WebRequestHelper.CreateWebRequest(new Uri(serverPath));
            if (request == null)
            {
                return DownloadResult.Failed;
            }

            var httpRequest = request as HttpWebRequest;
            if (httpRequest != null)
            {
                if (!string.IsNullOrEmpty(cookies))
                {
                    var cookieContainer = new CookieContainer();
                    cookieContainer.SetCookies(httpRequest.RequestUri, cookies);
                    httpRequest.CookieContainer = cookieContainer;
                }

                httpRequest.ReadWriteTimeout = Settings.Default.RequestTimeout;
            }

            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
            {
                request.Credentials = new NetworkCredential(userName, password);
            }

            request.Timeout = Settings.Default.RequestTimeout;
            request.SetDownloadArrange(CurrentPosition, EndPosition);

            lock (syncObject)
            {
                if (isStopping)
                {
                    return DownloadResult.Canceled;
                }

                webRequest = request;
            }

            using (var response = request.GetResponse())
            {
                // A server that ignores the range sends the file from its start, which does not
                // belong at this segment's position.
                var httpResponse = response as HttpWebResponse;
                if (httpResponse != null && httpResponse.StatusCode != HttpStatusCode.PartialContent && CurrentPosition != 0)
                {
                    return DownloadResult.Failed;
                }

                using (var stream = response.GetResponseStream())
                {
                    byte[] buffer = new byte[BufferSize];
                    while (CurrentPosition <= EndPosition && !isStopping)
                    {
                        int wanted = (int)Math.Min(buffer.Length, EndPosition - CurrentPosition + 1);
                        int read = stream.Read(buffer, 0, wanted);
                        if (read <= 0)
                        {
                            break;
                        }

                        long position = CurrentPosition;
                        var handler = DataReceived;
                        if (handler != null)
                        {
                            handler(this, new DataReceivedEventArgs(buffer, read, position));
                        }

                        CurrentPosition = position + read;
                    }
                }
            }

            // The connection ended before the segment was complete.
            return CurrentPosition > EndPosition ? DownloadResult.Successful : DownloadResult.FailedToConnect;
        }
    }
}
