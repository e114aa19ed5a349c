/*
 * Helpers that create web requests and prepare them for either a size query or a ranged download,
 * for HTTP and FTP. Creation errors are traced and turned into a null result, and abort errors are
 * traced and ignored, so callers check for null instead of catching.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using Ellemex.Framework.MediaLibrary.Helper;

namespace NetworkFileTransferLibrary.Helper
{
    internal static class WebRequestHelper
    {
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static WebRequest CreateWebRequest(Uri requestPath)
        {
            try
            {
                // WebRequest.Create picks the request type from the URI scheme: http or https
                // gives HttpWebRequest and ftp gives FtpWebRequest, while an unregistered scheme
                // throws and ends in the catch.
                return WebRequest.Create(requestPath);
            }
            catch (Exception e) //cannot create a request
            {
                MHStackTrace.Instance.Trace(e);
                Trace.TraceError("CreateWebRequest - Cannot connect to {0}, we got an exception: {1}", requestPath, e.ToString());
                return null;
            }
        }

        public static TaskProtocol SetWebRequestForContentLength(this WebRequest request)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            var httpRequest = request as HttpWebRequest;
            if (httpRequest != null)
            {
                httpRequest.KeepAlive = false;
                // HTTP keeps its default method; the size comes from the response Content-Length.
                return TaskProtocol.HTTP;
            }
            var ftpRequest = request as FtpWebRequest;
            if (ftpRequest != null)
            {
                // FTP asks the server for the file size with the SIZE command instead of
                // downloading the file.
                ftpRequest.Method = WebRequestMethods.Ftp.GetFileSize;
                ftpRequest.KeepAlive = false;
                ftpRequest.Proxy = null;
                return TaskProtocol.FTP;
            }
            return TaskProtocol.Undefined;
        }

        public static void SetDownloadArrange(this WebRequest request, long startPosition, long endposition)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            var httpRequest = request as HttpWebRequest;
            if (httpRequest != null)
            {
                httpRequest.KeepAlive = false;
                // The byte range is inclusive: start 0 and end 1023 request 1024 bytes.
                httpRequest.AddRange(startPosition, endposition);
                return;
            }
            var ftpRequest = request as FtpWebRequest;
            if (ftpRequest != null)
            {
                ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                ftpRequest.KeepAlive = false;
                ftpRequest.Proxy = null;
                ftpRequest.UsePassive = false;
                ftpRequest.UseBinary = true;
                // FTP resumes from startPosition through the end of the file; endposition is not
                // applied.
                ftpRequest.ContentOffset = startPosition;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void AbortRequest(this WebRequest request)
        {
            // Only a null request raises; exceptions from Abort itself are traced and swallowed.
            if (request == null)
                throw new ArgumentNullException("request");

            try
            {
                request.Abort();
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                //ignore
            }
        }
    }
}
