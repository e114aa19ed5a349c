namespace BackItUp.OnlineService.WebDav
{
    /// <summary>
    /// Fixed values of the WebDAV client.
    /// </summary>
    public static class WebDavConstant
    {
        /// <summary>How long one request may take by default, in milliseconds.</summary>
        public const int DEFAULT_TIMEOUT = 30000;
    }
}
