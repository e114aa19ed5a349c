// Stand-in for Microsoft Graph's ServiceException: the server answered a call with an error status.
using System;
using System.Net;

namespace Microsoft.Graph
{
    public class ServiceException : Exception
    {
        public ServiceException(HttpStatusCode statusCode, string message)
            : base(message)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }
    }
}
