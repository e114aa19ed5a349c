/*
 * Lets a service set the status code and content type of its response.
 */
using System.Net;

namespace NBNetworkLib
{
    public interface IListenerResponse
    {
        HttpStatusCode StatusCode { get; set; }

        string ContentType { get; set; }
    }
}
