// Stand-in for Microsoft Graph's authentication hook: it stamps each request before it is sent.
using System.Net.Http;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    public interface IAuthenticationProvider
    {
        Task AuthenticateRequestAsync(HttpRequestMessage request);
    }
}
