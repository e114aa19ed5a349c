// Stand-in for Microsoft Graph's DriveItem: a file or folder of a OneDrive, as the server's JSON names it.
using Newtonsoft.Json;

namespace Microsoft.Graph
{
    public class DriveItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("size")]
        public long? Size { get; set; }
    }
}
