/*
 * Sends one CloudCall over HttpWebRequest as soon as the object is constructed, with nothing
 * returned to the caller. GET calls go straight to the response. Other methods first let the call
 * write its body into the request stream in RequestCallback, then read the response in
 * ResponseCallback. The call parses the reply in End, and every failure path ends in
 * ReportFailure. A DispatcherTimer guards each phase and aborts the request if the phase does not
 * finish in time.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Threading;
using Ellemex.Library.Extensions;

namespace Elnolin.Sdk.Helper.BackItUp
{
    /// <summary>
    /// Cloud Request Class.
    /// </summary>
    public class CloudRequest
    {
        /// <summary>
        /// CloudCall object.
        /// </summary>
        private readonly CloudCall call;

        /// <summary>
        /// Timeout timer
        /// </summary>
        private DispatcherTimer timeout;

        /// <summary>
        /// Dispatcher of the thread that sends the request; the timers tick on it.
        /// </summary>
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Initializes a new instance of the CloudRequest class.
        /// </summary>
        /// <param name="call">Cloud Call object</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public CloudRequest(CloudCall call)
        {
            if (call == null)
            {
                throw new ArgumentNullException("call");
            }

            this.call = call;

            try
            {
                // NOTE: support TLS Protocol
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                // A URI that does not produce an HttpWebRequest leaves httpRequest null, and the
                // constructor falls through to ReportFailure.
                HttpWebRequest httpRequest = WebRequest.Create(call.GetUri()) as HttpWebRequest;

                if (httpRequest != null)
                {
                    // ReadWriteTimeout limits each stream read or write to 60 seconds; the whole
                    // phase is limited separately by the timer.
                    httpRequest.ReadWriteTimeout = 60 * 1000;
                    httpRequest.Method = call.GetMethod();
                    httpRequest.ContentType = call.GetContentType();

                    CookieCollection cookies = call.GetCookies();

                    // Cookies are registered against the call's own URI, so the container sends
                    // them only to matching requests.
                    if (!cookies.IsNullOrEmpty())
                    {
                        if (httpRequest.CookieContainer == null)
                        {
                            httpRequest.CookieContainer = new CookieContainer();
                        }

                        httpRequest.CookieContainer.Add(call.GetUri(), cookies);
                    }

                    NameValueCollection headers = call.GetHeaders();

                    if (headers != null)
                    {
                        httpRequest.Headers.Add(headers);
                    }

                    // A null ServerCertificateValidationCallback means the default certificate
                    // checks apply, and the setting is process-wide.
                    ServicePointManager.ServerCertificateValidationCallback = null;

                    // A call cancelled before sending is never sent and is reported as failed.
                    if (!call.IsCanceled)
                    {
                        if (call.IsGetMethod)
                        {
                            httpRequest.BeginGetResponse(ResponseCallback, httpRequest);
                        }
                        else
                        {
                            if (call.IsPutMethod())
                            {
                                // A PUT call is treated as an UploadFileCall; any other PUT call
                                // fails the cast, and the catch reports a failure.
                                UploadFileCall uploadCall = (UploadFileCall)call;
                                long length = uploadCall.FileLength;

                                if (length > 0)
                                {
                                    // NOTE: When uploading large files to Microsoft Azure Blob Storage through .NET HTTP stack,
                                    // the default behavior of buffering by the System.Net.HttpWebRequest class will cause System.OutOfMemoryException exceptions soon.
                                    httpRequest.AllowWriteStreamBuffering = false;
                                    // A zero length keeps the default write buffering.
                                    httpRequest.ContentLength = length;
                                }
                            }

                            httpRequest.BeginGetRequestStream(RequestCallback, httpRequest);
                        }

                        call.Request = httpRequest;
                        // The timers of both phases tick on the calling thread's dispatcher, so
                        // only if that thread runs one.
                        StartTimer(httpRequest);
                        return;
                    }
                }
            }
            catch (Exception)
            {
                // Swallow every kind of exception
            }

            // Reached when no HttpWebRequest could be made, when the call was cancelled, or when
            // any step threw.
            call.ReportFailure();
        }

        /// <summary>
        /// Start timer method.
        /// </summary>
        /// <param name="httpRequest">HttpWebRequest object</param>
        private void StartTimer(HttpWebRequest httpRequest)
        {
            // A timer that is already running is kept, so two timeouts never stack.
            if (timeout == null)
            {
                timeout = new DispatcherTimer(DispatcherPriority.Background, dispatcher);

                if (call.IsPutMethod())
                {
                    // NOTE: 1.5 minutes for big file uploading.
                    timeout.Interval = TimeSpan.FromSeconds(90);
                }
                else
                {
                    timeout.Interval = TimeSpan.FromSeconds(60);
                }

                // The tick aborts the request, which makes the pending BeginGetRequestStream or
                // BeginGetResponse complete with a WebException. The failure is then reported from
                // that callback.
                timeout.Tick += new EventHandler(delegate
                {
                    RequestTimeout(httpRequest);
                });
                timeout.Start();
            }
        }

        /// <summary>
        /// Stop time method
        /// </summary>
        private void StopTimer()
        {
            if (timeout != null)
            {
                timeout.Stop();
                timeout = null;
            }
        }

        /// <summary>
        /// Request Call back handling.
        /// </summary>
        /// <param name="ar">IAsyncResult object.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void RequestCallback(IAsyncResult ar)
        {
            // The phase has ended, so its timer is stopped before anything else.
            StopTimer();
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            HttpWebRequest httpRequest = (HttpWebRequest)ar.AsyncState;

            try
            {
                // Start writes the body and sets Result. Only Ok or Continue go on to read the
                // response, under a fresh timer.
                call.Start(httpRequest.EndGetRequestStream(ar));

                if (!call.IsCanceled)
                {
                    if ((call.Result == CallResult.Ok) || (call.Result == CallResult.Continue))
                    {
                        httpRequest.BeginGetResponse(ResponseCallback, httpRequest);
                        StartTimer(httpRequest);
                        return;
                    }
                }
            }
            catch (WebException e)
            {
                WebResponse response = e.Response;

                // An error reply whose body is JSON is still handed to End, so the call can parse
                // it like a normal reply.
                if ((response != null) && response.ContentType.StartsWith("application/json; charset=UTF-8", StringComparison.OrdinalIgnoreCase))
                {
                    using (response)
                    {
                        call.End(response.GetResponseStream(), response.ContentLength);
                    }

                    return;
                }
                else
                {
                    if (response != null)
                    {
                        response.Close();
                    }

                    Trace.TraceError(e.Message);
                }
            }
            catch (Exception)
            {
                // Swallow every kind of exception
            }

            // Cancelled calls, other Result values and other errors all end here.
            call.ReportFailure();
        }

        /// <summary>
        /// Response callback method.
        /// </summary>
        /// <param name="ar">IAsyncResult object.</param>
        private void ResponseCallback(IAsyncResult ar)
        {
            StopTimer();
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            HttpWebRequest httpRequest = (HttpWebRequest)ar.AsyncState;

            try
            {
                // EndGetResponse throws WebException for error statuses and for an aborted
                // request, so those cases arrive in the catch below.
                WebResponse response = httpRequest.EndGetResponse(ar);

                if (response != null)
                {
                    // ContentLength is passed as the server reports it, which is -1 when the
                    // server sends no length. The response is disposed when End returns, so its
                    // connection is free for the next call.
                    using (response)
                    {
                        call.End(response.GetResponseStream(), response.ContentLength);
                    }

                    return;
                }
            }
            catch (WebException e)
            {
                WebResponse response = e.Response;

                if ((response != null) && response.ContentType.StartsWith("application/json; charset=UTF-8", StringComparison.OrdinalIgnoreCase))
                {
                    using (response)
                    {
                        call.End(response.GetResponseStream(), response.ContentLength);
                    }

                    return;
                }
                else
                {
                    HttpWebResponse httpResponse = response as HttpWebResponse;

                    if (httpResponse != null)
                    {
                        HttpStatusCode httpStatusCode = httpResponse.StatusCode;

                        // A 404 without a JSON body is recorded as NotFound on the call before the
                        // failure is reported.
                        if (httpStatusCode == HttpStatusCode.NotFound)
                        {
                            call.Result = CallResult.NotFound;
                        }

                        httpResponse.Close();
                    }

                    Trace.TraceError(e.Message);
                }
            }

            // Reached after a null response or after a WebException not handled above.
            call.ReportFailure();
        }

        /// <summary>
        /// Request timeout method.
        /// </summary>
        /// <param name="httpRequest">HttpWebRequest object.</param>
        private void RequestTimeout(HttpWebRequest httpRequest)
        {
            StopTimer();
            httpRequest.Abort();
            // Request is cleared so the call no longer holds the aborted request.
            call.Request = null;
        }
    }
}
