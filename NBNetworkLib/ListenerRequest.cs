/*
 * Wraps an HttpListenerRequest as an IListenerRequest. Both properties read the live request on
 * every call, and QueryParameters is the request's QueryString.
 */
using System;
using System.Collections.Specialized;
using System.Net;

namespace NBNetworkLib
{
    internal class ListenerRequest : IListenerRequest
    {
        private readonly HttpListenerRequest request;

        public ListenerRequest(HttpListenerRequest request)
        {
            this.request = request;
        }

        public Uri Url
        {
            get { return request.Url; }
        }

        public NameValueCollection QueryParameters
        {
            get { return request.QueryString; }
        }
    }
}
