// Stand-in for Microsoft Graph's DriveItemContentRequest: downloads an item's content as a stream.
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    public class DriveItemContentRequest
    {
        private readonly GraphServiceClient client;

        internal DriveItemContentRequest(GraphServiceClient client, string requestUrl)
        {
            this.client = client;
            RequestUrl = requestUrl;
        }

        public string RequestUrl { get; private set; }

        /// <summary>
        /// The content as it arrives; with <see cref="HttpCompletionOption.ResponseHeadersRead"/> the
        /// stream is handed over once the headers are in and the body is read while the caller reads.
        /// </summary>
        public async Task<Stream> GetAsync(CancellationToken cancellationToken, HttpCompletionOption completionOption)
        {
            var response = await client.SendAsync(RequestUrl, cancellationToken, completionOption).ConfigureAwait(false);
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }
    }
}
