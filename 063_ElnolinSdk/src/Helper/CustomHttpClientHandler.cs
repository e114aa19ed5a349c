/*
 * Adds a fixed User-Agent header to every outgoing request before handing it to the standard
 * HttpClientHandler pipeline.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Elnolin.Sdk.Helper
{
    public class CustomHttpClientHandler:
        HttpClientHandler
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Headers.Add appends, so a request that already has a User-Agent gets an extra value
            // instead of a replacement.
            request.Headers.Add("User-Agent","Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.1; WOW64; Trident/5.0; SLCC2; .NET CLR 2.0.50727)");
            return base.SendAsync(request, cancellationToken);
        }
    }
}
