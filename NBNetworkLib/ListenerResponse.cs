/*
 * Wraps an HttpListenerResponse as an IListenerResponse, passing status and content type straight
 * through to it.
 */
using System.Net;

namespace NBNetworkLib
{
    internal class ListenerResponse : IListenerResponse
    {
        private readonly HttpListenerResponse response;

        public ListenerResponse(HttpListenerResponse response)
        {
            this.response = response;
        }

        public HttpStatusCode StatusCode
        {
            // The int status is cast in both directions, so a code with no HttpStatusCode name
            // still round-trips as its number.
            get { return (HttpStatusCode)response.StatusCode; }
            set { response.StatusCode = (int)value; }
        }

        public string ContentType
        {
            get { return response.ContentType; }
            set { response.ContentType = value; }
        }
    }
}
