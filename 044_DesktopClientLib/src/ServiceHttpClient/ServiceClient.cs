/*
 * Represents one HTTP service endpoint by its base URI and builds requests against it. Both
 * constructors accept only IPv4 or DNS hosts. Every OpenRequest overload ends in the five-argument
 * one, which resolves the path against the base, merges query text, turns off the proxy, adds
 * optional credentials and wraps the result in a ServiceRequest bound to this client. Sending that
 * request calls UpdateLastActiveTime, which stamps a static table shared by all instances and
 * keyed by base URL; GetLastActiveTime reads the stamps back.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace DesktopClientLib.ServiceHttpClient
{
    /// <summary>
    ///     A client for service requests.
    /// </summary>
    public class ServiceClient
    {
        #region Instance methods and properties

        protected Uri baseUri;
        protected String baseUrlStr;

        /// <summary>
        /// Remove then Add replaces any earlier stamp, because Add alone throws on an existing key.
        /// The value is DateTime.Now.Ticks: local time in 100-nanosecond units.
        /// </summary>
        public void UpdateLastActiveTime()
        {
            lock (lastActiveTime)
            {
                lastActiveTime.Remove(baseUrlStr);
                lastActiveTime.Add(baseUrlStr, DateTime.Now.Ticks);
            }
        }

        /// <summary>
        /// Returns -1 when the URL was never stamped. The lookup is exact, so callers must pass the
        /// same string GetBaseUrl returns, trailing slash included.
        /// </summary>
        public static long GetLastActiveTime(String url)
        {
            lock (lastActiveTime)
            {
                long lat = -1;
                if (lastActiveTime.TryGetValue(url, out lat))
                {
                    return lat;
                }
                else
                {
                    return -1;
                }
            }
        }

        public ServiceClient(Uri uri)
        {
            if (uri.HostNameType != UriHostNameType.IPv4 && uri.HostNameType != UriHostNameType.Dns)
                throw new ArgumentException("Invalid host name!");

            this.baseUri = uri;
            this.baseUrlStr = uri.ToString();
        }

        /// Create a service client from host name and port number
        public ServiceClient(string hostName, int port)
        {
            Uri uri;
            try
            {
                uri = new Uri(String.Format("http://{0}:{1:d}/", hostName, port));
            }
            catch (FormatException fe)
            {
                throw new ServiceClientException("Bad request host name or IP address!", fe);
            }
            if (uri.HostNameType != UriHostNameType.IPv4 && uri.HostNameType != UriHostNameType.Dns)
                throw new ArgumentException("Invalid host name!");

            this.baseUri = uri;
            this.baseUrlStr = uri.ToString();
        }

        /// Build URL with the current base URL.
        public String GetBaseUrl()
        {
            return baseUrlStr;
        }

        /// Issues an HTTP keep-aliver
        public void TestConnection()
        {
            // Sends a bodiless GET for the root path. Send throws on transport or HTTP errors.
            // Content is null unless SetWebResponse saw a 2xx status, so any other status that
            // gets this far also fails.
            ServiceRequest request = OpenRequest("/");
            if (request == null)
            {
                System.Diagnostics.Trace.TraceError("TestConnection: request is NULL");
                throw new ServiceClientException("Failed to open new request!");
            }
            ServiceResponse response = request.Send();
            if (response.ResponseState != ServiceResponse.ReadyState.Completed)
                throw new ServiceClientException("Service response not ready!");
            if (response.Content == null)
                throw new ServiceClientException("Service response empty!");
        }



        /// Open a new service request by URI path.
        public ServiceRequest OpenRequest(string requestUri)
        {
            return OpenRequest(requestUri, (ServiceQueryParams)null);
        }

        /// Open a new service request by URI path and query.
        public ServiceRequest OpenRequest(string requestUri, ServiceQueryParams query)
        {
            return OpenRequest(new Uri(baseUri, requestUri), query, null, null);
        }

        /// Open a new service request by URI.
        public ServiceRequest OpenRequest(Uri requestUri)
        {
            return OpenRequest(requestUri, (ServiceQueryParams)null, null, null);
        }

        /// Open a new service request by URI and query.
        public ServiceRequest OpenRequest(Uri requestUri, ServiceQueryParams query)
        {
            return OpenRequest(requestUri, query, null, null);
        }

        /// Open a new service request by URI and query with HTTP authentication credentials.
        public ServiceRequest OpenRequest(Uri requestUri, ServiceQueryParams query, string user, string password)
        {
            UriBuilder ub;
            if (requestUri.IsAbsoluteUri)
            {
                ub = new UriBuilder(requestUri);
            }
            else
            {
                ub = new UriBuilder(new Uri(baseUri, requestUri));
            }

            // UriBuilder.Query returns its text with the leading "?", so Substring(1) strips it
            // before assigning back; the added "&" joins the new parameters. With an existing
            // "?a=1" and query "b=2", the result is "?a=1&b=2".
            if (ub.Query.Length > 0)
            {
                ub.Query = ub.Query.Substring(1) + "&";
            }
            if (query != null)
            {
                ub.Query = (ub.Query.Length > 0 ? ub.Query.Substring(1) : "") + query.getQueryString();
            }

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(ub.Uri);
            webRequest.Proxy = null; //The urlSettings setting for proxy can be overridden or disabled.

            // Credentials are attached when either value is given; with both null the request
            // carries none.
            if (user != null || password != null)
            {
                webRequest.Credentials = new NetworkCredential(user, password);
            }

            return new ServiceRequest(webRequest, this);
        }
        #endregion
        /// <summary>
        /// Static, so one table serves every client. It is also the object each lock in this class
        /// uses.
        /// </summary>
        static Dictionary<String, long> lastActiveTime = new Dictionary<string, long>();
    }
}
