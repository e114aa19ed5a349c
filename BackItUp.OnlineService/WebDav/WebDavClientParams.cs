using System;
using System.Net;

namespace BackItUp.OnlineService.WebDav
{
    /// <summary>
    /// Where and as whom a WebDAV client connects.
    /// </summary>
    public class WebDavClientParams
    {
        public Uri BaseAddress { get; set; }

        /// <summary>The user name and password sent to the server.</summary>
        public ICredentials Credentials { get; set; }

        /// <summary>The account's folder on the server, with a leading and a trailing slash ("/" for the server's root).</summary>
        public string RootDirectory { get; set; }

        /// <summary>How long one request may take, in milliseconds.</summary>
        public int Timeout { get; set; }
    }
}
