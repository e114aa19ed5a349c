namespace BackItUp.OnlineService.WebDav
{
    /// <summary>
    /// A client of one WebDAV server.
    /// </summary>
    public class WebDavClient
    {
        public WebDavClient(WebDavClientParams clientParams)
        {
            ClientParams = clientParams;
        }

        public WebDavClientParams ClientParams { get; private set; }
    }
}
