// Stand-in for the reply data of the maker's native AI library: the outcome of one call to the AI
// cloud service, before the native layer copies it into its structs.
using System.Collections.Generic;

namespace EllemexAINative
{
    public sealed class EngineReply
    {
        /// <summary>0 no error, 1 HTTP client error (no answer or an error status), 3 server error.</summary>
        public int ErrorType { get; set; }
        public int HttpStatusCode { get; set; }
        public string Description { get; set; } = string.Empty;
        public bool ApiDeprecated { get; set; }
        public bool ServerBusy { get; set; }
        public IDictionary<string, object> Data { get; set; } = new Dictionary<string, object>();
        public object[] Items { get; set; } = new object[0];
    }
}
