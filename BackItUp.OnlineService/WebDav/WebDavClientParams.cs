using System;

namespace BackItUp.OnlineService.WebDav
{
    /// <summary>
    /// Where and as whom a WebDAV client connects.
    /// </summary>
    public class WebDavClientParams
    {
        public Uri BaseAddress { get; set; }
    }
}
