/*
 * Moves files between disk and an HTTP server with HttpWebRequest, streaming through
 * TransferHelper.Copy with the caller's progress callback and a cancellation token. Begin creates
 * the request and hands out the token under a lock on the instance. Cancel, under the same lock,
 * trips that token and aborts the request, and the next Begin swaps in a fresh token source so one
 * cancel does not stop later transfers. Web and I/O faults come back as return values rather than
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Script.Serialization;
using CymeLix.NET.AI.Task.Uploader;
using CymeLix.NET.Http;
using CymeLix.NET.Utils.WebRequest;
using static CymeLix.NET.NativeLayer.AINativeWrapper;

namespace CymeLix.NET.Utils
{
    /// <summary>
    /// Uploads and downloads files over HTTP, one transfer at a time; Cancel stops the transfer
    /// that is running.
    /// </summary>
    public class HttpClientProxy
    {
        private HttpWebRequest _currentRequest;
        private CancellationTokenSource _cancellation = new CancellationTokenSource();

        /// <summary>
        /// Posts the file's bytes to the address. Item1 tells success, Item2 holds the stored
        /// file's URL, Item3 the error with the service's response header; Item3 is null when no
        /// request was made.
        /// </summary>
        public Tuple<bool, UploadFileResponse, Error?> UploadFile(string localFilePath, string uploadAddress, IDictionary<string, string> headers, EllemexAPI_HttpProgressCallback progressCallback)
        {
            if (!File.Exists(localFilePath))
            {
                return new Tuple<bool, UploadFileResponse, Error?>(false, null, null);
            }

            CancellationToken token = Begin(uploadAddress, "POST");
            // Read straight after Begin, so this call keeps working on its own request even if a
            // later Begin on the instance replaces _currentRequest.
            HttpWebRequest request = _currentRequest;
            foreach (var header in headers)
            {
                request.Headers[header.Key] = header.Value;
            }

            // Percent-escaping keeps spaces and non-ASCII names valid in a header: "a b.jpg" is
            // sent as "a%20b.jpg".
            request.Headers["X-File-Name"] = Uri.EscapeDataString(Path.GetFileName(localFilePath));
            request.ContentType = "application/octet-stream";
            try
            {
                using (var file = File.OpenRead(localFilePath))
                {
                    // With ContentLength set and write buffering off, the file streams to the
                    // connection instead of being held in memory first.
                    request.ContentLength = file.Length;
                    request.AllowWriteStreamBuffering = false;
                    using (var stream = request.GetRequestStream())
                    {
                        // A false result from Copy is taken as cancellation: the request is
                        // aborted and an HttpClient error is returned.
                        if (!TransferHelper.Copy(file, stream, file.Length, HttpProgressType.Upload, progressCallback, token))
                        {
                            request.Abort();
                            return new Tuple<bool, UploadFileResponse, Error?>(false, null, new Error { Type = ErrorType.HttpClient, Description = "Upload canceled." });
                        }
                    }
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    Error error = HttpErrorBuilder.FromResponse(response);
                    var answer = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(new StreamReader(response.GetResponseStream()).ReadToEnd());
                    var data = answer != null && answer.ContainsKey("data") ? answer["data"] as IDictionary<string, object> : null;
                    string url = data != null && data.ContainsKey("url") ? data["url"] as string : null;
                    // The body must parse as JSON shaped like {"data":{"url":"..."}}. Anything
                    // else, including an empty url, turns the Error into a Server error while
                    // keeping the HTTP status and header flags.
                    if (string.IsNullOrEmpty(url))
                    {
                        error.Type = ErrorType.Server;
                        return new Tuple<bool, UploadFileResponse, Error?>(false, null, error);
                    }

                    return new Tuple<bool, UploadFileResponse, Error?>(true, new UploadFileResponse { FileUrl = url }, error);
                }
            }
            catch (Exception ex) when (ex is WebException || ex is IOException)
            {
                // A non-2xx status arrives here as a WebException, and FromException still reads
                // the status and headers from its response.
                return new Tuple<bool, UploadFileResponse, Error?>(false, null, HttpErrorBuilder.FromException(ex));
            }
        }

        /// <summary>
        /// Saves the URL's content at the local path; a partly written file is removed on failure.
        /// </summary>
        public bool DownloadFile(string url, string localPath, EllemexAPI_HttpProgressCallback progressCallback)
        {
            CancellationToken token = Begin(url, "GET");
            bool done = false;
            try
            {
                using (var response = (HttpWebResponse)_currentRequest.GetResponse())
                using (var source = response.GetResponseStream())
                using (var target = File.Create(localPath))
                {
                    // ContentLength is -1 when the server sends no length, and that value is
                    // passed on as the total.
                    done = TransferHelper.Copy(source, target, response.ContentLength, HttpProgressType.Download, progressCallback, token);
                }
            }
            catch (Exception ex) when (ex is WebException || ex is IOException || ex is UnauthorizedAccessException)
            {
                done = false;
            }

            // On cancel or any caught failure, the file at localPath is removed.
            if (!done && File.Exists(localPath))
            {
                File.Delete(localPath);
            }

            return done;
        }

        public void Cancel()
        {
            // Locking the instance pairs Cancel with Begin, so a cancel lands either on the
            // previous token and request or after the new ones are in place.
            lock (this)
            {
                _cancellation.Cancel();
                _currentRequest?.Abort();
            }
        }

        private CancellationToken Begin(string address, string method)
        {
            lock (this)
            {
                // A tripped source is replaced so the new transfer starts uncancelled; an
                // untripped one is reused.
                if (_cancellation.IsCancellationRequested)
                {
                    _cancellation = new CancellationTokenSource();
                }

                _currentRequest = (HttpWebRequest)System.Net.WebRequest.Create(address);
                _currentRequest.Method = method;
                return _cancellation.Token;
            }
        }
    }
}
