// Stand-in for Microsoft Graph's DriveItemRequestBuilder: an item, the items below it by path, and
// its content.
using System;
using System.Linq;

namespace Microsoft.Graph
{
    public class DriveItemRequestBuilder
    {
        private readonly GraphServiceClient client;

        internal DriveItemRequestBuilder(GraphServiceClient client, string requestUrl)
        {
            this.client = client;
            RequestUrl = requestUrl;
        }

        public string RequestUrl { get; private set; }

        public DriveItemContentRequestBuilder Content
        {
            get { return new DriveItemContentRequestBuilder(client, RequestUrl + "/content"); }
        }

        /// <summary>The item at <paramref name="path"/> below this one ("root:/a/b.jpg:").</summary>
        public DriveItemRequestBuilder ItemWithPath(string path)
        {
            string escaped = string.Join("/", (path ?? string.Empty).Trim('/').Split('/').Select(Uri.EscapeDataString));
            return new DriveItemRequestBuilder(client, RequestUrl + ":/" + escaped + ":");
        }

        public DriveItemRequest Request()
        {
            return new DriveItemRequest(client, RequestUrl);
        }
    }
}
