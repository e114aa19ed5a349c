/*
 * Gives a service the URL and query parameters of its request.
 */
using System;
using System.Collections.Specialized;

namespace NBNetworkLib
{
    public interface IListenerRequest
    {
        Uri Url { get; }

        NameValueCollection QueryParameters { get; }
    }
}
