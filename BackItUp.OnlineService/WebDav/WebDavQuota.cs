namespace BackItUp.OnlineService.WebDav
{
    /// <summary>
    /// The space of a WebDAV folder as its server reports it (RFC 4331); -1 where the server does
    /// not report a value.
    /// </summary>
    public class WebDavQuota
    {
        public long UsedBytes { get; set; }

        public long AvailableBytes { get; set; }
    }
}
