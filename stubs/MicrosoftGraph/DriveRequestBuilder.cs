// Stand-in for Microsoft Graph's DriveRequestBuilder: the way from a drive to its root item.
namespace Microsoft.Graph
{
    public class DriveRequestBuilder
    {
        private readonly GraphServiceClient client;

        internal DriveRequestBuilder(GraphServiceClient client, string requestUrl)
        {
            this.client = client;
            RequestUrl = requestUrl;
        }

        public string RequestUrl { get; private set; }

        public DriveItemRequestBuilder Root
        {
            get { return new DriveItemRequestBuilder(client, RequestUrl + "/root"); }
        }
    }
}
