// Stand-in for Microsoft Graph's DriveItemRequest: reads an item's properties.
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Microsoft.Graph
{
    public class DriveItemRequest
    {
        private readonly GraphServiceClient client;

        internal DriveItemRequest(GraphServiceClient client, string requestUrl)
        {
            this.client = client;
            RequestUrl = requestUrl;
        }

        public string RequestUrl { get; private set; }

        public Task<DriveItem> GetAsync()
        {
            return GetAsync(CancellationToken.None);
        }

        public async Task<DriveItem> GetAsync(CancellationToken cancellationToken)
        {
            // This method does not check the status; the Graph SDK throws ServiceException on an
            // error response.
            using (var response = await client.SendAsync(RequestUrl, cancellationToken, HttpCompletionOption.ResponseContentRead).ConfigureAwait(false))
            {
                string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return JsonConvert.DeserializeObject<DriveItem>(json);
            }
        }
    }
}
