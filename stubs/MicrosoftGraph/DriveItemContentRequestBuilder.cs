// Stand-in for Microsoft Graph's DriveItemContentRequestBuilder: the way to an item's content.
namespace Microsoft.Graph
{
    public class DriveItemContentRequestBuilder
    {
        private readonly GraphServiceClient client;

        internal DriveItemContentRequestBuilder(GraphServiceClient client, string requestUrl)
        {
            this.client = client;
            RequestUrl = requestUrl;
        }

        public string RequestUrl { get; private set; }

        public DriveItemContentRequest Request()
        {
            return new DriveItemContentRequest(client, RequestUrl);
        }
    }
}
