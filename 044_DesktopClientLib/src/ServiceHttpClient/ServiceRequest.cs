/*
 * Carries one HTTP exchange: callers add headers and bodies, then call Send once. When bodies
 * exist, Send computes Content-Length, starts BeginGetRequestStream and waits on allDone while
 * WebRequestCallback writes one raw body or a multipart/form-data body. It then resets allDone,
 * starts BeginGetResponse and waits again for WebResponseCallback. The callbacks do not throw into
 * Send; they record failure in the volatile aborted flag or a null webResponse and always set
 * allDone. Send turns those failures into ServiceClientException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

namespace DesktopClientLib.ServiceHttpClient
{
    /// A request for service.
    public class ServiceRequest
    {
        /// <summary>
        /// One body part. MultipartHeader holds its encoded Content-Disposition and Content-Type
        /// lines, which are written only when the request has more than one part.
        /// </summary>
        protected class RequestBody
        {
            private String name;
            private String contentType;
            private String fileName;
            private Stream stream;
            private Byte[] multipartHeader;

            public String Name
            {
                get { return name; }
                set { name = value; }
            }

            public String ContentType
            {
                get { return contentType; }
                set { contentType = value; }
            }

            public String FileName
            {
                get { return fileName; }
                set { fileName = value; }
            }

            public Stream Stream
            {
                get { return stream; }
                set { stream = value; }
            }

            public Byte[] MultipartHeader
            {
                get { return multipartHeader; }
                set { multipartHeader = value; }
            }
        }

        //Synchronous controller
        public ManualResetEvent allDone = new ManualResetEvent(false);

        protected volatile List<RequestBody> requestBodies;
        protected volatile HttpWebRequest webRequest;
        protected volatile HttpWebResponse webResponse;
        /// <summary>
        /// Set by Abort, by a listener returning false during upload, or by a failing callback; the
        /// write loops stop as soon as they see it.
        /// </summary>
        protected volatile Boolean aborted;
        protected volatile Boolean started;
        /// <summary>
        /// Upload progress in percent, written by PostBody or PostMultiPartBody and copied into the
        /// response on each 500 ms poll.
        /// </summary>
        protected volatile float requestProgress;
        protected Byte[] multipartBoundary;
        protected String multipartBoundaryString;
        protected ServiceClient serviceClient;

        #region Instance methods and properties

        internal ServiceRequest(HttpWebRequest webRequest, ServiceClient sc)
        {
            this.webRequest = webRequest;
            this.requestBodies = new List<RequestBody>();
            this.multipartBoundaryString = "----------------------------" + DateTime.Now.Ticks.ToString("x");
            // Every boundary, the first included, starts with CRLF and "--". The body therefore
            // opens with a CRLF, and each part header starts with its own CRLF because the
            // boundary does not end with one.
            this.multipartBoundary = Encoding.ASCII.GetBytes("\r\n--" + multipartBoundaryString);
            this.serviceClient = sc;
        }

        /// Add an HTTP request header.
        public void AddRequestHeader(String header, String value)
        {
            if (started)
                throw new InvalidOperationException("Send() already called!");
            // Content-Type and Content-Length are restricted in HttpWebRequest.Headers, where Add
            // throws, so they go to the properties instead. Send overwrites both when bodies
            // exist. Int64.Parse throws FormatException on a non-numeric length.
            if (header.Equals("content-Type", StringComparison.OrdinalIgnoreCase))
            {
                webRequest.ContentType = value;
            }
            else if (header.Equals("content-Length", StringComparison.OrdinalIgnoreCase))
            {
                webRequest.ContentLength = Int64.Parse(value);
            }
            else
            {
                webRequest.Headers.Add(header, value);
            }
        }

        /// Add a request body from a stream.
        public void AddRequestBody(String name, String contentType, String fileName, Stream value)
        {
            if (started)
                throw new InvalidOperationException("Send() already called!");

            // A missing name defaults to "body" and a missing type to application/octet-stream, so
            // ContentType is never null and the Content-Type line below is always written.
            RequestBody requestBody = new RequestBody();
            requestBody.Name = name != null ? name : "body";
            requestBody.ContentType = contentType != null ? contentType : "application/octet-stream";
            requestBody.FileName = fileName;
            requestBody.Stream = value;
            //NOTE:
            //At a minimum, the Content-Disposition header must be set to indicate a form field or an uploaded file.
            //When more than one content section is sent, a boundary must separate the content sections.
            //The last boundary must include the "--" characters at the end.
            //see http://msdn.microsoft.com/en-us/library/debx8sh9(v=vs.110).aspx#Y938
            String requestHeader = String.Format("\r\nContent-Disposition: form-data; name=\"{0}\"", requestBody.Name);
            if (requestBody.FileName != null)
                requestHeader += String.Format("; filename=\"{0}\"", requestBody.FileName);
            if (requestBody.ContentType != null)
                requestHeader += String.Format("\r\nContent-Type: {0}", requestBody.ContentType);

            // The blank line ends the part headers. For name "a" and no file name the header is
            // CRLF, Content-Disposition: form-data; name="a", CRLF, Content-Type:
            // application/octet-stream, CRLF CRLF.
            requestHeader += "\r\n\r\n";
            byte[] requestHeaderBytes = Encoding.UTF8.GetBytes(requestHeader);
            requestBody.MultipartHeader = requestHeaderBytes;
            // The stream is kept by reference and read from its current position during Send.
            // Neither Send nor Close disposes it, so the caller keeps ownership.
            this.requestBodies.Add(requestBody);
        }

        /// Add a request body from a name and a stream.
        public void AddRequestBody(String name, Stream value)
        {
            AddRequestBody(name, null, null, value);
        }

        /// Add a request body from a name and a string.
        public void AddRequestBody(String name, String value)
        {
            // The MemoryStream over the UTF-8 bytes is seekable, which the length calculation in
            // Send needs.
            Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(value));
            AddRequestBody(name, "text/plain", null, stream);
        }

        /// Add a request body from a name and a visible object of fields and parameters.
        public void AddRequestBody<T>(String name, T value)
        {
            StringWriter sw = new StringWriter();
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            xmlSerializer.Serialize(sw, value);
            Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(sw.ToString()));
            AddRequestBody(name, "text/xml", null, stream);
        }

        /// Send a request to the app with default method "GET".
        public ServiceResponse Send()
        {
            return Send("GET");
        }

        /// Send a request to the app with default method "GET" and request-response listener.
        public ServiceResponse Send(OnReadyStateChangeListener listener)
        {
            return Send("GET", listener);
        }

        /// Send a request to the app with specific method.
        public ServiceResponse Send(String method)
        {
            return Send(method, null);
        }

        /// Send a request to the app with specific method and request-response listener.
        public ServiceResponse Send(String method, OnReadyStateChangeListener listener)
        {
            // started is set before any work. A second Send, or any later AddRequestHeader or
            // AddRequestBody, therefore throws even if this attempt fails.
            if (started)
                throw new InvalidOperationException("Send() already called!");
            started = true;

            serviceClient.UpdateLastActiveTime();

            try
            {
                ServiceResponse response = new ServiceResponse();

                webRequest.Method = method;
                webRequest.KeepAlive = true;


                // Without bodies the upload phase is skipped. With bodies, the method must allow a
                // request body, because HttpWebRequest refuses a request stream for GET and HEAD.
                if (this.requestBodies.Count > 0)
                {
                    response.ResponseState = ServiceResponse.ReadyState.Loading;
                    response.Progress = 0;
                    if (listener != null)
                        listener.OnReadyStateChanged(response);

                    if (this.requestBodies.Count > 1)
                    {
                        // Length = B + sum of (header + remaining stream bytes + B) + 2 for the
                        // closing "--", where B is the boundary length. With B = 46 and parts of
                        // 80+1000 and 70+500 bytes: 46 + 1126 + 616 + 2 = 1790. The streams must
                        // be seekable, and this total must equal what PostMultiPartBody writes.
                        long contentLength = multipartBoundary.Length;
                        for (int i = 0, n = this.requestBodies.Count; i < n; i++)
                        {
                            RequestBody requestBody = this.requestBodies[i];
                            contentLength += requestBody.MultipartHeader.Length +
                                (requestBody.Stream.Length - requestBody.Stream.Position) +
                                multipartBoundary.Length;
                        }
                        contentLength += 2;
                        webRequest.ContentLength = contentLength;
                        webRequest.ContentType = "multipart/form-data; boundary=" + multipartBoundaryString;
                        // With buffering off, HttpWebRequest streams the bytes directly and needs
                        // the exact ContentLength set beforehand.
                        webRequest.AllowWriteStreamBuffering = false;
                    }
                    else
                    {
                        // A single body is sent raw, not as multipart, under its own content type;
                        // its MultipartHeader is ignored.
                        RequestBody requestBody = this.requestBodies.First();
                        webRequest.ContentType = requestBody.ContentType;
                        webRequest.ContentLength = requestBody.Stream.Length - requestBody.Stream.Position;
                        webRequest.AllowWriteStreamBuffering = false;
                    }

                    webRequest.BeginGetRequestStream(WebRequestCallback, this);

                    if (listener != null)
                    {
                        // Each 500 ms without completion, the latest progress goes to the
                        // listener. A false return sets aborted, which stops the write loops, and
                        // Send stops waiting and throws.
                        while (!allDone.WaitOne(500))
                        {
                            if (aborted == true)
                            {
                                break;
                            }
                            response.Progress = requestProgress;
                            if (!listener.OnReadyStateChanged(response))
                            {
                                this.aborted = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Without a listener, Send blocks until the callback finishes. Abort from
                        // another thread still ends the write loops early.
                        allDone.WaitOne();
                    }
                }

                if (aborted == true)
                {
                    if (webRequest != null)
                    {
                        webRequest.Abort();
                    }
                    throw new WebException("interrupted");
                }

                response.ResponseState = ServiceResponse.ReadyState.Loaded;
                response.Progress = 0;
                if (listener != null)
                    listener.OnReadyStateChanged(response);

                // allDone is still set from the upload phase; without Reset, the next wait would
                // return at once, before any response arrived.
                allDone.Reset();
                webRequest.BeginGetResponse(WebResponseCallback, this);
                response.ResponseState = ServiceResponse.ReadyState.Interactive;
                response.Progress = 0;
                if (listener != null)
                {
                    while (!allDone.WaitOne(500))
                    {
                        if (aborted)
                            break;
                        // A false return aborts the HttpWebRequest, which makes EndGetResponse
                        // throw in WebResponseCallback. That callback sets aborted and allDone,
                        // ending this loop. Progress stays 0 in this phase.
                        if (!listener.OnReadyStateChanged(response))
                        {
                            webRequest.Abort();
                        }
                    }
                }
                else
                {
                    allDone.WaitOne();
                }

                // A null response means WebResponseCallback failed, and HttpWebRequest reports 4xx
                // and 5xx statuses by throwing there. This ServiceClientException has no inner
                // exception and is not caught by the WebException handler below.
                if (webResponse == null)
                {
                    if (webRequest != null)
                    {
                        webRequest.Abort();
                    }

                    System.Diagnostics.Trace.TraceError("web response is NULL");
                    throw new ServiceClientException("Failed to issue HTTP request!", null);
                }

                if (aborted == true)
                {
                    if (webRequest != null)
                    {
                        webRequest.Abort();
                    }
                    throw new WebException("interrupted");
                }

                // SetWebResponse marks the response Completed and attaches content only for a 2xx
                // status.
                response.SetWebResponse(webResponse);

                response.ResponseState = ServiceResponse.ReadyState.Completed;
                response.Progress = 100;
                if (listener != null)
                    listener.OnReadyStateChanged(response);

                return response;
            }
            catch (WebException se)
            {
                if (webRequest != null)
                    webRequest.Abort();
                throw new ServiceClientException("Failed to issue HTTP request!", se);
            }
        }

        /// Abort current request. 
        public void Abort()
        {
            // Only sets the flag; the write loops and the checks in Send react to it. Without a
            // listener, the wait for the response goes on until the response or an error arrives.
            aborted = true;
        }

        /// Close request stream and disposed unmanaged resources.
        public void Close()
        {
            // Drops the request without aborting it. It closes webResponse, the same object the
            // ServiceResponse holds, so that response's content cannot be read afterwards. Body
            // streams are not disposed.
            if (webRequest != null)
            {
                webRequest = null;
            }
            if (webResponse != null)
            {
                webResponse.Close();
                webResponse = null;
            }
            if (requestBodies != null)
            {
                this.requestBodies.Clear();
                this.requestBodies = null;
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Runs on the upload thread. WebException, IOException and ServiceClientException become
        /// aborted = true, and the finally block releases Send whatever happened.
        /// </summary>
        private void WebRequestCallback(IAsyncResult asyncResult)
        {
            try
            {
                Stream requestStream = webRequest.EndGetRequestStream(asyncResult);
                if (requestBodies.Count > 1)
                    PostMultiPartBody(requestStream);
                else
                    PostBody(requestStream);
            }
            catch (WebException)
            {
                aborted = true;
            }
            catch (IOException)
            {
                aborted = true;
            }
            catch (ServiceClientException)
            {
                aborted = true;
            }
            finally
            {
                allDone.Set();
            }
        }

        /// <summary>
        /// Stores the response. On WebException it logs the request URI and error, clears
        /// webResponse and sets aborted. allDone is set in every case.
        /// </summary>
        private void WebResponseCallback(IAsyncResult asyncResult)
        {
            try
            {
                webResponse = (HttpWebResponse)webRequest.EndGetResponse(asyncResult);
            }
            catch (WebException we)
            {
                if (webRequest != null && webRequest.RequestUri != null)
                {
                    System.Diagnostics.Trace.TraceError(webRequest.RequestUri.AbsoluteUri);
                    System.Diagnostics.Trace.TraceError(webRequest.RequestUri.ToString()); 
                }
                if (we != null)
                    System.Diagnostics.Trace.TraceError(we.Message);
                if (we.StackTrace != null)
                    System.Diagnostics.Trace.TraceError(we.StackTrace);

                System.Diagnostics.Trace.TraceError("WebResponseCallback: ", we );
                webResponse = null;
                aborted = true;
            }
            catch (IOException)
            {
                aborted = true;
            }
            finally
            {
                allDone.Set();
            }
        }

        private void PostBody(Stream requestStream)
        {
            requestProgress = 0;
            RequestBody requestBody = requestBodies.First();
            long contentLength = requestBody.Stream.Length - requestBody.Stream.Position;
            Stream requestBodyStream = requestBody.Stream;
            // A seekable stream with 3000 bytes left gets a 3000-byte buffer. One with 20000 left
            // gets 8192, giving reads of 8192, 8192, 3616 and then 0. An empty body gets a
            // zero-length buffer, reads 0 once, shows NaN progress (0/0) briefly and passes the
            // length check.
            byte[] buffer = new byte[requestBodyStream.CanSeek ? Math.Min(requestBodyStream.Length - requestBodyStream.Position, 8 * 1024) : 8192];
            long byteSent = 0;
            int bytesRead;
            do
            {
                bytesRead = requestBodyStream.Read(buffer, 0, buffer.Length);
                requestStream.Write(buffer, 0, bytesRead);
                byteSent += bytesRead;
                requestProgress = (float)byteSent / contentLength * 100;
            } while (!aborted && bytesRead != 0);
            requestStream.Close();
            // A short or long count, from an early abort or a stream whose Length was wrong,
            // throws; WebRequestCallback turns that into aborted.
            if (byteSent != contentLength)
            {
                throw new ServiceClientException("Error sending body!");
            }
            requestProgress = 100;
        }

        /// <summary>
        /// Writes the layout Send measured: a boundary, then for each part its header, data and
        /// another boundary, then "--". byteSent starts at one boundary length because the first
        /// boundary is written before the loop.
        /// </summary>
        private void PostMultiPartBody(Stream requestStream)
        {
            requestProgress = 0;
            int requestBodiesCount = this.requestBodies.Count;
            long contentLength = webRequest.ContentLength;

            long byteSent = multipartBoundary.Length;

            // write first boundary
            requestStream.Write(multipartBoundary, 0, multipartBoundary.Length);

            // An abort ends the part loop, but the trailing dashes are still written; the byte
            // count then fails the check below.
            for (int i = 0; !aborted && i < requestBodiesCount; i++)
            {
                RequestBody requestBody = this.requestBodies[i];
                byte[] requestHeader = requestBody.MultipartHeader;
                requestStream.Write(requestHeader, 0, requestHeader.Length);
                byteSent += requestHeader.Length;

                byte[] buffer = new byte[8192];
                int bytesRead = 0;
                while (!aborted && (bytesRead = requestBody.Stream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    requestStream.Write(buffer, 0, bytesRead);
                    byteSent += bytesRead;
                    requestProgress = (float)byteSent / contentLength * 100;
                }

                // write trailing boundary
                requestStream.Write(multipartBoundary, 0, multipartBoundary.Length);
                byteSent += multipartBoundary.Length;
            }

            // write trailing dashes
            byte[] trailingDashes = Encoding.ASCII.GetBytes("--");
            requestStream.Write(trailingDashes, 0, trailingDashes.Length);
            byteSent += 2;

            requestStream.Close();
            if (byteSent != contentLength)
            {
                throw new ServiceClientException("Error sending multipart body!");
            }
            requestProgress = 100;
        }
        #endregion
    }
}
