// Stand-in for Microsoft Graph's DelegateAuthenticationProvider: hands each request to the caller's
// delegate (which sets the bearer token).
using System.Net.Http;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    public delegate Task AuthenticateRequestAsyncDelegate(HttpRequestMessage request);

    public class DelegateAuthenticationProvider : IAuthenticationProvider
    {
        public DelegateAuthenticationProvider(AuthenticateRequestAsyncDelegate authenticateRequestAsyncDelegate)
        {
            AuthenticateRequestAsyncDelegate = authenticateRequestAsyncDelegate;
        }

        public AuthenticateRequestAsyncDelegate AuthenticateRequestAsyncDelegate { get; set; }

        public Task AuthenticateRequestAsync(HttpRequestMessage request)
        {
            return AuthenticateRequestAsyncDelegate != null ? AuthenticateRequestAsyncDelegate(request) : Task.FromResult(0);
        }
    }
}
