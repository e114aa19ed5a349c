// Stand-in for Microsoft Graph's GraphServiceClient (request-builder API) reduced to the signed-in
// user's drive. Calls go to the server the setting names: MICROSOFT_GRAPH_BASE_ADDRESS (environment)
// or appSettings "GraphBaseAddress", else the loopback default http://127.0.0.1:18091/v1.0. The
// address a caller hands to the constructor is not called.
using System;
using System.Configuration;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    public class GraphServiceClient
    {
        private readonly HttpClient httpClient = new HttpClient();

        public GraphServiceClient(string baseUrl, IAuthenticationProvider authenticationProvider)
        {
            AuthenticationProvider = authenticationProvider;
        }

        public IAuthenticationProvider AuthenticationProvider { get; private set; }

        public static string ServerAddress
        {
            get
            {
                string address = Environment.GetEnvironmentVariable("MICROSOFT_GRAPH_BASE_ADDRESS")
                    ?? ConfigurationManager.AppSettings["GraphBaseAddress"]
                    ?? "http://127.0.0.1:18091/v1.0";
                return address.TrimEnd('/');
            }
        }

        /// <summary>The signed-in user's drive (/me/drive).</summary>
        public DriveRequestBuilder Drive
        {
            get { return new DriveRequestBuilder(this, ServerAddress + "/me/drive"); }
        }

        internal async Task<HttpResponseMessage> SendAsync(string url, CancellationToken cancellationToken, HttpCompletionOption completionOption)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            if (AuthenticationProvider != null)
            {
                await AuthenticationProvider.AuthenticateRequestAsync(request).ConfigureAwait(false);
            }
            var response = await httpClient.SendAsync(request, completionOption, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                string message = response.Content != null ? await response.Content.ReadAsStringAsync().ConfigureAwait(false) : string.Empty;
                response.Dispose();
                throw new ServiceException(response.StatusCode, message);
            }
            return response;
        }
    }
}
